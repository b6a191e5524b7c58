/*
 * Trigger zone under a _PlayerHero. While an enemy-layer collider overlaps it, the hero attacks
 * that object's _Castle, but only when the hero is attackable and alive and the castle is alive.
 */
using UnityEngine;
/// <summary>
/// 플레이어 공격지점
/// </summary>
public class PlayerAttackPosition : MonoBehaviour {

    private _PlayerHero playerObj;                    // 타켓 캐릭터

    void OnEnable(){
        playerObj = transform.GetComponentInParent<_PlayerHero>();
    }

    /// <summary>
    /// This runs on every physics step of the overlap, so how often the hero hits depends on how
    /// the hero handles its attackable flag.
    /// </summary>
    void OnTriggerStay2D(Collider2D coll){
        int layerObj = coll.gameObject.layer;
        switch (layerObj) {
            case Enums.LAYER_ENEMY:
                    if(playerObj.attackable && playerObj.isAlive){
                        _Castle _castleObj = coll.gameObject.GetComponent<_Castle>();
                        if(_castleObj.IsAlive){
                            playerObj.Attack(_castleObj, playerObj.Damage);
                        }
                    }
                break;
        }
    }


    

}
