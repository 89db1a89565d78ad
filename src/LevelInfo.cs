/*
 * Hands this level's clap count to the tagged GameManager on load.
 */
using UnityEngine;

public class LevelInfo : MonoBehaviour
{
    public int claps = 3;

    private void Awake()
    {
        GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().Setup(claps);
    }

}
