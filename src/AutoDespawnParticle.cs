/*
 * Returns a pooled effect to the EZ_Pooling pool deadTime seconds after it is spawned. The timer
 * runs only when myTypeIndex is 0 or 1, and only type 0 cancels it on despawn.
 */
using UnityEngine;
using System.Collections;

public class AutoDespawnParticle : MonoBehaviour
{
    public int myTypeIndex;
    private ParticleSystem myParticle;
    public float deadTime;

    void OnSpawned()
    {
        if (myTypeIndex == 0)
        {
            if (myParticle == null)
            {
                myParticle = transform.GetChild(0).GetComponent<ParticleSystem>();
            }

            // The coroutine is started by name so that StopCoroutine("autoDestroy") in OnDespawned
            // can cancel it.
            StartCoroutine("autoDestroy");
        }
        else if (myTypeIndex == 1)
        {
            StartCoroutine("autoDestroy");
        }
    }

    void OnDespawned()
    {
        if (myTypeIndex == 0)
        {
            StopCoroutine("autoDestroy");
        }
    }

    IEnumerator autoDestroy()
    {
        yield return new WaitForSeconds(deadTime);
        EZ_Pooling.EZ_PoolManager.Despawn(transform);
    }
}
