using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in keeps its world in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game through play's scenes, each test in a fresh world.
/// </summary>
public abstract class GameTest
{
    protected GameManager Manager => Object.FindObjectOfType<GameManager>();
    protected GameObject Player => GameObject.FindGameObjectWithTag("Player");

    protected GameTest()
    {
        Game.Boot();
    }

    protected static string Run(params string[] lines) => lines.Select(Game.Run).Last();

    /// <summary>
    /// From boot to the end of Level1's intro, then a first clap, which turns movement on.
    /// </summary>
    protected void StartLevel1(bool clap = true)
    {
        Run("2", "250");
        if (clap)
            Run("Space", "60");
    }

    protected string[] Sounds()
    {
        var sfx = Manager._sfxManager;
        var played = sfx._oneShotSource.played.Concat(sfx._loopingSource.played).Select(c => c.name).ToArray();
        return played;
    }
}
