/*
 * Follows the start of play through status lines and GameManager's fields: the scene that boots
 * first, the Level1 intro with its clap counter and overlay, what each clap does to the effect
 * materials, hands and music, what happens when claps run out, and the pause menu. The frame
 * counts given to Run place each check partway through a fade or just after it ends.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs of the start: boot, the level intro, clapping, running out of claps and the menu.
/// </summary>
public class StartTests : GameTest
{
    [Fact]
    public void Boot_loads_Level1_and_keeps_one_GameManager_through_later_loads()
    {
        // The first frame is in the scene First, and the next one loads Level1.
        Assert.StartsWith("First ", Run("1"));
        var manager = Manager;
        Assert.StartsWith("Level1 ", Run("1"));
        // The same GameManager survives into Level2, and that load leaves only one of them.
        Assert.Same(manager, Manager);
        Assert.StartsWith("Level2 ", Run("250", "P", "1"));
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        Assert.Same(manager, Manager);
    }

    [Fact]
    public void Intro_shows_the_claps_then_moves_the_counter_to_the_corner_and_lifts_the_overlay()
    {
        Run("2");
        var counter = Manager.clapCounter;
        // The counter holds three icons; the second is a clapIcon clone and the third a
        // lastClapIcon clone.
        Assert.Equal(3, counter.clapImageRoot.childCount);
        Assert.Equal("clapIcon(Clone)", counter.clapImageRoot.GetChild(1).gameObject.name);
        Assert.Equal("lastClapIcon(Clone)", counter.clapImageRoot.GetChild(2).gameObject.name);

        Assert.Contains("overlay=1.00", Run("110"));
        Assert.Equal(1, counter.canvasGroup.alpha);
        Run("30");
        // Thirty frames after the overlay was still full, the counter is fading but still centred.
        Assert.InRange(counter.canvasGroup.alpha, 0.1f, 0.9f);
        Assert.Equal(Vector3.zero, counter.root.transform.localPosition);

        Assert.Contains("overlay=0.8", Run("50"));
        // After 192 frames in all, the counter sits at cornerPos and cornerScale, the overlay is
        // still past 0.8, and claps are not yet allowed.
        Assert.Equal((Vector3)counter.cornerPos, counter.root.transform.localPosition);
        Assert.Equal(Vector3.one * counter.cornerScale, counter.root.transform.localScale);
        Assert.False(Manager.canClap);

        // At frame 252, where StartLevel1 stops before its clap, the overlay is gone and the
        // prompt shows, and claps are allowed while movement stays off.
        Assert.Contains("overlay=0.00 prompt=on", Run("60"));
        Assert.True(Manager.canClap);
        Assert.False(Manager.playerMovement.enabled);

        // After the first clap, P leads to Level2, which shows three claps and Low intensity again
        // while movement stays on.
        Assert.Contains("Level2 claps=3 intensity=Low overlay=0.00 prompt=off", Run("Space", "P", "250"));
        Assert.True(Manager.playerMovement.enabled);
    }

    [Fact]
    public void Clap_reveals_the_level_places_the_hands_and_raises_the_intensity()
    {
        StartLevel1(clap: false);
        var effect = Manager.clapEffect;
        var frames = new[] { new Sprite { name = "clap0" }, new Sprite { name = "clap1" } };
        // The clap animation is swapped for two named frames and a trap1 sound so that frame and
        // sound changes can be read from the status line.
        Scenes.Set(Player.GetComponent<PlayerAnimator>(), "clap", new Animation { frames = frames, sounds = new[] { "trap1" }, fps = 8 });

        var line = Run("Space");
        // On its own frame, the clap spends one clap, raises intensity to Mid, plays clap and
        // trap1, and shows the first frame.
        Assert.Contains("claps=2 intensity=Mid overlay=0.00 prompt=off player=(0.00, 0.00) sprite=clap0", line);
        Assert.Contains("sounds=[clap,trap1]", line);
        Assert.True(Manager.playerMovement.enabled);
        Assert.Equal(2, Manager.clapCounter.clapImageRoot.childCount);
        Assert.InRange(effect.material.GetFloat("_AnimTime"), 0.1f, 0.9f);

        Run("10");
        // Ten frames later the reveal and the hands are fully shown and claps are blocked.
        Assert.Equal(1, effect.material.GetFloat("_AnimTime"));
        Assert.Equal(1, effect.materialHands.GetColor("_Color").a);
        Assert.False(Manager.canClap);
        line = Run("14");
        // Fourteen frames on, the second frame shows with no new sounds while _AnimFade is
        // partway.
        Assert.Contains("sprite=clap1", line);
        Assert.Contains("sounds=[]", line);
        Assert.InRange(effect.material.GetFloat("_AnimFade"), 0.1f, 0.9f);
        Run("10");
        // Ten frames more clear the effect and allow claps again, and the mid layer is louder than
        // the high one.
        Assert.Equal(0, effect.material.GetFloat("_AnimTime"));
        Assert.Equal(0, effect.materialHands.GetColor("_Color").a);
        Assert.True(Manager.canClap);
        Assert.True(Manager.musicManager.midIntensityAudioSource.volume > Manager.musicManager.highIntensityAudioSource.volume);

        Run("DownArrow 10", "Space");
        // A clap after moving down sends the player's position to _PlayerPos and the left hand,
        // and raises intensity to High.
        Assert.Equal(Player.transform.position.y, effect.material.GetVector("_PlayerPos").y);
        Assert.Equal(Player.transform.position, Manager.hands.left.position);
        Assert.Equal(GameManager.Intensity.High, Manager.intensity);
    }

    [Fact]
    public void Out_of_claps_the_hands_grab_the_player_and_the_level_starts_again()
    {
        StartLevel1(clap: false);
        var player = Player;
        // Three claps sixty frames apart spend them all; twenty frames after the last, the effect
        // is full and the left2 hand is partway in.
        Run("Space", "60", "Space", "60", "Space", "20");
        var effect = Manager.clapEffect;
        Assert.Equal(1, effect.material.GetFloat("_AnimTime"));
        Assert.Equal(1, effect.material.GetFloat("_AnimFade"));
        Assert.InRange(Manager.hands.left2.localPosition.magnitude, 0.5f, 0.9f);

        var line = Run("20");
        // Twenty frames later no claps are left, the overlay is full, the player is hidden and
        // death plays.
        Assert.Contains("claps=0 intensity=High overlay=1.00 prompt=off player=hidden", line);
        Assert.Contains("sounds=[death]", line);
        Manager._sfxManager.PlaySFX("clap");
        // Sounds are silent after the death, so a clap played now is missing from the next line.
        Assert.Contains("sounds=[]", Run("1"));

        // 120 frames later Level1 restarts with a new, active player.
        Assert.Contains("Level1 claps=3", Run("120"));
        Assert.NotSame(player, Player);
        Assert.True(Player.activeSelf);
    }

    [Fact]
    public void Menu_stops_time_changes_the_choice_and_restarts_the_game_on_yes()
    {
        StartLevel1();
        // Escape opens the menu on yes, stops time and blocks game input.
        Assert.Contains("menu=yes", Run("Escape"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(InputManager.canUse);
        // Held keys do not move the player while the menu is open.
        Assert.Contains("player=(0.00, 0.00)", Run("DownArrow 30"));
        // Each of D, LeftArrow and A changes the choice shown.
        Assert.Contains("menu=no", Run("D"));
        Assert.Contains("menu=yes", Run("LeftArrow"));
        Assert.Contains("menu=no", Run("A"));

        // Space on no closes the menu and restores the time scale, and that Space is not spent as
        // a clap.
        var line = Run("Space");
        Assert.DoesNotContain("menu=", line);
        Assert.Contains("claps=2", line);
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("menu=", Run("Escape", "1", "Escape"));

        var manager = Manager;
        // Return on yes restarts from First with a new GameManager, and Level1 follows one frame
        // later.
        Run("1", "Escape", "Return");
        Assert.StartsWith("First ", Run("1"));
        Assert.NotSame(manager, Manager);
        Assert.StartsWith("Level1 claps=3", Run("1"));
    }
}
