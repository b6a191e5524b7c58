/*
 * Every 0.1 seconds while enabled, eases this object toward the player's x over 3 seconds and each
 * mountain transform over 10 seconds, so the slower mountains trail behind. Nothing moves while
 * the player's x is outside minLeft to maxRight.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class FollowPlayer : MonoBehaviour {

    public Transform playerObj;
    Transform myTransform;
    
    public Transform[] Mountanins;

    public float maxRight;
    public float minLeft = -25f;

	void OnEnable () 
    {
        StartCoroutine("UpdateCoroutine");

        myTransform = GetComponent<Transform>();

        // A zero duration snaps straight to minLeft on every enable.
        myTransform.DOMoveX(minLeft, 0, false);
	}

    void OnDisable()
    {
        StopCoroutine("UpdateCoroutine");
    }
	
    IEnumerator UpdateCoroutine()
    {
        WaitForSeconds t = new WaitForSeconds(0.1f);

        while(true)
        {
            float targetX = playerObj.transform.position.x;

            if (targetX <= maxRight &&  targetX >= minLeft)
            {
                myTransform.DOMoveX(playerObj.transform.position.x, 3, false);

                for(int i = 0; i < Mountanins.Length; i++)
                {
                    Mountanins[i].DOMoveX(playerObj.transform.position.x, 10, false);
                }
            }


            yield return t;
        }
    }
}
