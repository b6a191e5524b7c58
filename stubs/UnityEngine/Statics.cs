// Part of the stand-in for the Unity engine: Time, Input, Screen, QualitySettings and Debug.
using System;

namespace UnityEngine
{
    /// <summary>Frame times: 1/60 s per frame, scaled by timeScale; 0.02 s inside FixedUpdate.</summary>
    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float unscaledTime => (float)Engine.unscaledTime;
        public static float realtimeSinceStartup => (float)Engine.unscaledTime;
        public static float deltaTime => Engine.deltaTime;
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float fixedDeltaTime => Engine.FixedStep;
        public static int frameCount => Engine.frameCount;
        public static float timeScale { get => Engine.timeScale; set => Engine.timeScale = value; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>A finger on the screen (the mouse, as touch 0).</summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    /// <summary>The mouse the host sets; while it is down, it is also touch 0.</summary>
    public static class Input
    {
        public static Vector3 mousePosition => Engine.mousePosition;
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouseDownEdge;
        public static bool GetMouseButton(int button) => button == 0 && Engine.mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && Engine.mouseUpEdge;
        public static int touchCount => Engine.mouseHeld ? 1 : 0;

        public static Touch GetTouch(int index) => new Touch
        {
            fingerId = 0,
            phase = Engine.mouseDownEdge ? TouchPhase.Began : TouchPhase.Moved,
            position = Engine.mousePosition
        };
    }

    /// <summary>The screen: 1920x1080 unless the host sets it.</summary>
    public sealed class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static int sleepTimeout { get; set; } = -2;
    }

    public sealed class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    /// <summary>Prints to standard output.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }
}
