/*
 * Holds per-frame weapon positions, and forwards an animation callback from the hero's body to the
 * parent _PlayerHero so the hero can choose its next animation from its velocity.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class WeaponPositionAtFrame
{
    public Vector3 Idle;
    public Vector3[] Attack;
    public Vector3[] Walk;
}

public class GetAnimationCallback : MonoBehaviour
{
    private _PlayerHero parentObj;

    void OnEnable()
    {
        if (parentObj == null)
        {
            // The parent is found once and cached; CallBack assumes that one exists.
            parentObj = transform.GetComponentInParent<_PlayerHero>();
        }
    }

    public void CallBack()
    {
        parentObj.FinishedCallback();
    }
}
