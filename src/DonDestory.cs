/*
 * Keeps this game object alive across scene loads whenever it is enabled.
 */
using UnityEngine;

public class DonDestory : MonoBehaviour
{
    void OnEnable()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
