/*
 * Drives level play through GameTest's Run, which passes each line to Game.Run and hands back the
 * last status line. The tests read that line for tokens such as push=, sprite=, door=, looping=
 * and sound names, and read scene objects directly for positions, velocities and flags. Every test
 * begins with StartLevel1, so play starts in Level1 after the intro and one clap.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs of level play, in the level that play builds: walk, push, grab and pull, pits, button and door, the
/// next level and hazards.
/// </summary>
public class LevelTests : GameTest
{
    /// <summary>
    /// Single throws when no Pushable, or more than one, has this name, so a renamed or duplicated
    /// crate fails the test here rather than later.
    /// </summary>
    private Pushable Crate(string name) => Object.FindObjectsOfType<Pushable>().Single(p => p.gameObject.name == name);

    /// <summary>
    /// Walks to the crate left of the button, grabs it and pulls it onto the button.
    /// </summary>
    private string PullOntoButton()
    {
        Run("LeftArrow 20", "30", "E");
        // E stays held alongside RightArrow because the grab test shows that a line without E ends
        // the grab, so every pulling line must keep it.
        return Run("E+RightArrow 60");
    }

    [Fact]
    public void Walk_accelerates_to_top_speed_slows_when_let_go_and_animates_by_velocity()
    {
        StartLevel1();
        var body = Player.GetComponent<Rigidbody2D>();
        Run("UpArrow 3");
        // Three frames of UpArrow give 2 along y, to three places, so speed builds over frames
        // before reaching the top speed of 4 checked below.
        Assert.Equal(2, body.velocity.y, 3);
        var line = Run("UpArrow 20");
        Assert.Equal(new Vector2(0, 4), body.velocity);
        Assert.Contains("sprite=up", line);
        Assert.Contains("step2,step1", line);
        // The sorting order is the player's y times -1000, rounded, so the lower the player
        // stands, the higher its order.
        Assert.Equal(Mathf.RoundToInt(-Player.transform.position.y * 1000), Player.GetComponent<SpriteRenderer>().sortingOrder);

        Run("UpArrow+LeftArrow 20");
        // Two keys at once keep the speed at 4 instead of adding the axes, and x turns negative
        // for LeftArrow.
        Assert.Equal(4, body.velocity.magnitude, 3);
        Assert.True(body.velocity.x < 0);
        Run("UpArrow+DownArrow 3");
        // Opposite keys cancel, so the player slows: after three frames the speed is between 0.1
        // and 3.9, not yet zero.
        Assert.InRange(body.velocity.magnitude, 0.1f, 3.9f);
        // Ten frames with no keys bring the body fully to rest and the sprite back to idle.
        Assert.Contains("sprite=idle", Run("10"));
        Assert.Equal(Vector2.zero, body.velocity);
    }

    [Fact]
    public void Push_moves_the_crate_with_the_player_after_the_warm_up_then_it_slows_and_freezes()
    {
        StartLevel1();
        var crate = Crate("Crate");
        // Thirty frames walk the player up to the crate, which does not yet count as pushing.
        Assert.Contains("push=NotPushing", Run("RightArrow 30"));
        Assert.Contains("push=WarmUpFront", Run("RightArrow 10"));
        // During the warm-up the crate has not left x 3.
        Assert.Equal(3, crate.transform.position.x);

        var line = Run("RightArrow 21");
        Assert.Contains("push=MovingFront", line);
        Assert.Contains("looping=drag", line);
        Assert.InRange(crate.transform.position.x, 3.1f, 3.9f);
        // While moving, the player stays 0.9 left of the crate, and MoveConstraint reads
        // Vector2.right.
        Assert.Equal(crate.transform.position.x - 0.9f, Player.transform.position.x, 3);
        Assert.Equal(Vector2.right, Player.GetComponent<PlayerMovement>().MoveConstraint);

        // One frame without keys ends the push and the drag loop at once.
        line = Run("1");
        Assert.Contains("push=NotPushing", line);
        Assert.DoesNotContain("looping=", line);
        float x = crate.transform.position.x;
        Run("20");
        // The crate slides on after release, then stops with zero velocity and its x frozen on the
        // Rigidbody2D.
        Assert.True(crate.transform.position.x > x);
        Assert.Equal(Vector2.zero, crate.Velocity);
        Assert.True(crate.GetComponent<Rigidbody2D>().constraints.HasFlag(RigidbodyConstraints2D.FreezePositionX));
    }

    [Fact]
    public void Grab_holds_the_player_pulls_or_pushes_the_crate_and_lets_it_go_with_E()
    {
        StartLevel1();
        var crate = Crate("PullCrate");
        var hint = crate.tutorialText;
        Run("1");
        Assert.False(hint.activeSelf);
        // The hint is hidden at the start and shows once the player has walked up to PullCrate.
        Run("LeftArrow 20", "30");
        Assert.True(hint.activeSelf);

        Assert.Contains("push=GrabbedZero", Run("E", "E+UpArrow 10"));
        // Grabbing snaps the player to (-1.1, 0, 0), and UpArrow while grabbed leaves y at 0.
        Assert.Equal(new Vector3(-1.1f, 0, 0), Player.transform.position);

        var line = Run("E+RightArrow 30");
        Assert.Contains("push=GrabbedMovingBack", line);
        Assert.Contains("sprite=pullLeft", line);
        Assert.Contains("looping=drag", line);
        // Pulling right drags the crate past -2, plays the drag loop, clears tutorialText and
        // hides the hint.
        Assert.True(crate.transform.position.x > -2);
        Assert.Null(crate.tutorialText);
        Assert.False(hint.activeSelf);

        Assert.Contains("push=GrabbedMovingFront", Run("E+LeftArrow 30"));
        // Pushing the grabbed crate left keeps it 0.9 to the player's left, the same gap as a free
        // push.
        Assert.Equal(-0.9f, (crate.transform.position - Player.transform.position).x, 3);
        // A line without E lets go and clears the crate's pusher.
        Assert.Contains("push=NotPushing", Run("LeftArrow"));
        Assert.Null(crate.pusher);
    }

    [Fact]
    public void Pits_join_their_edges_and_a_crate_pushed_in_fills_them()
    {
        StartLevel1();
        var pits = Object.FindObjectsOfType<Pit>();
        // Two neighbouring pits hide their shared edges and the first pit's sprite, while the
        // outer edges, the wall and the bottom blocker stay on.
        Assert.False(pits[0].rightEdge.activeSelf || pits[1].leftEdge.activeSelf || pits[0].GetComponent<SpriteRenderer>().enabled);
        Assert.True(pits[0].leftEdge.activeSelf && pits[1].rightEdge.activeSelf && pits[0].wall.activeSelf && pits[0].bottomBlocker.activeSelf);
        var above = Scenes.Pit(5, 1);
        above.gameObject.SetActive(true);
        Run("1");
        // The pit from Scenes.Pit(5, 1), switched on after the level began, is joined within one
        // frame: its bottom edge and blocker go off.
        Assert.False(above.bottomEdge.activeSelf || above.bottomBlocker.activeSelf);
        Assert.True(above.topEdge.activeSelf && above.wall.activeSelf);

        var crate = Crate("Crate");
        // Eighty frames of RightArrow push Crate into the pit: box_fall plays and the push ends
        // with no pusher.
        var line = Run("RightArrow 80");
        Assert.Contains("box_fall", line);
        Assert.Contains("push=NotPushing", line);
        Assert.Null(crate.pusher);
        Run("RightArrow 30");
        // Once settled, the crate sits at the pit's pos point, draws on layer 1 at order -100 with
        // its SortingLayer off, every collider in all three pits is off, and the player who walked
        // on is alive.
        Assert.Equal(pits[0].pos.position, crate.transform.position);
        var sprite = crate.GetComponent<SpriteRenderer>();
        Assert.Equal((1, -100), (sprite.sortingLayerID, sprite.sortingOrder));
        Assert.False(crate.GetComponent<SortingLayer>().enabled);
        Assert.All(pits.Concat(new[] { above }).SelectMany(p => p.gameObject.GetComponentsInChildren<Collider2D>()), c => Assert.False(c.enabled));
        Assert.False(Player.GetComponent<PlayerMovement>().Dead);
    }

    [Fact]
    public void Button_unlocks_the_door_while_the_last_crate_on_it_stays()
    {
        StartLevel1();
        var door = Object.FindObjectOfType<DoorBehaviour>();
        // Before any crate reaches the button, the status shows the door locked.
        Assert.Contains("door=locked lock=lock", Run("10"));
        var line = PullOntoButton();
        Assert.Contains("door=open", line);
        Assert.Contains("Button_Activate", line);
        Assert.Equal("doorOpen", door.GetComponent<SpriteRenderer>().sprite.name);
        // Pulling the crate back off the button locks the door again and restores the locked
        // sprite.
        Assert.Contains("door=locked lock=lock", Run("E+LeftArrow 40"));
        Assert.Equal("doorLocked", door.GetComponent<SpriteRenderer>().sprite.name);

        Assert.Contains("door=open", Run("E+RightArrow 40", "20"));
        Crate("Crate").transform.position = new Vector3(0, -1, 0);
        Run("1");
        // With Crate placed at (0, -1, 0), moving PullCrate away leaves the door open; it locks
        // only once Crate leaves as well.
        Crate("PullCrate").transform.position = new Vector3(-4, 0, 0);
        Assert.Contains("door=open", Run("1"));
        Crate("Crate").transform.position = new Vector3(-4, -4, 0);
        Assert.Contains("door=locked", Run("1"));
    }

    [Fact]
    public void The_open_door_leads_to_the_next_level_and_Level6_to_Win()
    {
        StartLevel1();
        PullOntoButton();
        // Ten idle frames, then walking right through the open door, load Level2.
        var line = Run("10", "RightArrow 150");
        Assert.StartsWith("Level2 ", line);
        Assert.Contains("Button_Activate", line);

        for (int level = 2; level < 6; level++)
            Assert.StartsWith("Level" + (level + 1) + " ", Run("250", level % 2 == 0 ? "F1" : "P", "1"));
        Assert.Equal("Win", Run("250", "P", "1").Split(' ')[0]);
    }

    [Fact]
    public void Spikes_and_the_open_pit_kill_the_player_and_the_level_starts_again()
    {
        StartLevel1();
        var movement = Player.GetComponent<PlayerMovement>();
        // Walking down into the spikes kills the player and shows dead0.
        Assert.Contains("sprite=dead0", Run("DownArrow 40"));
        Assert.True(movement.Dead);
        // A clap while dead is not spent: the count stays at 2.
        Assert.Contains("claps=2", Run("Space"));
        float y = Player.transform.position.y;
        Run("60");
        // Sixty frames into the death the player has sunk below where it died but not past -3, and
        // it is shrinking and turning.
        Assert.InRange(Player.transform.position.y, -3, y);
        Assert.InRange(Player.transform.localScale.x, 0.01f, 0.9f);
        Assert.NotEqual(0, Player.transform.eulerAngles.z);
        // Sixty frames later Level1 restarts with three claps and a new PlayerMovement.
        Assert.StartsWith("Level1 claps=3", Run("60"));
        Assert.NotSame(movement, Player.GetComponent<PlayerMovement>());

        // After this restart, the next lines lead the player to its death in the open pit.
        Run("250", "Space", "60", "DownArrow 15", "30", "RightArrow 70", "30");
        Assert.Contains("sprite=dead0", Run("UpArrow 20"));
    }
}
