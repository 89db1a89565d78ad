/*
 * Runs a state machine that lets the player push a touching Pushable, or grab it and push or pull
 * it along one axis. Contact callbacks keep justTouchedPushable set to the nearest Pushable whose
 * snap position lies within maxSnapDistance. Update reads held input and makes transitions; in a
 * moving state it sets the box's velocity from the player's speed along Forward. ChangeState runs
 * ExitState, stores the new state, then runs EnterState. EnterState sets PlayerMovement's
 * MoveConstraint and Pushing flag, starts or stops the drag sound, and starts a 0.1 second slide
 * to the snap position. Warm-up states hold off movement for warmUp seconds.
 */
using UnityEngine;

public class PlayerPusher : MonoBehaviour
{
    /// <summary>
    /// Every Grabbed state drops to NotPushing when the grab key is no longer held, unless a
    /// transition checked earlier in its case fires first.
    /// </summary>
    public enum PushState
    {
        NotPushing,
        WarmUpFront,
        MovingFront,
        GrabbedFinishWarmUp,
        GrabbedZero,
        GrabbedWarmUpFront,
        GrabbedMovingFront,
        GrabbedWarmUpBack,
        GrabbedMovingBack
    }

    [SerializeField] private float warmUp;
    [SerializeField] private float maxSnapDistance;

    /// <summary>
    /// Axis from the player toward the engaged box, set by SetPushing; it starts as (1, 1) until
    /// the first engagement.
    /// </summary>
    private Vector2 forward = Vector2.one;
    public Vector2 Forward { get => forward; }
    /// <summary>
    /// Candidate box kept up to date by the contact callbacks; pushing is the box actually engaged,
    /// which is linked back through its pusher field.
    /// </summary>
    public Pushable justTouchedPushable;
    public Pushable pushing;

    /// <summary>
    /// Time.time after which the current warm-up state may move on.
    /// </summary>
    private float warmUpOverTime;

    private PlayerMovement _playerMovement;
    public PlayerMovement PlayerMovement => _playerMovement ?? (_playerMovement = GetComponent<PlayerMovement>());

    private Collider2D _collider2d;
    public new Collider2D Collider2D => _collider2d ?? (_collider2d = GetComponent<Collider2D>());

    private SoundEffectManager _sfxManager;
    private SoundEffectManager sfxManager => _sfxManager ?? (_sfxManager = FindObjectOfType<SoundEffectManager>());

    /// <summary>
    /// Slide state armed by SnapToPushing. lerp goes from 0 past 1, moving the player from
    /// lerpPositionFrom toward a snap target that is recomputed each frame.
    /// </summary>
    private bool lerping;
    private float lerp;
    private Vector3 lerpPositionFrom;
    PushState state;

    public PushState State { get => state; }


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (lerping)
        {
            Vector3 target = GetSnapPosition(pushing);
            // Dividing by .1 makes the slide last about 0.1 seconds whatever the frame rate.
            lerp += Time.deltaTime / .1f;
            transform.position = Vector3.Lerp(lerpPositionFrom, target, lerp);
            if (lerp > 1)
            {
                // Once lerp passes 1, the player is placed exactly on the target and sliding ends.
                transform.position = target;
                lerping = false;
            }
        }

        Vector2 held = PlayerMovement.GetHeldDirection();
        // dir keeps the held input only if multiplying it by Extensions.Abs(forward) and
        // normalizing leaves it unchanged; otherwise it becomes zero. So any input off the push
        // axis, a diagonal included, counts as no direction in the comparisons below.
        Vector2 dir = (held * Extensions.Abs(forward)).normalized;
        if ((held - dir).sqrMagnitude > 0)
            dir = Vector2.zero;

