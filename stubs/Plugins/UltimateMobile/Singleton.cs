// Stand-in for Ultimate Mobile's SA.Common.Pattern.Singleton: one component per type, kept across scenes.
using UnityEngine;

namespace SA.Common.Pattern
{
    /// <summary>Base of a behaviour that exists once, found or created on first use.</summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        /// <summary>The one T: found in the scene, or made on a new object named after T and kept with DontDestroyOnLoad.</summary>
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Object.FindObjectOfType(typeof(T)) as T;
                    if (instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        Object.DontDestroyOnLoad(go);
                        instance = go.AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
}
