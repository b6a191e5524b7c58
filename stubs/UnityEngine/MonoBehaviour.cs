// Part of the stand-in for the Unity engine: MonoBehaviour, coroutines and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of the game's scripts: gets the messages (Awake, Start, Update...) and runs coroutines.</summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        /// <summary>Starts a coroutine: it runs at once up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => StartRoutine(routine, null);

        /// <summary>Starts the coroutine method with that name (private too).</summary>
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return StartRoutine(routine, methodName);
        }

        Coroutine StartRoutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!Engine.IsLive(this))
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        /// <summary>Stops the coroutines started with this IEnumerator.</summary>
        public void StopCoroutine(IEnumerator routine) { Stop(c => c.routine == routine); }

        /// <summary>Stops the coroutines started by this method name.</summary>
        public void StopCoroutine(string methodName) { Stop(c => c.methodName == methodName); }

        public void StopCoroutine(Coroutine routine) { Stop(c => c == routine); }

        public void StopAllCoroutines() { Stop(c => true); }

        void Stop(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in Engine.coroutines)
            {
                if (c.owner == this && match(c)) c.done = true;
            }
        }

        /// <summary>Prints to the console as Debug.Log.</summary>
        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>Base of what a coroutine can yield.</summary>
    public class YieldInstruction { }

    /// <summary>A running coroutine (yield it to wait until it ends).</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        readonly List<IEnumerator> stack = new List<IEnumerator>();
        internal bool done;
        internal object wait;
        internal int waitFrame;
        internal int waitStep;
        internal double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            stack.Add(routine);
        }

        /// <summary>Runs the routine (and nested IEnumerators) up to the next yield.</summary>
        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack[stack.Count - 1];
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.LogException(owner, "coroutine", e);
                    done = true;
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    stack.RemoveAt(stack.Count - 1);
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Add(nested);
                    continue;
                }
                wait = y;
                waitFrame = Engine.frameCount;
                waitStep = Engine.fixedSteps;
                if (y is WaitForSeconds w) resumeAt = Engine.time + w.seconds;
                return;
            }
        }

        /// <summary>Whether what it waits for is there (WaitForFixedUpdate is resumed by the fixed step).</summary>
        internal bool Ready()
        {
            if (waitFrame == Engine.frameCount) return false;
            switch (wait)
            {
                case WaitForSeconds _: return Engine.time + 1e-5 >= resumeAt;
                case WaitForFixedUpdate _: return false;
                case WWW www: return www.isDone;
                case AsyncOperation op: return op.isDone;
                case Coroutine c: return c.done;
                default: return true;
            }
        }
    }

    /// <summary>Waits this many scaled seconds.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Waits for the next fixed step (after its FixedUpdate and physics).</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>An operation that finishes later (a scene load).</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool isDone => done;
        public float progress => done ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
    }
}
