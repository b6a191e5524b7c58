// Part of the stand-in for the Unity engine: drawing, animation and sound as plain data (renderers, camera, particles, animator, audio).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    /// <summary>Base of the renderers.</summary>
    public class Renderer : Component
    {
        bool m_Enabled = true;
        string m_SortingLayerName = "Default";
        int m_SortingOrder;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        Sprite m_Sprite;
        Color m_Color = Color.white;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>Text drawn in the world.</summary>
    public sealed class TextMesh : Component
    {
        string m_Text = "";
        Color m_Color = Color.white;

        public string text { get => m_Text; set => m_Text = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    /// <summary>A picture (an asset; only its name matters here).</summary>
    public sealed class Sprite : Object
    {
        public Sprite() { }
    }

    /// <summary>A camera; only orthographic ones are modelled.</summary>
    public sealed class Camera : Behaviour
    {
        float m_OrthographicSize = 5;

        /// <summary>The first enabled camera of an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindAll(typeof(Camera)))
                {
                    var cam = (Camera)o;
                    if (cam.enabled && cam.gameObject.tag == "MainCamera") return cam;
                }
                return null;
            }
        }

        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        /// <summary>
        /// Always true with no setter, unlike Unity, where a camera can be switched to perspective.
        /// </summary>
        public bool orthographic => true;
        public float aspect => Screen.width / (float)Screen.height;

        /// <summary>
        /// The camera's rotation is ignored, unlike in Unity. x is the offset from the camera
        /// divided by 2 * orthographicSize * aspect, plus 0.5. y is the same with 2 *
        /// orthographicSize, and z is the plain z difference. With size 5 on a 16:9 screen, a point
        /// 8.89 to the right of the camera gives x = 1.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * m_OrthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * m_OrthographicSize) + 0.5f, p.z - c.z);
        }
    }

    /// <summary>Particles: only the emission rate is kept.</summary>
    public sealed class ParticleSystem : Component
    {
        float m_Rate = 10;

        /// <summary>A view of the system: setting rate reaches the system.</summary>
        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public MinMaxCurve rate { get => new MinMaxCurve(m_System.m_Rate); set => m_System.m_Rate = value.constantMax; }
            public MinMaxCurve rateOverTime { get => rate; set => rate = value; }
        }

        public struct MinMaxCurve
        {
            float m_ConstantMax;

            public MinMaxCurve(float constant) { m_ConstantMax = constant; }

            public float constantMax { get => m_ConstantMax; set => m_ConstantMax = value; }
            public float constant { get => m_ConstantMax; set => m_ConstantMax = value; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }

    /// <summary>Plays animation states: keeps the state Play set, the speed and float parameters.</summary>
    public class Animator : Behaviour
    {
        float m_Speed = 1;
        [NonSerialized] internal string state;
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public float speed { get => m_Speed; set => m_Speed = value; }
        public void Play(string stateName) { state = stateName; }
        /// <summary>
        /// The layer is ignored; like the other overload, this only stores the state name.
        /// </summary>
        public void Play(string stateName, int layer) { state = stateName; }
        /// <summary>
        /// Stores any name, unlike Unity, which warns and keeps nothing for a parameter the
        /// controller does not define.
        /// </summary>
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
    }

    /// <summary>A key of an AnimationCurve.</summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0, 0) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>A curve of keys, evaluated with Hermite interpolation between them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys) { m_Keys = keys ?? new Keyframe[0]; }

        public Keyframe[] keys { get => (Keyframe[])m_Keys.Clone(); set => m_Keys = value; }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, slope), new Keyframe(timeEnd, valueEnd, slope, 0));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

        public float Evaluate(float t)
        {
            if (m_Keys.Length == 0) return 0;
            if (t <= m_Keys[0].time) return m_Keys[0].value;
            for (int i = 1; i < m_Keys.Length; i++)
            {
                Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                if (t > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0) return b.value;
                float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
                return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt
                    + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * b.inTangent * dt;
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }

    /// <summary>A sound (an asset).</summary>
    public sealed class AudioClip : Object { }

    /// <summary>Plays sounds: PlayOneShot counts the clip (EngineHost.PlayCount).</summary>
    public sealed class AudioSource : Behaviour
    {
        bool m_Mute;
        float m_Volume = 1;
        AudioClip m_Clip;
        bool m_Loop;
        [NonSerialized] bool playing;

        public bool mute { get => m_Mute; set => m_Mute = value; }
        public float volume { get => m_Volume; set => m_Volume = value; }
        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool isPlaying => playing;

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }

        /// <summary>
        /// Plays nothing and ignores volumeScale, mute and volume; a call with a non-null clip only
        /// adds one to that clip's count in Engine.playCounts.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (ReferenceEquals(clip, null)) return;
            Engine.playCounts.TryGetValue(clip, out int n);
            Engine.playCounts[clip] = n + 1;
        }

        /// <summary>
        /// Nothing plays, so isPlaying stays true until Stop, whereas Unity clears it once a
        /// non-looping clip ends.
        /// </summary>
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }
}
