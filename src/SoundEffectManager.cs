/*
 * Plays clips from a serialized list by name, matching each clip's asset name without regard to
 * case. Non-looping clips play as one-shots, also on the spikes source when requested. A looping
 * clip replaces whatever the single looping source was playing, and StopSFX halts it.
 */
using System.Linq;
using UnityEngine;

public class SoundEffectManager : MonoBehaviour
{
    public const string clap = "clap";
    public const string spikes_up = "trap1";
    public const string spikes_down = "trap2";

    [System.Serializable]
    public class SFX
    {
        public AudioClip clip;
        public float volume;
        public bool loop;
    }

    public SFX[] _soundEffects;
    public AudioSource _oneShotSource;
    public AudioSource _loopingSource;
    public AudioSource _spikes;

    /// <summary>
    /// While set, every PlaySFX call returns silently.
    /// </summary>
    public bool DONTPLAY;

    public void PlaySFX(string sfxName, bool spikes = false)
    {
        if (DONTPLAY)
        {
            return;
        }

        // First throws when no clip name matches.
        var sfx = _soundEffects.First(s => s.clip.name.ToLower() == sfxName.ToLower());

        if (!sfx.loop)
        {
            if (spikes)
            {
                _spikes.PlayOneShot(sfx.clip, sfx.volume);
            }
            _oneShotSource.PlayOneShot(sfx.clip, sfx.volume);

        }
        else
        {
            _loopingSource.clip = sfx.clip;
            _loopingSource.Play();
        }
    }
    public void StopSFX(){
        _loopingSource.Stop();
    }
}