        switch (state)
        {
            case PushState.NotPushing:
                // When a box is touched, any held direction starts a plain push warm-up, and
                // WarmUpFront then rejects directions that don't point at the box. The grab key
                // with no direction held grabs the box in place.
                if (justTouchedPushable)
                {
                    if (held.sqrMagnitude > 0)
                    {
                        SetPushing(justTouchedPushable);
                        ChangeState(PushState.WarmUpFront);
                    }
                    else if (InputManager.KeyDown(InputType.Grab))
                    {
                        SetPushing(justTouchedPushable);
                        ChangeState(PushState.GrabbedZero);
                    }
                }
                break;
            case PushState.WarmUpFront:
                if (Time.time > warmUpOverTime)
                {
                    ChangeState(PushState.MovingFront);
                }
                else if (InputManager.KeyDown(InputType.Grab))
                {
                    // GrabbedFinishWarmUp has no EnterState case, so the deadline set on entering
                    // WarmUpFront still applies.
                    ChangeState(PushState.GrabbedFinishWarmUp);
                }
                else if (dir != forward)
                {
                    ChangeState(PushState.NotPushing);
                }
                break;
            case PushState.MovingFront:
                // Setting Velocity every frame drives the box along Forward at the player's
                // current speed and suppresses Pushable's own deceleration.
                pushing.Velocity = forward.normalized * PlayerMovement.Rigidbody.velocity.magnitude;
                if (dir != forward)
                {
                    ChangeState(PushState.NotPushing);
                }
                else if (InputManager.KeyDown(InputType.Grab))
                {
                    ChangeState(PushState.GrabbedMovingFront);
                }
                break;
            case PushState.GrabbedFinishWarmUp:
                if (Time.time > warmUpOverTime)
                {
                    ChangeState(PushState.GrabbedMovingFront);
                }
                else if (dir != forward)
                {
                    // Letting go of the direction while still holding grab keeps hold of the box
                    // but stops it.
                    ChangeState(PushState.GrabbedZero);
                }
                else if (!InputManager.Key(InputType.Grab))
                {
                    ChangeState(PushState.NotPushing);
                }
                break;
            case PushState.GrabbedZero:
                // Holding toward the box starts a grabbed push warm-up, and holding away from it
                // starts a pull warm-up. Any other input leaves the player holding the box in
                // place.
                if (dir == forward)
                {
                    ChangeState(PushState.GrabbedWarmUpFront);
                }
                else if (dir == -forward)
                {
                    ChangeState(PushState.GrabbedWarmUpBack);
                }
                else if (!InputManager.Key(InputType.Grab))
                {
                    ChangeState(PushState.NotPushing);
                }
                break;
            case PushState.GrabbedWarmUpFront:
                if (Time.time > warmUpOverTime)
                {
                    ChangeState(PushState.GrabbedMovingFront);
                }
                else if (!InputManager.Key(InputType.Grab))
                {
                    ChangeState(PushState.NotPushing);
                }
                break;
            case PushState.GrabbedMovingFront:
                pushing.Velocity = forward.normalized * PlayerMovement.Rigidbody.velocity.magnitude;
                if (dir != forward)
                {
                    ChangeState(PushState.GrabbedZero);
                }
                else if (!InputManager.Key(InputType.Grab))
                {
                    ChangeState(PushState.NotPushing);
                }
                break;
            case PushState.GrabbedWarmUpBack:
                if (Time.time > warmUpOverTime)
                {
                    ChangeState(PushState.GrabbedMovingBack);
                }
                else if (!InputManager.Key(InputType.Grab))
                {
                    ChangeState(PushState.NotPushing);
                }
                break;
            case PushState.GrabbedMovingBack:
                // -forward points from the box toward the player, so the box follows the
                // retreating player at the same speed.
                pushing.Velocity = -forward.normalized * PlayerMovement.Rigidbody.velocity.magnitude;
                if (dir != -forward)
                {
                    ChangeState(PushState.GrabbedZero);
                }
                else if (!InputManager.Key(InputType.Grab))
                {
                    ChangeState(PushState.NotPushing);
                }
                break;
        }
    }

    private void ExitState()
    {
        // Only the two states whose EnterState starts the looping drag sound stop it here.
        switch (state)
        {
            case PushState.MovingFront:
                sfxManager.StopSFX();
                break;
            case PushState.GrabbedMovingBack:
                sfxManager.StopSFX();
                break;
        }
    }

    private void EnterState()
    {
        switch (state)
        {
            case PushState.NotPushing:
                // Unlinks the box and restores free, normal-speed movement; the pushing field
                // itself stays set.
                if (pushing)
                {
                    pushing.pusher = null;
                }
                PlayerMovement.MoveConstraint = Vector2.one;
                PlayerMovement.Pushing = false;
                break;
            case PushState.WarmUpFront:
                // Warm-up states leave MoveConstraint and Pushing as the previous state set them.
                warmUpOverTime = Time.time + warmUp;
                break;
            case PushState.MovingFront:
                // Limits movement to the axis given by Extensions.Abs(forward) and switches
                // PlayerMovement to its push speed cap.
                PlayerMovement.MoveConstraint = Extensions.Abs(forward);
                PlayerMovement.Pushing = true;
                sfxManager.PlaySFX("drag");
                SnapToPushing();
                break;
            case PushState.GrabbedZero:
                // Holding the box with no direction freezes the player completely.
                PlayerMovement.MoveConstraint = Vector2.zero;
                PlayerMovement.Pushing = true;
                SnapToPushing();
                break;
            case PushState.GrabbedWarmUpFront:
                warmUpOverTime = Time.time + warmUp;
                break;
            case PushState.GrabbedMovingFront:
                PlayerMovement.Pushing = true;
                PlayerMovement.MoveConstraint = Extensions.Abs(forward);
                SnapToPushing();
                break;
            case PushState.GrabbedWarmUpBack:
                warmUpOverTime = Time.time + warmUp;
                break;
            case PushState.GrabbedMovingBack:
                PlayerMovement.Pushing = true;
                PlayerMovement.MoveConstraint = Extensions.Abs(forward);
                sfxManager.PlaySFX("drag");
                SnapToPushing();
                break;
        }

        // A dead player stays frozen whatever the push state.
        if (PlayerMovement.Dead)
            PlayerMovement.MoveConstraint = Vector2.zero;
    }

    private Vector2 GetForward(Pushable pushable)
    {
        // Keeps the dominant axis of the offset to the box and normalizes it. For example, an
        // offset of (-2, 0.5) gives (-1, 0). Ties pick the vertical axis.
        var forward = pushable.transform.position - transform.position;
        return (((Mathf.Abs(forward.x) > Mathf.Abs(forward.y)) ? Vector2.right : Vector2.up) * forward).normalized;
    }
    private void SetPushing(Pushable pushable)
    {
        // Unlinks any previously engaged box before linking the new one.
        if (pushing)
        {
            pushing.pusher = null;
        }
        pushing = pushable;
        pushing.pusher = this;

        this.forward = GetForward(pushable);
    }

    /// <summary>
    /// Finds where the player stands flush against the box's near face. It steps back from the
    /// box's collider center by the box's extents along direction, then by the player's own
    /// extents. It then adds the offset between the player's transform and its collider center.
    /// Example: box center (5, 0), box extents (0.5, 0.5), player extents (0.25, 0.25), direction
    /// (1, 0) and no offset give (4.25, 0).
    /// </summary>
    private Vector3 GetSnapPosition(Pushable pushable)
    {
        Vector2 direction = GetForward(pushable);
        var pushableCollider = pushable.Collider2D;
        var bounds = pushableCollider.bounds;
        var center = bounds.center;
        var extents = bounds.extents;
        var offset = ((Vector2)center - direction * extents);
        var ownExtents = this.Collider2D.bounds.extents;
        return offset - direction * ownExtents + ((Vector2)transform.position - (Vector2)Collider2D.bounds.center);
    }
    private void SnapToPushing()
    {
        // Only arms the slide; Update carries it out over the following frames.
        lerping = true;
        lerp = 0;

        lerpPositionFrom = transform.position;
    }

    public void ChangeState(PushState newState)
    {
        // Exit runs before the new state is stored, so ExitState sees the old state; changing to
        // the same state still runs both exit and enter.
        ExitState();
        state = newState;
        EnterState();
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        // Stay callbacks refresh the candidate on every physics step, from both solid and trigger
        // contacts.
        SetJustTouchedPushable(collision.collider);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        SetJustTouchedPushable(collision);
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        // Clears the candidate only when the collider leaving belongs to it.
        if (justTouchedPushable && justTouchedPushable == collision.collider.GetComponent<Pushable>())
            justTouchedPushable = null;
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (justTouchedPushable && justTouchedPushable == collision.GetComponent<Pushable>())
            justTouchedPushable = null;
    }

    /// <summary>
    /// A Pushable counts only if the player already stands within maxSnapDistance of its snap
    /// position. Between two valid boxes, the one whose transform is nearer stays, and on a tie the
    /// new one replaces it.
    /// </summary>
    private void SetJustTouchedPushable(Collider2D collider)
    {
        var result = collider.GetComponent<Pushable>();

        if (result)
            if (((transform.position - GetSnapPosition(result)).magnitude < maxSnapDistance))
            {
                var magnitude = (collider.transform.position - transform.position).sqrMagnitude;
                if (justTouchedPushable)
                    if ((justTouchedPushable.transform.position - transform.position).sqrMagnitude < magnitude)
                        return;
                justTouchedPushable = result;
            }
    }
}
