/*
 * Pressure button that unlocks the scene's door while an object with a Pushable component is on
 * it, and locks the door again when that same collider leaves.
 */
using UnityEngine;

public class ButtonBehaviour : MonoBehaviour
{
    /// <summary>
    /// Holds the collider that pressed the button, so only that collider's exit relocks the door.
    /// </summary>
    Collider2D onmerightnow = null;
    private void Awake()
    {
        FindObjectOfType<DoorBehaviour>().SetLocked(true);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<Pushable>())
        {
            onmerightnow = collision;
            FindObjectOfType<DoorBehaviour>().SetLocked(false);
            FindObjectOfType<GameManager>()._sfxManager.PlaySFX("Button_Activate");
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision == onmerightnow)
        {
            FindObjectOfType<DoorBehaviour>().SetLocked(true);
            onmerightnow = null;
        }
    }
}
