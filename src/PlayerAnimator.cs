/*
 * Chooses and plays sprite-frame animations for the player. Each Update first picks a clip, then
 * advances frames on a timer. The clip comes from PlayerPusher's push state and Forward, or from
 * the Rigidbody2D velocity when no push or pull is moving. Switch resets the frame index and shows
 * the first frame at once. SetFrame shows a frame, plays the clip's next sound, schedules the
 * following frame from fps, and holds a non-looping clip on its last frame. Clap and Dead are
 * called from outside; the death clip then locks out automatic selection for good, and the clap
 * clip locks it out until near its end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAnimator : MonoBehaviour
{
    /// <summary>
    /// Each clip supplies frames, fps, loop, flip and sounds. Clips are told apart by the reference
    /// of their frames array, so two clips sharing one array count as the same clip everywhere
    /// below.
    /// </summary>
    [SerializeField] private Animation idle;
    [SerializeField] private Animation dead;
    [SerializeField] private Animation up;
    [SerializeField] private Animation left;
    [SerializeField] private Animation right;
    [SerializeField] private Animation down;
    [SerializeField] private Animation pushUp;
    [SerializeField] private Animation pushLeft;
    [SerializeField] private Animation pushRight;
    [SerializeField] private Animation pushDown;
    [SerializeField] private Animation pullUp;
    [SerializeField] private Animation pullDown;
    [SerializeField] private Animation pullLeft;
    [SerializeField] private Animation pullRight;
    [SerializeField] private Animation clap;


    /// <summary>
    /// Time.time at which the next frame step is due; set to positive infinity once a non-looping
    /// clip reaches its last frame.
    /// </summary>
    private float nextFrameTime = 0;
    /// <summary>
    /// Index of the frame SetFrame will show next, not the one on screen; Switch resets it to 0.
    /// </summary>
    private int index = 0;
    /// <summary>
    /// Running counter into the current clip's sounds, taken modulo their count and never reset, so
    /// the sound cycle carries on across clip switches.
    /// </summary>
    private int soundOffset = 0;

    private Animation current;

    private PlayerMovement _playerMovement;
    public PlayerMovement PlayerMovement => _playerMovement ?? (_playerMovement = GetComponent<PlayerMovement>());

    private PlayerPusher _playerPusher;
    public PlayerPusher PlayerPusher => _playerPusher ?? (_playerPusher = GetComponent<PlayerPusher>());

    private SpriteRenderer _spriteRenderer;
    public SpriteRenderer SpriteRenderer => _spriteRenderer ?? (_spriteRenderer = GetComponent<SpriteRenderer>());

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Selection runs before the timer so that a clip chosen this frame is shown by Switch, and
        // UpdateTime then sees its fresh nextFrameTime instead of stepping twice.
        UpdateAnimations();
        UpdateTime();
    }

    private void UpdateAnimations()
    {
        // Once the death clip plays, nothing may replace it.
        if (current.frames == dead.frames)
            return;


        // Clap blocks selection while index is below the last frame. With 4 frames, selection
        // resumes once frames 0 to 2 have been shown and index is 3.
        if (current.frames == clap.frames && index < current.frames.Length - 1)
        {
            return;
        }


        // Forward from PlayerPusher is normally a unit axis vector, so it matches one branch; a
        // component must exceed 0.5 to count.
        float dot = .5f;

        // Forward points from the player to the box, so pull clips face the box too while the
        // player backs away. Warm-up states and GrabbedZero fall through to the walk and idle
        // branch.
        if (PlayerPusher.State == PlayerPusher.PushState.MovingFront || PlayerPusher.State == PlayerPusher.PushState.GrabbedMovingFront)
        {
            if (PlayerPusher.Forward.x > dot)
            {
                Switch(pushRight);
            }
            else if (PlayerPusher.Forward.x < -dot)
            {
                Switch(pushLeft);
            }
            else if (PlayerPusher.Forward.y > dot)
            {
                Switch(pushUp);
            }
            else if (PlayerPusher.Forward.y < -dot)
            {
                Switch(pushDown);
            }
        }
        else if (PlayerPusher.State == PlayerPusher.PushState.GrabbedMovingBack)
        {
            if (PlayerPusher.Forward.x > dot)
            {
                Switch(pullRight);
            }
            else if (PlayerPusher.Forward.x < -dot)
            {
                Switch(pullLeft);
            }
            else if (PlayerPusher.Forward.y > dot)
            {
                Switch(pullUp);
            }
            else if (PlayerPusher.Forward.y < -dot)
            {
                Switch(pullDown);
            }
        } else
        {
                       

            if (PlayerMovement.Rigidbody.velocity.sqrMagnitude > 0)
            {
                // Keeps only the dominant velocity axis at full speed. For example, velocity (3,
                // 1) becomes (1, 0) scaled to about 3.16, which selects right. Ties pick the
                // vertical axis. At speeds of 0.5 or less no branch matches, and the current clip
                // keeps playing.
                Vector2 vel = ((Mathf.Abs(PlayerMovement.Rigidbody.velocity.x) > (Mathf.Abs(PlayerMovement.Rigidbody.velocity.y)) ? Vector2.right : Vector2.up) * PlayerMovement.Rigidbody.velocity).normalized
                    * PlayerMovement.Rigidbody.velocity.magnitude;

                //get the direction that the player is moving in
                if (vel.x > dot)
                {
                    Switch(right);
                }
                else if (vel.x < -dot)
                {
                    Switch(left);
                }
                else if (vel.y > dot)
                {
                    Switch(up);
                }
                else if (vel.y < -dot)
                {
                    Switch(down);
                }
            }
            else if (current.frames != clap.frames && current.frames != dead.frames)
            {
                // Idle never interrupts the clap clip, so a finished clap holds its last frame
                // while the player stands still.
                Switch(idle);
            }
        }

    }

    private void UpdateTime()
    {
        // No frames are advanced while the current clip has no frames array.
        if (current.frames != null && Time.time > nextFrameTime)
        {
            SetFrame();
        }
    }

    /// <summary>
    /// Because Switch skips only a looping clip that is already playing, this restarts a
    /// non-looping clap from frame 0.
    /// </summary>
    public void Clap()
    {
        Switch(clap);
    }

    public void Dead(Vector3 pos)
    {
        // Later deaths are ignored, so the death coroutine starts only once.
        if (current.frames == dead.frames)
            return;

        Switch(dead);

        StartCoroutine(DeadCoroutine(pos));
    }

    /// <summary>
    /// Over two seconds this moves the player from its start toward pos, spins it 90 degrees per
    /// second and shrinks it to zero. At time 1 it is halfway there at half size.
    /// </summary>
    private IEnumerator DeadCoroutine(Vector3 pos)
    {
        Vector3 original = transform.position;

        float time = 0;

        // The level restart is started here, before the loop begins, so the two run side by side.
        StartCoroutine(GameObject.FindObjectOfType<GameManager>().resetGame?.RestartLevel());



        while (time < 2)
        {
            transform.position = Vector3.Lerp(original, pos, time / 2);
            transform.Rotate(Vector3.forward, 90 * Time.deltaTime);
            transform.localScale = Vector3.one * Mathf.Lerp(1, 0, time / 2);

            time += Time.deltaTime;
            // Each pass waits for the end of the frame, so time grows by one Time.deltaTime per
            // rendered frame.
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Changes to the requested animation if we aren't already playing it
    /// </summary>
    private void Switch(Animation animation)
    {
        // A looping clip already playing is left alone, so calling this every frame doesn't
        // restart it. A non-looping clip restarts from frame 0 on every call.
        if (current.frames == animation.frames && current.loop)
            return;


        SpriteRenderer.flipX = animation.flip;

        current = animation;

        index = 0;

        // Shows frame 0 immediately instead of waiting for the old clip's timer.
        SetFrame();
    }

    private void SetFrame()
    {
        SpriteRenderer.sprite = current.frames[index];

        // A sound plays on each frame step, cycling through the clip's list; single-frame clips
        // stay silent.
        if (current.sounds.Length > 0 && current.frames.Length > 1)
            FindObjectOfType<GameManager>()._sfxManager.PlaySFX(current.sounds[soundOffset++ % current.sounds.Length]);

        nextFrameTime = Time.time + 1 / current.fps;

        // A non-looping animation stops and holds on its last frame, which the clap check depends
        // on; no frame is due after it, so its sound isn't played again.
        if (current.loop || index + 1 < current.frames.Length)
            index = (index + 1) % current.frames.Length;
        else
            nextFrameTime = float.PositiveInfinity;
    }

}
