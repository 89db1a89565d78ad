using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// The start: boots the game from its boot scene "First" as Unity would, runs frames from the keys typed on
/// standard input and prints a line of what the game shows after each line.
/// </summary>
public static class Game
{
    public static void Main()
    {
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
                continue;
            try
            {
                Console.WriteLine(Run(line));
            }
            catch (ArgumentException e)
            {
                Console.WriteLine(e.Message);
            }
        }
        Host.Quit();
    }

    public static void Boot()
    {
        Host.Reset();
        Host.BuildScene = Scenes.Build;
        SceneManager.LoadScene("First");
    }

    /// <summary>
    /// Holds the keys, joined by '+', for the given number of frames of 1/60 s (one when it is left out); a number
    /// alone waits that many frames.
    /// </summary>
    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        bool waits = int.TryParse(words[0], out int frames);
        var keys = waits ? new KeyCode[0] : words[0].Split('+').Select(k => Enum.Parse<KeyCode>(k, true)).ToArray();
        if (!waits)
            frames = words.Length > 1 ? int.Parse(words[1]) : 1;
        for (int i = 0; i < frames; i++)
            Host.Frame(keys);
        return Status();
    }

    /// <summary>
    /// The scene, the claps left, the intensity, the overlay's alpha, the prompt, the menu when it is open, the
    /// player, the push state, the door and its lock icon, the crates, the sounds played since the last line and the
    /// music volumes.
    /// </summary>
    public static string Status()
    {
        string status = SceneManager.GetActiveScene().name;
        var manager = Object.FindObjectOfType<GameManager>();
        if (!manager)
            return status;
        var overlay = manager.blackOverlay.GetComponentInChildren<UnityEngine.UI.Image>().color.a;
        status += $" claps={manager.clapCounter.countRemaining} intensity={manager.intensity} overlay={overlay:0.00}";
        status += $" prompt={(manager.spaceToClap.gameObject.activeSelf ? "on" : "off")}";
        var menu = manager.gameObject.GetComponentInChildren<Menu>();
        if (menu.isOpen)
            status += $" menu={(menu.yes ? "yes" : "no")}";
        var player = manager.player;
        if (player)
        {
            var position = player.activeSelf ? ((Vector2)player.transform.position).ToString() : "hidden";
            status += $" player={position} sprite={player.GetComponent<SpriteRenderer>().sprite?.name} push={player.GetComponent<PlayerPusher>().State}";
        }
        var door = Object.FindObjectOfType<DoorBehaviour>();
        if (door)
        {
            status += $" door={(door.GetComponent<Collider2D>().enabled ? "open" : "locked")}";
            if (door.lockIcon && door.lockIcon.enabled)
                status += " lock=" + door.lockIcon.sprite?.name;
        }
        var crates = Object.FindObjectsOfType<Pushable>().Select(p => ((Vector2)p.transform.position).ToString());
        if (crates.Any())
            status += " crates=" + string.Join("", crates).Replace(" ", "");
        var sfx = manager._sfxManager;
        var sounds = sfx._oneShotSource.played.Concat(sfx._loopingSource.played).Select(c => c.name).ToArray();
        sfx._oneShotSource.played.Clear();
        sfx._loopingSource.played.Clear();
        var music = manager.musicManager;
        status += $" sounds=[{string.Join(",", sounds)}]" + (sfx._loopingSource.isPlaying ? " looping=" + sfx._loopingSource.clip.name : "");
        return status + $" music={music.lowIntensityAudioSource.volume:0.00}/{music.midIntensityAudioSource.volume:0.00}/{music.highIntensityAudioSource.volume:0.00}";
    }
}
