/*
 * Persistent controller that survives scene loads. LevelInfo's call to Setup resets the clap
 * counter, finds the tagged player, disables its movement, blacks out the screen and starts the
 * intro fade. The intro's callback then opens clapping and input. Update turns a clap press into a
 * used clap, a sound, the clap effect and hands placed around the player. On the last clap the
 * hands grab the player, who is hidden before the level restarts. NextLevel loads the next
 * numbered level or the Win scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public enum Intensity { Low, Mid, High }

    /// <summary>
    /// Row n lists the music intensity for each number of claps used in an n-clap level, so it has
    /// n + 1 entries.
    /// </summary>
    public Intensity[][] clapIntensities = new Intensity[][] { 
        new Intensity[] { Intensity.Mid },
        new Intensity[] { Intensity.Mid, Intensity.High },
        new Intensity[] { Intensity.Low, Intensity.Mid, Intensity.High },
        new Intensity[] { Intensity.Low, Intensity.Mid, Intensity.High, Intensity.High },
        new Intensity[] { Intensity.Low, Intensity.Mid, Intensity.Mid, Intensity.High, Intensity.High },
        new Intensity[] { Intensity.Low, Intensity.Low, Intensity.Mid, Intensity.Mid, Intensity.High, Intensity.High },
        new Intensity[] { Intensity.Low, Intensity.Low, Intensity.Mid, Intensity.Mid, Intensity.Mid, Intensity.High, Intensity.High }
        };

    public Intensity intensity;
    public MusicManager musicManager;
    public ClapEffect clapEffect;
    public ClapCounter clapCounter;
    public Hands hands;
    public PlayerMovement playerMovement;
    public bool canClap;
    public GameObject blackOverlay;
    public GameObject player;
    public ResetGame resetGame;
    public SoundEffectManager _sfxManager;
    /// <summary>
    /// canUse gates all of Update. skipFrame is set by Menu.Close so that the Space press that
    /// closes the menu is not also taken as a clap, and Update clears it after one pass.
    /// </summary>
    public bool canUse;
    public bool skipFrame;

    public SpaceToClap spaceToClap;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    internal void Setup(int claps)
    {
        canClap = false;
        clapCounter.Setup(claps);
        player = GameObject.FindGameObjectWithTag("Player");
        playerMovement = player.GetComponent<PlayerMovement>();
        playerMovement.enabled = false;
        intensity = Intensity.Low;
        SetBlackOverlay(1);
        StartLevel();
        hands.PlaceAroundPlayer();
        clapEffect.SetFade(0,1,0);
    }

    public void StartLevel()
    {
        _sfxManager.DONTPLAY = false;
        // In Level1, movement stays off and the clap prompt shows; the first clap then enables
        // movement in Update.
        clapCounter.FadeAway((() => { 
            if(SceneManager.GetActiveScene().name != "Level1") 
                playerMovement.enabled = true; 
            
            if(SceneManager.GetActiveScene().name == "Level1") 
                spaceToClap.Show(); 
            
            canClap = true; 
            canUse = true;
        }));
    }

    public void SetBlackOverlay(float a)
    {
        blackOverlay.GetComponentInChildren<UnityEngine.UI.Image>().color = new Color(0, 0, 0, a);
    }

    public void Update()
    {
        if (!canUse)
            return;

        if (!skipFrame && canClap && !player.GetComponent<PlayerMovement>().Dead && InputManager.KeyDown(InputType.Clap))
        {
            spaceToClap.Hide();
            playerMovement.enabled = true;
            // canClap stays false until the clap effect's callback, so a new clap cannot start
            // while one is playing.
            canClap = false;
            if (clapCounter.countRemaining > 0)
            {
                clapCounter.RemoveClap();

                _sfxManager.PlaySFX(SoundEffectManager.clap);

                clapEffect.Show(() => { canClap = true; });

                // Using the last clap starts the grab instead of repositioning the hands. The
                // grab's callback hides the player, mutes further effects and restarts the level.
                if (clapCounter.countRemaining == 0)
                {
                    hands.Grab(() =>
                    {
                        playerMovement.enabled = false;
                        playerMovement.gameObject.SetActive(false);
                        _sfxManager.PlaySFX("death");
                        _sfxManager.DONTPLAY = true;
                        SetBlackOverlay(1);
                        StartCoroutine(resetGame?.RestartLevel());
                    });
                }
                else
                    hands.PlaceAroundPlayer();
            }
        }

        skipFrame = false;

        // F1 or P jumps straight to the next level.
        if (Input.GetKeyDown(KeyCode.F1) || Input.GetKeyDown(KeyCode.P))
        {
            NextLevel();
        }
    }

    public bool handsGrabbing;

    internal void NextLevel()
    {
        handsGrabbing = false;
        int end = 6;
        // Scene names must be "Level" followed by a number. Substring(5) drops those five letters,
        // so "Level3" gives 3 and loads "Level4", while level 6 loads "Win". Any other active
        // scene name makes int.Parse throw.
        int level = int.Parse(SceneManager.GetActiveScene().name.Substring(5));
        if (end == level)
        {
            SceneManager.LoadScene("Win");
        }
        else
        {
            level++;
            SceneManager.LoadScene("Level" + level);
        }
    }
}
