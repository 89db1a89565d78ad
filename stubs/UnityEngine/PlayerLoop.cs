// Stand-in for the Unity engine: MonoBehaviour's messages and coroutines, time, input and scenes, with Unity's meaning.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Runs the routine to its first yield.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines() => Host.coroutines.RemoveAll(c => c.owner == this);

        /// <summary>
        /// Calls a message by name, private or public; an exception is logged and play goes on, as in Unity.
        /// </summary>
        internal void Send(string message, params object[] args)
        {
            try
            {
                GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal override Component CopyTo(GameObject owner)
        {
            var copy = (MonoBehaviour)base.CopyTo(owner);
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;

        internal void Step()
        {
            try
            {
                if (routine.MoveNext())
                    return;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            Host.coroutines.Remove(this);
        }
    }

    public class WaitForSeconds
    {
        internal float until;

        /// <summary>
        /// The end time is fixed when the object is made, so a reused instance stops waiting; in
        /// Unity the wait counts from each yield.
        /// </summary>
        public WaitForSeconds(float seconds) => until = Time.time + seconds;
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode
    {
        /// <summary>
        /// Members count from 0 in this order, unlike Unity, where Space is 32.
        /// </summary>
        Space, E, Escape, Return, F1, P, LeftArrow, RightArrow, UpArrow, DownArrow, W, A, S, D
    }

    public static class Input
    {
        internal static KeyCode[] held = { };
        internal static KeyCode[] heldBefore = { };

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldBefore.Contains(key);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// A load takes effect at the next frame.
    /// </summary>
    public static class SceneManager
    {
        internal static string active = "";
        internal static string pending;

        public static void LoadScene(string sceneName) => pending = sceneName;
        public static Scene GetActiveScene() => new Scene { name = active };
    }
}
