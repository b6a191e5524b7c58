/*
 * Turns a castle block into a loose physics piece. SetBroke enables simulation, throws the piece
 * with a random velocity and spin, sends it behind other sprites and fades it out.
 */
using UnityEngine;
using DG.Tweening;

public class BlockPieces : MonoBehaviour
{
    public Rigidbody2D myRig;
    public SpriteRenderer myRenderers;
    public _Castle myParentCastle;
    public bool isPlayerCastle;

    void OnEnable()
    {
        if (myRig == null)
        {
            myRig = GetComponent<Rigidbody2D>();
        }

        if (myRenderers == null)
        {
            myRenderers = GetComponent<SpriteRenderer>();
        }

        if (myParentCastle == null)
        {
            myParentCastle = GetComponentInParent<_Castle>();
        }
    }

    public void SetBroke()
    {
        if (!myRig.simulated)
        {
            myRig.simulated = true;
        }

        // The x velocity falls between -5 and -1, so pieces fly left; the integer overload gives a
        // y of 1 to 4.
        Vector2 movePoint = new Vector2(Random.Range(-1f, -5f), Random.Range(1, 5));
        myRig.velocity = movePoint;
        myRig.angularVelocity = Random.Range(10f, 180f);

        myRenderers.sortingOrder = -10;
        // The fade to transparent starts after 3 seconds and lasts 1.5 seconds.
        myRenderers.DOFade(0, 1.5f).SetDelay(3);
    }
}
