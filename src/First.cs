/*
 * Loads the Level1 scene as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class First : MonoBehaviour
{
    void Start()
    {
        SceneManager.LoadScene("Level1");
    }
}
