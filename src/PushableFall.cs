/*
 * Sinks a box into a pit when it is being pushed or pulled onto one. On entering a Pit trigger
 * while a pusher is linked, it ends the push and disables its own collider. It also disables the
 * pit's trigger and every collider under any pit within 2 units. It copies the pit's sprite
 * sorting and records the pit's target point. Update then plays the fall sound once and moves the
 * box toward that point at 5 units per second.
 */
using UnityEngine;

public class PushableFall : MonoBehaviour
{
    private Pushable _pushable;
    public Pushable Pushable => _pushable ?? (_pushable = GetComponent<Pushable>());

    private Collider2D _collider2d;
    public new Collider2D Collider2D => _collider2d ?? (_collider2d = GetComponent<Collider2D>());

    private SpriteRenderer _spriteRenderer;
    public new SpriteRenderer SpriteRenderer => _spriteRenderer ?? (_spriteRenderer = GetComponent<SpriteRenderer>());

    private SortingLayer _sortingLayer;
    public new SortingLayer SortingLayer => _sortingLayer ?? (_sortingLayer = GetComponent<SortingLayer>());

    private SoundEffectManager _sfxManager;

    void Start()
    {
        _sfxManager = FindObjectOfType<SoundEffectManager>();
    }

    private Vector3? pos;

    private bool hasPlayedSfx = false;

    private void Update()
    {
        if (pos != null && pos is Vector3 vector)
        {
            if (!hasPlayedSfx)
            {
                
                hasPlayedSfx = true;
                _sfxManager.PlaySFX("box_fall");

            }
                transform.position = Vector3.MoveTowards(transform.position, vector, Time.deltaTime * 5);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // A box with no linked pusher passes over pits without falling.
        if (collision.GetComponent<Pit>() && Pushable.pusher)
        {
            Pushable.pusher.ChangeState(PlayerPusher.PushState.NotPushing);
            Pushable.pusher = null;
            Collider2D.enabled = false;
            pos = collision.GetComponent<Pit>().pos.position;
            SpriteRenderer.sortingLayerID = collision.GetComponent<SpriteRenderer>().sortingLayerID;
            SpriteRenderer.sortingOrder = collision.GetComponent<SpriteRenderer>().sortingOrder;
            // SortingLayer would otherwise overwrite sortingOrder from the y position every frame,
            // undoing the copied pit ordering.
            SortingLayer.enabled = false;
            collision.enabled = false;

            foreach (var pit in FindObjectsOfType<Pit>())
            {
                // Turning off nearby pit colliders as well lets the area around the filled pit
                // stop reacting.
                if ((pit.transform.position - collision.transform.position).magnitude < 2)
                {
                    foreach (var col in pit.GetComponentsInChildren<Collider2D>())
                    {
                        col.enabled = false;
                    }
                }
            }
        }
    }
}
