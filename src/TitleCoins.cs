/*
 * Launches a UI coin with a 2D physics impulse and freezes it once it has fallen far enough. Each
 * shoot method first snaps the anchored position instantly, then applies an impulse.
 * ShootThisOnEnding relies on the references that ShootThis or the inspector fills in. While the
 * object is enabled, a coroutine checks the fall once a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TitleCoins : MonoBehaviour
{
    IEnumerator startco;
    public Rigidbody2D myRig;
    public RectTransform myRectpos;

    public void ShootThis()
    {
        if(myRig == null)
        {
            myRig = GetComponent<Rigidbody2D>();
        }
        if(myRectpos == null)
        {
            myRectpos = GetComponent<RectTransform>();
        }
        // A zero-duration tween places the coin at once, at a random x between -120 and 120 and y
        // -400.
        myRectpos.DOAnchorPos(new Vector2(Random.Range(-120f, 120f), -400), 0);

        myRig.AddForce(new Vector2(Random.Range(-10f, 10f), Random.Range(80f, 100f)), ForceMode2D.Impulse);
    }


    public void ShootThisOnEnding()
    {
        // Undoes the kinematic freeze set by the fall check, so the impulse takes effect.
        myRig.isKinematic = false;
        // With even odds the coin starts at the left edge (x -700) and is thrown rightward, or
        // starts at the right edge (x 700).
        bool left = Random.Range(0, 2) == 0 ? true : false;
        if (left)
        {
            myRectpos.DOAnchorPos(new Vector2(-700, -400), 0);
            myRig.AddForce(new Vector2(Random.Range(10f, 15f), Random.Range(20f, 35f)), ForceMode2D.Impulse);
        }
        else
        {
            myRectpos.DOAnchorPos(new Vector2(700, -400), 0);
            myRig.AddForce(new Vector2(Random.Range(-10f, -15f), Random.Range(20f, 35f)), ForceMode2D.Impulse);
        }
    }

    void OnEnable()
    {
        // Kept so OnDisable can stop this exact instance.
        startco = CheckFallCoroutine();

        StartCoroutine(startco);
    }

    void OnDisable()
    {
        StopCoroutine(startco);
    }
    IEnumerator CheckFallCoroutine()
    {
        WaitForSeconds time = new WaitForSeconds(1);
        while (true)
        {
            if(myRectpos != null)
            {
                // Once the coin is below -750, it is frozen and the loop ends until the next
                // enable.
                if(myRectpos.anchoredPosition.y < -750)
                {
                    myRig.isKinematic = true;
                    myRig.velocity = Vector2.zero;
                    yield break;
                }
            }
            yield return time;
        }
    }
}
