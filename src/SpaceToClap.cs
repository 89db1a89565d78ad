using UnityEngine;

/// <summary>
/// The "press Space to clap" prompt of Level1.
/// </summary>
public class SpaceToClap : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
