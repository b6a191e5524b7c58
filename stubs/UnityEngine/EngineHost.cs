// The host's side of the Unity engine stand-in. Not Unity's API: Unity's player does this part;
// here the example (and the tests, as the example does) call it to register and launch the scenes,
// run frames, give mouse input, report physics contacts and quit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Which part of a contact the host reports.</summary>
    public enum ContactPhase { Enter, Stay, Exit }

    /// <summary>
    /// Not Unity's API: the host-facing class of the engine stand-in.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>Registers the builder of a scene: it creates the scene's objects with new GameObject,
        /// AddComponent and plain field values, as Unity's scene files would.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build) { Engine.scenes[buildIndex] = (name, build); }

        /// <summary>Starts the player afresh: every object, coroutine, timer and input is dropped,
        /// PlayerPrefs are read again from their file, and the scene with build index 0 is loaded.</summary>
        public static void Launch() { Engine.Launch(); }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Frame() { Engine.Frame(); }

        /// <summary>Runs frames for this many seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Engine.FrameTime, MidpointRounding.AwayFromZero);
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        /// <summary>Sets the mouse (and its touch 0) from the next frame on. overUI answers
        /// EventSystem.IsPointerOverGameObject while it is held.</summary>
        public static void SetMouse(bool down, Vector2 screenPosition, bool overUI = false)
        {
            Engine.hostDown = down;
            Engine.hostPosition = screenPosition;
            Engine.hostOverUI = overUI;
        }

        /// <summary>Reports that the colliders of a and b touch: OnTrigger*2D when either collider is a
        /// trigger, OnCollision*2D otherwise, sent to both objects.</summary>
        public static void Contact(GameObject a, GameObject b, ContactPhase phase) { Engine.Contact(a, b, phase); }

        /// <summary>The player quits: OnApplicationQuit to every object, PlayerPrefs saved, every
        /// object destroyed (OnDisable, OnDestroy).</summary>
        public static void Quit() { Engine.Quit(); }

        /// <summary>Marks an object as a prefab (an asset): outside the scene, it gets no messages and
        /// is not found; Object.Instantiate and the pool copy it into the scene.</summary>
        public static void MakePrefab(GameObject root)
        {
            Transform t = root.transform;
            if (t.m_Parent is Transform p) Engine.RemoveRef(p.children, t);
            t.m_Parent = null;
            Engine.MakeAsset(root);
        }

        /// <summary>Every live scene object, active or not (DontDestroyOnLoad ones too), in creation order.</summary>
        public static IEnumerable<GameObject> Objects => Engine.objects.FindAll(o => !o.destroyed);

        /// <summary>The state that Animator.Play last set.</summary>
        public static string StateOf(Animator animator) => animator.state;

        /// <summary>How often PlayOneShot has played this clip on any source since the launch.</summary>
        public static int PlayCount(AudioClip clip) => Engine.playCounts.TryGetValue(clip, out int n) ? n : 0;

        /// <summary>Sets the screen size (1920x1080 at launch).</summary>
        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
