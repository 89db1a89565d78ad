using UnityEngine;

/// <summary>
/// A spike hazard: PlayerMovement kills the player when it enters the spike's trigger.
/// </summary>
public class SpikeBehaviour : MonoBehaviour
{
}
