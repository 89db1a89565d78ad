// Stand-in for the Unity engine: the host's own calls, which Unity has no name for. The host builds the scenes,
// runs the frames with the keys that it holds, and quits.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<GameObject> doomed = new List<GameObject>();

        /// <summary>
        /// Builds the named scene out of inactive GameObjects, then activates them.
        /// </summary>
        public static Action<string> BuildScene;

        /// <summary>
        /// Starts a fresh world: no objects, no scene, time at zero.
        /// </summary>
        public static void Reset()
        {
            GameObject.all.Clear();
            coroutines.Clear();
            doomed.Clear();
            Physics2D.Reset();
            Input.held = Input.heldBefore = new KeyCode[0];
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            SceneManager.active = "";
            SceneManager.pending = null;
        }

        /// <summary>
        /// Runs one frame of 1/60 s with these keys held: the pending scene load, physics, Start, Update, the
        /// coroutines that wait on time, those that wait for the end of the frame, and the deferred destroys.
        /// </summary>
        public static void Frame(params KeyCode[] keys)
        {
            Input.heldBefore = Input.held;
            Input.held = keys;
            if (SceneManager.pending != null)
            {
                foreach (var root in GameObject.all.Where(g => g.transform.parent == null && !g.kept).ToArray())
                    root.DestroyNow();
                SceneManager.active = SceneManager.pending;
                SceneManager.pending = null;
                BuildScene(SceneManager.active);
            }
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;

            Physics2D.Step();
            foreach (var behaviour in Running().Where(b => !b.started).ToArray())
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in Running().Where(b => b.started).ToArray())
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                    behaviour.Send("Update");
            Resume(wait => wait is WaitForSeconds w && Time.time >= w.until);
            Resume(wait => wait is WaitForEndOfFrame);

            foreach (var gameObject in doomed.ToArray())
                gameObject.DestroyNow();
            doomed.Clear();
        }

        private static IEnumerable<MonoBehaviour> Running() => Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled);

        /// <summary>
        /// The coroutines of a destroyed or inactive object stop.
        /// </summary>
        private static void Resume(Func<object, bool> ready)
        {
            foreach (var coroutine in coroutines.ToArray())
            {
                if (!coroutine.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(coroutine);
                else if (coroutines.Contains(coroutine) && ready(coroutine.routine.Current))
                    coroutine.Step();
            }
        }

        /// <summary>
        /// Sends OnApplicationQuit to every MonoBehaviour, as Unity does when the program quits.
        /// </summary>
        public static void Quit()
        {
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
                behaviour.Send("OnApplicationQuit");
        }
    }
}
