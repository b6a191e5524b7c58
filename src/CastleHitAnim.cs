/*
 * Sends a pooled hit effect back to its pool deSpawnTime seconds after each spawn, one second by
 * default.
 */
using UnityEngine;
using System.Collections;

public class CastleHitAnim : MonoBehaviour
{
    public float deSpawnTime = 1;

	void OnSpawned ()
    {
        StartCoroutine(DelayDespawn());    
	}

    IEnumerator DelayDespawn()
    {
        yield return new WaitForSeconds(deSpawnTime);
        EZ_Pooling.EZ_PoolManager.Despawn(transform);
    }
}
