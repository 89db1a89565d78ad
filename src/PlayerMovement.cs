/*
 * Drives the player's Rigidbody2D from held direction keys and reacts to deadly and exit triggers.
 * Each Update eases velocity toward the held direction under a speed cap, which is lower while
 * Pushing is set. It then scales velocity per axis by MoveConstraint, which PlayerPusher and Die
 * set to lock axes. Spike and pit triggers freeze the player and start PlayerAnimator's death
 * sequence; door triggers advance the level.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public Vector2 MoveConstraint { get; set; } = Vector2.one;
    [SerializeField] private float acceleration;
    [SerializeField] private float decceleration;
    [SerializeField] private float maxVelocity;
    [SerializeField] private float pushMaxVelocity;
    public bool Pushing { get; set; }

    private Rigidbody2D _rigidbody;
    public Rigidbody2D Rigidbody => _rigidbody ?? (_rigidbody = GetComponent<Rigidbody2D>());
    public bool Dead { get; set; }

    private PlayerAnimator _playerAnimator;
    public PlayerAnimator PlayerAnimator => _playerAnimator ?? (_playerAnimator = GetComponent<PlayerAnimator>());

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Opposite keys cancel to zero, and a diagonal is normalized: right plus up gives about (0.71,
    /// 0.71).
    /// </summary>
    public Vector2 GetHeldDirection()
    {
        Vector2 result = Vector3.zero;

        if (InputManager.Key(InputType.Right))
        {
            result += Vector2.right;
        }
        if (InputManager.Key(InputType.Up))
        {
            result += Vector2.up;
        }
        if (InputManager.Key(InputType.Down))
        {
            result += Vector2.down;
        }
        if (InputManager.Key(InputType.Left))
        {
            result += Vector2.left;
        }

        return result.normalized;
    }

    void Update()
    {
        float maxVel = Pushing ? pushMaxVelocity : maxVelocity;

        Vector2 target = GetHeldDirection();

        // Acceleration applies while any direction is held; otherwise decceleration slows the body
        // toward zero.
        float accel = target.sqrMagnitude > 0 ? acceleration : decceleration;

        Rigidbody.velocity = Vector2.MoveTowards(Rigidbody.velocity, target.normalized * maxVel, accel * Time.deltaTime);
        Rigidbody.velocity = Vector2.ClampMagnitude(Rigidbody.velocity, maxVel);
        // Applied after clamping and on every frame: a (1, 0) constraint removes vertical speed,
        // and Vector2.zero stops the body entirely.
        Rigidbody.velocity *= MoveConstraint;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Spike and pit hits return at once, so the door check is never reached for them.
        if (collision.gameObject.GetComponent<SpikeBehaviour>())
        {
            Die(collision.transform.position);
            return;
        }

        if (collision.gameObject.tag == "playerPitDeath")
        {
            Die(collision.transform.position);
            return;
        }

        if (collision.gameObject.GetComponent<DoorBehaviour>())
        {
            FindObjectOfType<GameManager>()._sfxManager.PlaySFX("Button_Activate");
            GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().NextLevel();
        }
    }

    private void Die(Vector3 pos)
    {
        // Dead makes PlayerPusher keep MoveConstraint at zero through any later push state change.
        Dead = true;
        MoveConstraint = Vector2.zero;

        this.PlayerAnimator.Dead(pos);
    }

}
