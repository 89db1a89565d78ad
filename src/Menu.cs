/*
 * Escape toggles a pause dialog that freezes time and blocks game and key input. Left and right
 * switch between Yes and No, and Space or Return confirms, with Yes restarting the game. Closing
 * restores time and input and sets skipFrame so that the confirming key is not read as a clap.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    public ResetGame resetGame;

    public GameManager gameManager;
    
    public GameObject root;
    public bool isOpen;

    public bool yes;
    public GameObject yesOn;
    public GameObject yesOff;

    public GameObject noOn;
    public GameObject noOff;

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(isOpen)
            {
                Close();
            }
            else
            {
                // Toggle flips the flag, so clearing it first opens the dialog with Yes selected
                // and the highlight objects in matching states.
                yes = false;
                Toggle();
                Open();
            }
        }

        if (isOpen)
        {
            // Keys are read from Input directly because Open disables InputManager, whose queries
            // would return false.
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
            {
                if (yes)
                {
                    Close();
                    StartCoroutine(resetGame.RestartGame());
                }
                else
                {
                    Close();
                }
            }

            if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow))
            {
                Toggle();
            }
        }

    }

    public void Open()
    {
        isOpen = true;
        root.SetActive(true);
        gameManager.canUse = false;
        InputManager.canUse = false;
        // With timeScale at 0, Update still runs, so this menu keeps handling keys while gameplay
        // is frozen.
        Time.timeScale = 0;
    }

    public void Close()
    {
        isOpen = false;
        root.SetActive(false);
        gameManager.canUse = true;
        gameManager.skipFrame = true;
        InputManager.canUse = true;
        Time.timeScale = 1;
    }

    public void Toggle()
    {
        yes = !yes;

        yesOn.SetActive(yes);
        yesOff.SetActive(!yes);

        noOn.SetActive(!yes);
        noOff.SetActive(yes);
    }
}
