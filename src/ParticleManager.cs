/*
 * Spawns pooled particle effects through EZ_PoolManager at gameplay events, one prefab Transform
 * per event.
 */
using UnityEngine;

using EZ_Pooling;
public class ParticleManager : MonoBehaviour
{
    public Transform hittedParticle;
    public Transform poofParticle;
    public Transform respawnParticle;
    public Transform hitCastleParticle;

    public void OnPlayerHittedArrow(Vector2 pos, Quaternion rotation)
    {
        EZ_PoolManager.Spawn(hittedParticle, pos, rotation);
    }

    public void OnPlayerDead(Vector2 pos)
    {
        EZ_PoolManager.Spawn(poofParticle, pos, Quaternion.identity);
    }

    public void OnRespawn(Vector2 pos)
    {
        EZ_PoolManager.Spawn(respawnParticle, pos, Quaternion.identity);
    }

    public void OnHitCastle(Vector2 pos)
    {
        // The castle hit point is jittered: x by up to one unit either way, y up to four units
        // upward, so (5, 2) lands within x 4 to 6 and y 2 to 6.
        float dx = pos.x + Random.Range(-1.0f, 1.0f);
        float dy = pos.y + Random.Range(0.0f, 4.0f);
        Vector2 dp = new Vector2(dx, dy);
        EZ_PoolManager.Spawn(hitCastleParticle, dp, Quaternion.identity);
    }
}
