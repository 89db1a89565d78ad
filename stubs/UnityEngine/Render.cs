// Stand-in for the Unity engine: render, UI and audio parts that keep what they are given, so that the host can print it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public bool flipX { get; set; }
    }

    public class Material : Object
    {
        private Dictionary<string, object> properties = new Dictionary<string, object>();

        private T Get<T>(string name) => properties.TryGetValue(name, out var value) ? (T)value : default;

        public void SetFloat(string name, float value) => properties[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetVector(string name, Vector4 value) => properties[name] = value;
        public Vector4 GetVector(string name) => Get<Vector4>(name);
        public void SetColor(string name, Color value) => properties[name] = value;
        public Color GetColor(string name) => Get<Color>(name);
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>
    /// Straight lines between its keys, held flat beyond them.
    /// </summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        /// <summary>
        /// Unity bends each segment by its keys' tangents, which this stub lacks, so here every
        /// segment is straight.
        /// </summary>
        public float Evaluate(float time)
        {
            for (int i = 1; i < keys.Length; i++)
                if (time < keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Every clip that this source played, for the host to print.
        /// </summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, while in Unity it turns false when a non-looping clip
        /// ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            played.Add(clip);
        }

        public void Stop() => isPlaying = false;
        /// <summary>
        /// volumeScale is ignored here, while Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => played.Add(clip);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color { get; set; }
    }
}
