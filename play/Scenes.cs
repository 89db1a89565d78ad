/*
 * Turns a scene name into objects: "First" builds the GameManager tree (its UI, audio and menu
 * parts) plus a First object, and any name starting with "Level" builds one fixed level. Every
 * root comes from Make inactive, so no Awake runs while its fields are still being filled, either
 * by direct assignment or, for non-public fields, by Set through reflection. Children are made
 * active inside their inactive root and wake with it when the builder activates the roots at its
 * end. Art and MakeAnimation give sprites that carry only a name, which is what the status line
 * prints.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds each scene that the scripts load, as a Unity scene load does: inactive GameObjects whose fields are set,
/// then activated in an order in which every Awake finds what it looks up.
/// </summary>
public static class Scenes
{
    public static void Build(string name)
    {
        // Any other name builds nothing, so the new scene stays empty.
        if (name == "First")
            BuildFirst();
        else if (name.StartsWith("Level"))
            BuildLevel();
    }

    /// <summary>
    /// Sets a serialized field, private or public, as Unity's loader does.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        // GetField does not find a private field declared on a base class, and a misspelled name
        // gives null, so SetValue then throws a NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name);
        // Only roots start inactive; a child keeps activeSelf true and so wakes as soon as its
        // root is activated.
        if (parent)
            gameObject.transform.SetParent(parent.transform);
        else
            gameObject.SetActive(false);
        // Set after SetParent, so x and y are local to the parent: Make("pos", pit) sits exactly
        // on the pit.
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    private static T Make<T>(string name, GameObject parent) where T : Component, new()
    {
        // Because the new object is inactive in the hierarchy, AddComponent defers the component's
        // Awake.
        return Make(name, parent).AddComponent<T>();
    }

    private static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    private static void BuildFirst()
    {
        var root = Make("GameManager");
        root.tag = "GameManager";
        var manager = root.AddComponent<GameManager>();

        var counter = manager.clapCounter = Make<ClapCounter>("ClapCounter", root);
        counter.gameManager = manager;
        counter.root = Make("counter", counter.gameObject);
        counter.canvasGroup = counter.root.AddComponent<CanvasGroup>();
        counter.clapImageRoot = Make("icons", counter.root).transform;
        var prefabs = Make("prefabs", root);
        // The templates stay under an inactive holder, so they never wake and FindObjectsOfType
        // never returns them. A clone made by Instantiate takes the template's own activeSelf,
        // which is true.
        prefabs.SetActive(false);
        counter.clapImagePrafab = Make<UnityEngine.UI.Image>("lastClapIcon", prefabs).gameObject;
        counter.clapImagePrafab2 = Make<UnityEngine.UI.Image>("clapIcon", prefabs).gameObject;
        counter.images = new List<GameObject>();
        counter.cornerPos = new Vector2(-400, 200);
        counter.cornerScale = 0.5f;

        var effect = manager.clapEffect = Make<ClapEffect>("ClapEffect", root);
        effect.gameManager = manager;
        effect.material = new Material { name = "reveal" };
        effect.materialHands = new Material { name = "revealHands" };
        effect.fadeInCurvce = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        effect.fadeInTime = 0.1f;
        effect.showTime = 0.3f;
        effect.fadeOutTime = 0.1f;

        var hands = manager.hands = Make<Hands>("Hands", root);
        hands.gameManager = manager;
        // For each side the chain pivot, then side+"2", then side+"3" nests three transforms. The
        // field names are built from the side, so Hands must declare left, left2, left3, right,
        // right2 and right3.
        foreach (var side in new[] { "left", "right" })
        {
            var pivot = Make(side, hands.gameObject);
            var arm = Make(side + "2", pivot);
            Set(hands, side, pivot.transform);
            Set(hands, side + "2", arm.transform);
            Set(hands, side + "3", Make<SpriteRenderer>(side + "3", arm).transform);
        }

        var music = manager.musicManager = Make<MusicManager>("MusicManager", root);
        music.gameManager = manager;
        music.fadeTime = 1;
        // All three layers start playing at volume 0 on one object, so only their volumes change
        // later; Status prints them in low/mid/high order.
        foreach (var layer in new[] { "low", "mid", "high" })
        {
            var source = music.gameObject.AddComponent<AudioSource>();
            source.clip = new AudioClip { name = "music_" + layer };
            source.volume = 0;
            source.Play();
            Set(music, layer + "IntensityAudioSource", source);
        }

        var sfx = manager._sfxManager = Make<SoundEffectManager>("SoundEffectManager", root);
        var names = new[] { "clap", "death", "drag", "box_fall", "Button_Activate", "trap1", "trap2", "step1", "step2" };
        // Only "drag" is marked to loop; every clip has volume 1.
        sfx._soundEffects = names.Select(n => new SoundEffectManager.SFX { clip = new AudioClip { name = n }, volume = 1, loop = n == "drag" }).ToArray();
        sfx._oneShotSource = sfx.gameObject.AddComponent<AudioSource>();
        sfx._loopingSource = sfx.gameObject.AddComponent<AudioSource>();
        // These are three separate AudioSources on the same object, so each field must keep its
        // own reference; GetComponent would return only the first.
        sfx._spikes = sfx.gameObject.AddComponent<AudioSource>();

        manager.resetGame = Make<ResetGame>("ResetGame", root);

        var menu = Make<Menu>("Menu", root);
        menu.gameManager = manager;
        menu.resetGame = manager.resetGame;
        menu.root = Make("menuRoot", menu.gameObject);
        // The menu's root starts hidden.
        menu.root.SetActive(false);
        menu.yesOn = Make("yesOn", menu.root);
        menu.yesOff = Make("yesOff", menu.root);
        menu.noOn = Make("noOn", menu.root);
        menu.noOff = Make("noOff", menu.root);

        manager.spaceToClap = Make<SpaceToClap>("SpaceToClap", root);
        // The prompt starts inactive, so it does not wake with the root, and Status reports
        // prompt=off until it is shown.
        manager.spaceToClap.gameObject.SetActive(false);
        manager.blackOverlay = Make("blackOverlay", root);
        // Status reads the overlay's alpha from this Image through GetComponentInChildren.
        Make<UnityEngine.UI.Image>("image", manager.blackOverlay);

        var first = Make("First");
        first.AddComponent<First>();
        // Activating the root wakes GameManager first (it was added before any child), then its
        // active children in the order they were made. Activating First afterwards means First's
        // Awake runs only after all of those.
        root.SetActive(true);
        first.SetActive(true);
    }

    private static Animation MakeAnimation(string name, int frames, bool loop, params string[] sounds)
    {
        // Frames are named by index, so a four-frame "up" gives up0 to up3.
        var sprites = Enumerable.Range(0, frames).Select(i => Art(name + i)).ToArray();
        // Every animation runs at 8 frames per second.
        return new Animation { frames = sprites, sounds = sounds, fps = 8, loop = loop };
    }

    private static T Body<T>(GameObject gameObject, float width, bool trigger) where T : Component, new()
    {
        // The square collider is width by width, and the behaviour is added last, after its
        // renderer and collider exist.
        gameObject.AddComponent<SpriteRenderer>();
        var collider = gameObject.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(width, width);
        collider.isTrigger = trigger;
        return gameObject.AddComponent<T>();
    }

    private static GameObject Crate(string name, float x, float y)
    {
        var crate = Make(name, null, x, y);
        // The rigidbody is what lets the crate touch triggers, because pairs where neither side
        // has one are never tested.
        crate.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        Set(Body<Pushable>(crate, 1, false), "decceleration", 10f);
        crate.AddComponent<PushableFall>();
        crate.AddComponent<SortingLayer>();
        return crate;
    }

    public static Pit Pit(float x, float y)
    {
        var pit = Body<Pit>(Make("pit", null, x, y), 1, true);
        // A fixed sorting layer and order -100 put the pit below other sprites.
        pit.GetComponent<SpriteRenderer>().sortingLayerID = 1;
        pit.GetComponent<SpriteRenderer>().sortingOrder = -100;
        pit.pos = Make("pos", pit.gameObject).transform;
        // Each of the eight parts is an empty child assigned to the Pit field of the same name.
        foreach (var part in new[] { "leftEdge", "rightEdge", "bottomEdge", "topEdge", "bottomBlocker", "wall", "smallGradiant", "bigGradiant" })
            Set(pit, part, Make(part, pit.gameObject));
        return pit;
    }

    /// <summary>
    /// One small level, the same for each: the player on the button, a crate to its left to pull onto the button, a
    /// crate to its right to push into a pit of two pieces, the door with its lock icon beyond the pit, and spikes
    /// below.
    /// </summary>
    private static void BuildLevel()
    {
        var player = Make("Player");
        player.tag = "Player";
        // The player's rigidbody makes the button, door, pit and spike triggers fire on it.
        player.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        // At 0.8 the player is narrower than the one-unit tiles.
        var movement = Body<PlayerMovement>(player, 0.8f, false);
        Set(movement, "acceleration", 40f);
        Set(movement, "decceleration", 40f);
        Set(movement, "maxVelocity", 4f);
        Set(movement, "pushMaxVelocity", 2f);
        var pusher = player.AddComponent<PlayerPusher>();
        Set(pusher, "warmUp", 0.2f);
        Set(pusher, "maxSnapDistance", 0.5f);
        var animator = player.AddComponent<PlayerAnimator>();
        foreach (var walk in new[] { "up", "left", "right", "down" })
            Set(animator, walk, MakeAnimation(walk, 4, true, "step1", "step2"));
        // The still poses have two frames and no step sounds.
        foreach (var still in new[] { "idle", "pushUp", "pushLeft", "pushRight", "pushDown", "pullUp", "pullDown", "pullLeft", "pullRight" })
            Set(animator, still, MakeAnimation(still, 2, true));
        // Clap and dead play once and do not loop.
        Set(animator, "clap", MakeAnimation("clap", 3, false));
        Set(animator, "dead", MakeAnimation("dead", 1, false));
        player.AddComponent<SortingLayer>();

        var door = Make("Door", null, 8, 0);
        var doorBehaviour = Body<DoorBehaviour>(door, 1, true);
        doorBehaviour.lockIcon = Make<SpriteRenderer>("lockIcon", door);
        doorBehaviour.lockSprites = new[] { Art("lock0"), Art("lock1") };
        doorBehaviour.doneSprites = new[] { Art("unlock0"), Art("unlock1") };
        doorBehaviour.lockedSprite = Art("doorLocked");
        doorBehaviour.openSprite = Art("doorOpen");
        // The button shares the player's start at (0, 0), so the two overlap from the first
        // physics step.
        var button = Make("Button", null, 0, 0);
        Body<ButtonBehaviour>(button, 1, true);

        // Along y = 0 the layout is pull crate at -2, button at 0, push crate at 3, pits at 5 and
        // 6, and door at 8.
        var pushCrate = Crate("Crate", 3, 0);
        var pullCrate = Crate("PullCrate", -2, 0);
        pullCrate.GetComponent<Pushable>().tutorialText = Make("pullHint", pullCrate);
        var pits = new[] { Pit(5, 0), Pit(6, 0) };
        // The death tile is a child of the first pit, so it sits at (5, 0) with the default
        // one-unit trigger box.
        var deathTile = Make("deathTile", pits[0].gameObject);
        deathTile.tag = "playerPitDeath";
        deathTile.AddComponent<BoxCollider2D>().isTrigger = true;
        // The spikes sit three units below the button.
        var spikes = Make("Spikes", null, 0, -3);
        Body<SpikeBehaviour>(spikes, 1, true);
        var level = Make("LevelInfo");
        level.AddComponent<LevelInfo>();

        // Roots wake in this order; their children wake with them, and LevelInfo comes last so its
        // Awake runs after every other object's.
        foreach (var gameObject in new[] { player, door, button, pushCrate, pullCrate, pits[0].gameObject, pits[1].gameObject, spikes, level })
            gameObject.SetActive(true);
    }
}
