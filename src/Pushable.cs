/*
 * Moves a Rigidbody2D box only while something drives it. PlayerPusher sets Velocity each frame
 * while moving the box, which lifts the position freeze and skips deceleration for that frame. On
 * undriven frames Update slows the box toward zero and freezes its position once it stops. An
 * optional tutorial object shows while the player touches or engages this box and is removed for
 * good once the player pulls it.
 */
using UnityEngine;

public class Pushable : MonoBehaviour
{
    [SerializeField] private float decceleration;

    public GameObject tutorialText;

    private Rigidbody2D _rigidbody;
    private Rigidbody2D Rigidbody => _rigidbody ?? (_rigidbody = GetComponent<Rigidbody2D>());

    public Vector2 Velocity
    {
        get => Rigidbody.velocity;
        set
        {
            // The flag lasts only until the next Update clears it, so a driver must set Velocity
            // every frame to keep the box from slowing.
            Rigidbody.velocity = value; skipDecceleration = true;
            Rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
        }
    }

    private bool skipDecceleration;

    private Collider2D _collider2d;
    public new Collider2D Collider2D => _collider2d ?? (_collider2d = GetComponent<Collider2D>());


    public PlayerPusher pusher;


    // Update is called once per frame
    void Update()
    {
        if (!skipDecceleration)
        {
            Rigidbody.velocity = Vector2.MoveTowards(Rigidbody.velocity, Vector2.zero, Time.deltaTime * decceleration);
            if (Rigidbody.velocity.sqrMagnitude <= float.Epsilon)
            {
                // With position frozen, ordinary collisions can no longer shift the stopped box.
                Rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
            }
        }
        skipDecceleration = false;

        if (tutorialText)
        {
            var player = FindObjectOfType<GameManager>().player.GetComponent<PlayerPusher>();
            tutorialText.SetActive((player.justTouchedPushable == this || player.pushing == this));
            // The first pull hides the tutorial and drops the reference, so it never shows again.
            if (player && player.State == PlayerPusher.PushState.GrabbedMovingBack)
            {
                tutorialText.SetActive(false);
                tutorialText = null;
            }
        }

    }
}
