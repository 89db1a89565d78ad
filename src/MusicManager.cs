/*
 * Crossfades three music layers by the game manager's current intensity. Each frame, the matching
 * layer's volume eases toward 1 and the other two ease toward 0.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public GameManager gameManager;
    public AudioSource highIntensityAudioSource;
    public AudioSource midIntensityAudioSource;
    public AudioSource lowIntensityAudioSource;
    public float fadeTime;

    /// <summary>
    /// Stops playback only; Update keeps easing the volumes afterwards.
    /// </summary>
    public void Stop()
    {
        highIntensityAudioSource.Stop();
        midIntensityAudioSource.Stop();
        lowIntensityAudioSource.Stop();
    }

    private void Update()
    {
        switch (gameManager.intensity)
        {
            case GameManager.Intensity.Low:
                // Each frame closes the fraction deltaTime / fadeTime of the remaining gap, an
                // exponential ease. With fadeTime 1 at 60 fps that is about 1.7% per frame, or
                // roughly 63% after one second. Lerp clamps the factor at 1, so a fadeTime of 0 or
                // one shorter than a frame makes the volumes jump at once.
                highIntensityAudioSource.volume = Mathf.Lerp(highIntensityAudioSource.volume, 0, Time.deltaTime / fadeTime);
                midIntensityAudioSource.volume = Mathf.Lerp(midIntensityAudioSource.volume, 0, Time.deltaTime / fadeTime);
                lowIntensityAudioSource.volume = Mathf.Lerp(lowIntensityAudioSource.volume, 1, Time.deltaTime / fadeTime);
                break;
            case GameManager.Intensity.Mid:
                highIntensityAudioSource.volume = Mathf.Lerp(highIntensityAudioSource.volume, 0, Time.deltaTime / fadeTime);
                midIntensityAudioSource.volume = Mathf.Lerp(midIntensityAudioSource.volume, 1, Time.deltaTime / fadeTime);
                lowIntensityAudioSource.volume = Mathf.Lerp(lowIntensityAudioSource.volume, 0, Time.deltaTime / fadeTime);
                break;
            case GameManager.Intensity.High:
                highIntensityAudioSource.volume = Mathf.Lerp(highIntensityAudioSource.volume, 1, Time.deltaTime / fadeTime);
                midIntensityAudioSource.volume = Mathf.Lerp(midIntensityAudioSource.volume, 0, Time.deltaTime / fadeTime);
                lowIntensityAudioSource.volume = Mathf.Lerp(lowIntensityAudioSource.volume, 0, Time.deltaTime / fadeTime);
                break;
        }
    }
}
