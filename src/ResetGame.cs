/*
 * Restart coroutines: RestartLevel reloads the active scene by name after two seconds, and
 * RestartGame destroys the GameManager-tagged object and loads the scene named First.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;
public class ResetGame : MonoBehaviour
{
    public IEnumerator RestartLevel()
    {
        yield return new WaitForSeconds(2);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public IEnumerator RestartGame()
    {
        Destroy(GameObject.FindGameObjectWithTag("GameManager"));
        SceneManager.LoadScene("First");
        yield break;

    }
}
