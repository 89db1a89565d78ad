using UnityEngine;
using Xunit;

// The stand-in keeps its world in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game through play's scenes, each test in a fresh world and with the game's own static as a new
/// program has it.
/// </summary>
public abstract class GameTest
{
    protected GameManager Manager => Object.FindObjectOfType<GameManager>();
    protected GameObject Player => GameObject.FindGameObjectWithTag("Player");

    protected GameTest()
    {
        Game.Boot();
        InputManager.canUse = true;
    }

    protected static string Run(params string[] lines)
    {
        string status = null;
        foreach (var line in lines)
            status = Game.Run(line);
        return status;
    }

    /// <summary>
    /// From boot to the end of Level1's intro, then a first clap, which turns movement on.
    /// </summary>
    protected void StartLevel1(bool clap = true)
    {
        Run("2", "250");
        if (clap)
            Run("Space", "60");
    }
}
