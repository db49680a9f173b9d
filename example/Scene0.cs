// Scene 0 as the engine's editor would hold it: the objects, components and references that the
// scripts look up or are handed. Art and sound are blank placeholders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scene0
{
    // The top of the floors; the water lies below -7.
    const float Ground = -3.7f;

    /// <summary>
    /// Engine.LoadScene calls this with its building flag set, under which Engine.Activate does
    /// nothing; once this returns, the engine activates every active root, so each script wakes
    /// with the references assigned below already in place.
    /// </summary>
    public static void Build()
    {
        var audio = Add<AudioManager>(Obj("Audio"));
        string[] sounds = { "Whistle", "Time", "confirm", "Jump", "Trampoline", "Slide", "Trick", "Fall", "Failed Trick", "Footstep", "Coin Ring", "Mega Star",
            "Chip Spice", "Chip Spice Use", "Collect All", "Combo2", "Backspin", "Splash", "punch_grit_wet_impact_01", "punch_grit_wet_impact_02" };
        // The three music tracks come first at 120 s each, followed by the effects at half a
        // second each, in the order of the array above.
        audio.audioClips = new[] { "Main Menu Track", "Game Track", "Game Track Tutorial" }.Select(n => Sound(n, 120))
            .Concat(sounds.Select(n => Sound(n, 0.5f))).ToArray();

        var profiles = Add<CharacterProfiles>(Obj("Character Profiles"));
        // Colours run from blue to red across the 20 characters: index 0 gets (0, 0.5, 1) and
        // index 19 gets (0.95, 0.5, 0.05).
        for (int i = 0; i < 20; i++)
        {
            profiles.characterColours[i] = new Color(i / 20f, 0.5f, 1 - i / 20f);
            profiles.charactersInGame[i] = new Sprite { name = "Character " + i };
            profiles.charactersMenu[i] = new Sprite { name = "Character Menu " + i };
        }

        // Camera rig, backdrop and parallax
        GameObject rig = Obj("Camera Rig", null, 0, 0);
        // Set after Obj has placed the rig at (0, 0), to put it 10 units back along z; the camera
        // and HUD are its children and move with it.
        rig.transform.position = new Vector3(0, 0, -10);
        // Tagged so that a lookup of the main camera by tag finds this one.
        Add<Camera>(Obj("Main Camera", rig.transform)).tag = "MainCamera";
        Animate(rig, Clip("Main_Camera_Idle", 1, true));
        Add<CameraScaler>(Obj("HUD", rig.transform, 3, 1.5f));
        GameObject background = Obj("Background", rig.transform);
        Add<Image>(background);
        var selector = Add<RandomBackgroundSelector>(background);
        selector.allSprites = new[] { new Sprite { name = "Zone 0" }, new Sprite { name = "Zone 1" }, new Sprite { name = "Zone 2" } };
        selector.floorColours = new[] { new Color(0.4f, 0.8f, 0.3f), new Color(0.9f, 0.8f, 0.5f), new Color(0.6f, 0.6f, 0.7f) };
        selector.sun = Obj("Sun", background.transform);
        selector.moon = Obj("Moon", background.transform);
        // The night object starts inactive, unlike the sun and moon beside it.
        selector.night = Obj("Night", background.transform, active: false);
        selector.sky = Add<Image>(Obj("Sky", background.transform));
        var layers = new Transform[2];
        // Layer 0 moves by 0.25 with its hill at x 0, layer 1 by 0.5 with its hill at x 10; both
        // loop at -30 over a length of 60, and the array is handed to CameraTrack below.
        for (int i = 0; i < layers.Length; i++)
        {
            var layer = Add<ParallaxLayer>(Obj("Parallax " + i));
            layer.multiplier = 0.25f * (i + 1);
            layer.loopAtX = -30;
            layer.lengthX = 60;
            Add<MovingObject>(Obj("Hill", layer.transform, 10 * i));
            layers[i] = layer.transform;
        }
        Add<Plane>(Obj("Plane"));

        // UI
        Obj("World Canvas");
        // Starts inactive; the buttons, labels, tutorial panels and power-up button built under it
        // stay hidden until it is switched on.
        GameObject gameplay = Obj("Gameplay Canvas", active: false);
        foreach (string button in new[] { "Jump Button", "Slide Button", "Trick Button" })
            Animate(Obj(button, gameplay.transform));
        var canvas = Add<CanvasController>(Obj("Canvas"));
        GameObject mainMenu = Obj("Main Menu", canvas.transform);
        Add<MainMenu>(mainMenu);
        // The exit clip calls MainMenuExited at 0.5 s, the clip's last moment.
        Animate(mainMenu, Clip("Main_Menu_Idle", 1, true), Clip("Main_Menu_Exit", 0.5f, false, (0.5f, "MainMenuExited", null)));
        canvas.currentPanel = mainMenu;
        BuildCharacterSelect(canvas.transform);
        GameObject summary = Obj("Game Summary", active: false);
        var summaryTexts = Add<GameSummary>(summary);
        // The two impact sounds are named in the events' string values, so they must match entries
        // of the sound list above.
        Animate(summary, Clip("Game_Summary_Show", 1, false, (0.4f, "ANI_EVENT_PlaySound", "punch_grit_wet_impact_01"), (0.7f, "ANI_EVENT_PlaySound", "punch_grit_wet_impact_02")));
        summaryTexts.score = Label("Summary Score", summary.transform);
        summaryTexts.best = Label("Summary Best", summary.transform);
        summaryTexts.final = Label("Summary Final", summary.transform);
        summaryTexts.distance = Label("Summary Distance", summary.transform);
        summaryTexts.distanceScore = Label("Summary Distance Score", summary.transform);

        // The player
        GameObject playerObject = Obj("Player", null, -5.42f, Ground + 0.8f);
        var player = Add<Player>(playerObject);
        // Running gives two footsteps per 0.6 s loop, at 0.15 and 0.45; each of the four trick
        // clips reports TrickComplete at its end, 0.5 s.
        Animate(playerObject, Clip("Player_Idle", 1, true), Clip("Player_Run", 0.6f, true, (0.15f, "ANI_EVENT_Footstep", null), (0.45f, "ANI_EVENT_Footstep", null)),
            Clip("Player_Jump_T1", 0.5f, false, (0.5f, "ANI_EVENT_TrickComplete", null)), Clip("Player_Jump_T2", 0.5f, false, (0.5f, "ANI_EVENT_TrickComplete", null)),
            Clip("Player_Jump_T3", 0.5f, false, (0.5f, "ANI_EVENT_TrickComplete", null)), Clip("Player_Jump_T4", 0.5f, false, (0.5f, "ANI_EVENT_TrickComplete", null)));
        var body = Add<Rigidbody2D>(playerObject);
        body.gravityScale = 3;
        body.freezeRotation = true;
        Add<BoxCollider2D>(playerObject).size = new Vector2(0.8f, 1.6f);
        // The renderer sits two levels down, under Player Sprite.
        Add<SpriteRenderer>(Obj("Sprite", Obj("Player Sprite", playerObject.transform).transform));
        player.runningTrail = Particles("Running Trail", playerObject.transform);
        player.jumpParticles = Particles("Jump Particles", playerObject.transform);
        player.fallParticles = Particles("Fall Particles", playerObject.transform);
        player.chipSpiceParticles = Particles("Chip Spice Particles", playerObject.transform);
        player.spiceFogParticles = Particles("Spice Fog", playerObject.transform);
        // Unlike the other effects, the water particles are a root object, not a child of the
        // player, and start inactive.
        player.waterParticles = Obj("Water Particles", active: false);
        // The cloud hangs one unit below the player and starts hidden.
        player.cloud = Obj("Cloud", playerObject.transform, 0, -1, false);
        player.powerUpButton = Obj("Power Up Button", gameplay.transform);

        var track = Add<CameraTrack>(rig);
        track.targetObjects = new List<Transform> { playerObject.transform };
        track.targetOffset = new Vector3(4, 0, 0);
        track.minY = -6;
        track.parallaxLayers = layers;

        var level = Add<LevelManager>(Obj("Level Manager"));
        level.scoreText = Label("Score", gameplay.transform, "0");
        level.timeText = Label("Time", gameplay.transform, "01:30:00");
        level.distanceText = Label("Distance", gameplay.transform, "0 m");
        // Stands at (-2, -2.7), one unit above the floor top, and carries the best-score label.
        level.signPost = Obj("Sign Post", null, -2, Ground + 1);
        level.bestScoreText = Label("Best Score", level.signPost.transform);
        level.scoreDisplay = BuildScoreDisplay();
        level.gameplayCanvas = gameplay;
        level.mainMenu = mainMenu;
        level.gameSummary = summary;
        level.cloudUpwards = Particles("Cloud Upwards", null);
        // Made through Particles like the player's effects, then switched off at once.
        level.cloudUpwards.gameObject.SetActive(false);
        level.locations = Enumerable.Range(0, 3).Select(i => Obj("Location " + i)).ToArray();
        level.jumpTutorial = Obj("Jump Tutorial Panel", gameplay.transform, active: false);
        level.slideTutorial = Obj("Slide Tutorial Panel", gameplay.transform, active: false);

        // The course: the first group, then copies of the others
        var spawner = Add<StageSpawner>(Obj("Stage Spawner"));
        // The first group's root is at x -15 and its end point 80 further on, at world x 65, where
        // the spawner places the next group's start; its floor runs from -15 to 80 in world terms,
        // 15 units past that end.
        StageGroup first = Group("Stage 0", -15, 80);
        Transform objects = first.transform.Find("Objects");
        Floor(objects, 0, 95);
        // Both tutorial triggers are 1 wide and span 4 units up from the floor top, -3.7 to 0.3,
        // centred at local x 35 and 55.
        Box("Jump Tutorial", objects, 34.5f, 35.5f, Ground + 4, 4, "Untagged", true);
        Box("Slide Tutorial", objects, 54.5f, 55.5f, Ground + 4, 4, "Untagged", true);
        // Coins at local x 65, 66 and 67.
        for (int i = 0; i < 3; i++)
            Coin(objects, 65 + i);
        spawner.currentStage = first;

        // A bounce pad fills the gap between the two floors from 18 to 20 with its top flush with
        // theirs, and a 0.2-thick rail runs from 28 to 40 one unit above the floor.
        StageGroup bounce = Group("Stage A", 0, 60);
        objects = bounce.transform.Find("Objects");
        Floor(objects, 0, 18);
        Box("Bounce Pad", objects, 18, 20, Ground, 1, "Bounce");
        Floor(objects, 20, 60);
        Box("Rail", objects, 28, 40, Ground + 1, 0.2f, "Railing");
        // The combo's five coins are its children at local x 0 to 4, so they sit at 44 to 48
        // within the group.
        GameObject combo = Obj("Combo", objects, 44);
        Add<CollectableCombo>(combo);
        for (int i = 0; i < 5; i++)
            Coin(combo.transform, i);
        // These two differ from plain coins only by name; all of them share the Collectable tag.
        Coin(objects, 52, "+10");
        Coin(objects, 56, "Chip Spice");

        StageGroup water = Group("Stage B", 0, 60);
        objects = water.transform.Find("Objects");
        // The floors leave a 4-unit gap from 20 to 24 with nothing beneath it.
        Floor(objects, 0, 20);
        Floor(objects, 24, 60);
        for (int i = 0; i < 3; i++)
            Coin(objects, 8 + i);
        // The spike is 0.6 wide at x 40 and 1 high, standing on the floor.
        Box("Spike", objects, 39.7f, 40.3f, Ground + 1, 1, "Spike", true);
        // Only these two are choices for spawning; the first group is used once, where it stands.
        spawner.stageGroups = new[] { bounce, water };
        // Marked as prefabs so that they stay out of the live scene and only their copies run.
        Engine.Prefab(bounce.gameObject);
        Engine.Prefab(water.gameObject);
    }

    /// <summary>
    /// The panel starts inactive; it holds 20 buttons named 0 to 19, each tagged Character Button
    /// with an Image, a CanvasGroup, a Label child and a CharacterButton.
    /// </summary>
    static void BuildCharacterSelect(Transform canvas)
    {
        GameObject panel = Obj("Character Select", canvas, active: false);
        Animate(panel);
        var select = Add<CharacterSelect>(panel);
        select.speedText = Label("Speed Value", panel.transform);
        select.jumpText = Label("Jump Value", panel.transform);
        select.trickText = Label("Trick Value", panel.transform);
        GameObject image = Obj("Player Image", panel.transform);
        select.playerSprite = Add<Image>(image);
        Animate(image, Clip("Player_Select", 0.5f));
        for (int i = 0; i < 20; i++)
        {
            GameObject button = Obj(i.ToString(), panel.transform);
            button.tag = "Character Button";
            Add<Image>(button);
            Add<CanvasGroup>(button);
            Label("Label", button.transform);
            Add<CharacterButton>(button);
        }
    }

    /// <summary>
    /// Built as a prefab, so only copies made at run time show; its show clip fires
    /// ANI_EVENT_Complete at 1 s, the clip's end.
    /// </summary>
    static GameObject BuildScoreDisplay()
    {
        GameObject display = Obj("Score Display");
        var score = Add<ScoreDisplay>(display);
        Animate(display, Clip("Score_Display_Show", 1, false, (1, "ANI_EVENT_Complete", null)));
        score.title = Label("Title", display.transform);
        score.titleShadow = Add<Shadow>(score.title.gameObject);
        score.value = Label("Value", display.transform);
        score.valueShadow = Add<Shadow>(score.value.gameObject);
        // Gain, loss and "Perfect", each a colour and its shadow.
        score.titleDisplayColours = new[] { Color.white, new Color(0, 0, 0), new Color(1, 0.2f, 0.2f), new Color(0.3f, 0, 0), Color.yellow, new Color(0.5f, 0.3f, 0) };
        score.valueDisplayColours = new[] { new Color(0.3f, 1, 0.3f), new Color(0, 0.3f, 0), new Color(1, 0.3f, 0.3f), new Color(0.3f, 0, 0), Color.yellow, new Color(0.5f, 0.3f, 0) };
        Engine.Prefab(display);
        return display;
    }

    /// <summary>
    /// The root sits at x with Start at its origin and End length units on, so when StageSpawner
    /// lines Start up with the previous End, the group after this one begins exactly length units
    /// later; contents go under Objects.
    /// </summary>
    static StageGroup Group(string name, float x, float length)
    {
        GameObject root = Obj(name, null, x);
        var group = Add<StageGroup>(root);
        group.startPoint = Obj("Start", root.transform);
        group.endPoint = Obj("End", root.transform, length);
        Obj("Objects", root.transform);
        return group;
    }

    static void Floor(Transform objects, float from, float to)
    {
        // A floor's top is at Ground and it is 1 thick, so Floor(objects, 0, 18) makes a box
        // centred at (9, -4.2) scaled 18 by 1.
        GameObject floor = Box("Floor", objects, from, to, Ground, 1);
        Add<Floor>(floor);
        Add<SpriteRenderer>(floor);
    }

    static void Coin(Transform parent, float x, string name = "Coin")
    {
        // A 0.6 square trigger centred on x, spanning -3.2 to -2.6 in height, half a unit above
        // the floor.
        GameObject coin = Box(name, parent, x - 0.3f, x + 0.3f, Ground + 1.1f, 0.6f, "Collectable", true);
        Add<Collectable>(coin);
        Add<SpriteRenderer>(coin);
        Animate(coin, Clip("Collectable_Idle", 1, true));
    }

    /// <summary>
    /// Turns edges and a top into a local centre and a scale: from 18, to 20, top -3.7, height 1
    /// gives centre (19, -4.2) and scale (2, 1, 1).
    /// </summary>
    static GameObject Box(string name, Transform parent, float from, float to, float top, float height, string tag = "PhysicalObject", bool trigger = false)
    {
        GameObject box = Obj(name, parent, (from + to) / 2, top - height / 2);
        box.transform.localScale = new Vector3(to - from, height, 1);
        box.tag = tag;
        Add<BoxCollider2D>(box).isTrigger = trigger;
        return box;
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        var g = new GameObject(name);
        // Parenting with false before setting the local position makes x and y relative to the
        // parent.
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y);
        g.SetActive(active);
        return g;
    }

    static T Add<T>(GameObject g) where T : Component => g.AddComponent<T>();

    static Text Label(string name, Transform parent, string text = "")
    {
        var label = Add<Text>(Obj(name, parent));
        label.text = text;
        return label;
    }

    static ParticleSystem Particles(string name, Transform parent) => Add<ParticleSystem>(Obj(name, parent));

    /// <summary>
    /// Mono at 44100 samples a second, so a 0.5 s effect has 22050 samples and a 120 s track
    /// 5292000.
    /// </summary>
    static AudioClip Sound(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    static AnimationClip Clip(string name, float length, bool loop = false, params (float time, string function, string value)[] events)
    {
        // Each event carries only a string value; null means the called method gets none.
        var clip = new AnimationClip { name = name, length = length, isLooping = loop };
        foreach (var e in events)
            clip.AddEvent(new AnimationEvent { time = e.time, functionName = e.function, stringParameter = e.value });
        return clip;
    }

    /// <summary>
    /// The Animator receives the clips in the order given, or an empty list when none are given.
    /// </summary>
    static void Animate(GameObject g, params AnimationClip[] clips) => Add<Animator>(g).clips = clips.ToList();
}
