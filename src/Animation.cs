using UnityEngine;

/// <summary>
/// A sprite animation of PlayerAnimator: its frames at fps, the sound effects that play in turn as the frames
/// change, whether it loops and whether the sprite is flipped.
/// </summary>
[System.Serializable]
public struct Animation
{
    public Sprite[] frames;
    public string[] sounds;
    public float fps;
    public bool loop;
    public bool flip;
}
