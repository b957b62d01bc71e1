// The Menu and Game scenes, built in code the way the scene files would hold them, and the assets
// they use. Art and sounds are blank placeholders: named sprites, materials and clips of a length.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    // Assets are made once and outlive the scenes, as asset files do.
    public static readonly AudioMixer Mixer = new AudioMixer { name = "Mixer" };
    private static readonly Material Disort = new Material { name = "Disort" };
    private static readonly Material EyeLight = new Material { name = "EyeLight" };
    private static readonly Material EyeLightGreen = new Material { name = "EyeLightGreen" };
    private static readonly Material TileMaterial = new Material { name = "Tile" };
    private static readonly Sprite[] Pages = Sprites("Page1", "Page2", "Page3");
    private static readonly Sprite[] UISprites = Sprites("Road", "Bridge", "Tunnel", "Resume", "Restart");
    /// <summary>
    /// The order is relied on: Menu plays Clips[0], Game takes the life noise and death sound from
    /// 1 and 2, and Skip(3) hands the last three to RepairSoundManager.
    /// </summary>
    private static readonly AudioClip[] Clips = { Clip("Music", 180), Clip("LifeNoise", 10), Clip("Death", 1), Clip("Road", 0.5f), Clip("Bridge", 0.5f), Clip("Tunnel", 0.5f) };
    /// <summary>
    /// Both are filled in the static constructor with one prefab per enum value, so a value added
    /// to RoadType or EtapType gets its prefab.
    /// </summary>
    private static readonly RoadTilePrefab[] RoadPrefabs;
    private static readonly EtapTilePrefab[] EtapPrefabs;

    static Scenes()
    {
        // The material is static, so values set on it here or later by PlayerManager carry over
        // into every later Game scene.
        Disort.SetFloat("Vector1_4279E2E5", 1);
        Disort.SetColor("Color_B5F50273", new Color(0.5f, 0.5f, 0.5f));
        LayerMask.layers.Add("Siluett");
        // Road tiles run from entry -1.5 to exit 1.5 with the centre at 0, all on x 0, and carry
        // no pickup.
        RoadPrefabs = Enum.GetValues<RoadType>().Select(t => new RoadTilePrefab { Type = t, Prefab = Tile(t.ToString(), t, 0, 0, 1.5f, false) }).ToArray();
        // The etap's centre lies 6 past its entry, so the tutorial's 3.5 s wait ends before the player gets there.
        EtapPrefabs = Enum.GetValues<EtapType>().Select(t => new EtapTilePrefab
        {
            Type = t,
            Prefab = Tile("Etap" + t, RoadType.Road, t == EtapType.Left ? -0.84123f : t == EtapType.Right ? 0.84123f : 0, 4.5f, 6, true)
        }).ToArray();
    }

    /// <summary>
    /// Must run before Menu or Game is loaded; the keys are the same names handed to MenuUI and
    /// InGameUI as _playSceneName and _menuSceneName.
    /// </summary>
    public static void Register()
    {
        SceneManager.sceneBuilders["Menu"] = Menu;
        SceneManager.sceneBuilders["Game"] = Game;
    }

    private static void Menu()
    {
        var music = Make("Music");
        music.AddComponent<DontDestroy>();
        Sound(music, Clips[0], true).Play();
        var menu = Make("MenuUI").AddComponent<MenuUI>();
        var main = Make("MainMenu");
        Button("PlayMenu", main, menu.PlayMenuButton);
        Button("Settings", main, menu.SettingsMenuButton);
        Button("Quit", main, menu.QuitButton);
        var settings = Make("SettingsMenu");
        // The settings and play panels start inactive, and Find and FindObjectsOfType skip them
        // until one is set active, so the type command finds the name field only while PlayPanel
        // is shown.
        settings.SetActive(false);
        var musicSlider = Slider("MusicVolume", settings, menu.ChangeMusicVolume);
        var soundSlider = Slider("SoundVolume", settings, menu.ChangeSoundVolume);
        Button("BackSettings", settings, menu.BackSettingsMenuButton);
        var play = Make("PlayPanel");
        play.SetActive(false);
        var name = Make("Name", play).AddComponent<InputField>();
        Button("Play", play, menu.PlayButton);
        Button("BackPlay", play, menu.BackPlayMenuButton);
        // Each name must be a field declared on MenuUI itself, or Set throws; the pairs may come
        // in any order.
        Set(menu, "_playSceneName", "Game", "_mainMenu", main, "_settingsMenu", settings, "_playMenu", play,
            "_musicSlider", musicSlider, "_soundSlider", soundSlider, "_audioMixer", Mixer, "_inputField", name);
    }

    private static void Game()
    {
        // The camera stands at z -6; a renderer whose z falls below that is sent OnBecameInvisible
        // by the frame loop.
        var camera = Make("Camera", null, 0, 3, -6);
        camera.AddComponent<Camera>();
        var cameraManager = camera.AddComponent<CameraManager>();
        var player = Make("Player");
        var playerManager = player.AddComponent<PlayerManager>();
        var animator = player.AddComponent<Animator>();
        // A non-trigger sphere: it meets a pickup's 0.1 trigger when the centres are under 0.2
        // apart, and the silhouette's radius-1 trigger when under 1.1.
        player.AddComponent<Collider>().radius = 0.1f;
        var visual = Make("Visual", player);
        visual.AddComponent<Renderer>().material = Disort;
        var lifeNoise = Sound(Make("LifeNoise", player), Clips[1], true);
        var deathSound = Sound(Make("DeathSound", player), Clips[2], false);
        var startTarget = Make("StartTarget", null, 0, 0, 4);
        var light1 = Make("Light1").AddComponent<HDAdditionalLightData>();
        var light2 = Make("Light2").AddComponent<HDAdditionalLightData>();
        light1.intensity = light2.intensity = 1000;

        var siluett = Make("Siluett", null, 0, 0, 25);
        siluett.layer = LayerMask.NameToLayer("Siluett");
        var siluettMover = siluett.AddComponent<SiluettMover>();
        var siluettCollider = siluett.AddComponent<Collider>();
        siluettCollider.isTrigger = true;
        siluettCollider.radius = 1;
        var monster = Make("Monster", siluett).AddComponent<Renderer>();
        monster.material = EyeLight;
        Set(siluettMover, "_cameraTransform", camera.transform, "_monsterRenderer", monster, "_eyeLight", EyeLight, "_eyeLightGreen", EyeLightGreen);

        var fog = Make("Fog");
        // The fog component reaches its DensityVolume, on the same object, through the public DV
        // field.
        fog.AddComponent<FogTexture3DTest>().DV = fog.AddComponent<DensityVolume>();

        var tiles = Make("RoadTiles");
        // The sound manager plays on an AudioSource of its own object, with the Road, Bridge and
        // Tunnel clips in that order.
        Set(tiles.AddComponent<RepairSoundManager>(), "_audioSource", tiles.AddComponent<AudioSource>(),
            "_clips", Clips.Skip(3).ToArray());
        var roadBuilder = Make("RoadBuilder").AddComponent<RoadBuilder>();
        var repairManager = Make("RepairManager").AddComponent<RepairManager>();

        var ui = Make("Canvas").AddComponent<InGameUI>();
        var gameUI = Make("GameUI", ui.gameObject);
        var optionsParent = Make("Options", gameUI);
        // Five slots, Option1 to Option5, each a Button with no listener and an Image; the
        // OptionButton holding each is made with new rather than added as a component.
        var options = Enumerable.Range(1, 5).Select(i =>
        {
            var option = new OptionButton();
            var button = Button("Option" + i, optionsParent, null);
            button.gameObject.AddComponent<Image>();
            Set(option, "_button", button);
            return option;
        }).ToArray();
        Button("Pause", gameUI, () => ui.PauseGame(false));
        var tutorial = Make("Tutorial", ui.gameObject);
        Set(tutorial.AddComponent<TutorialUI>(), "_tutorialImage", tutorial.AddComponent<Image>(), "_tutorialImages", Pages);
        var fade = Make("Fade", ui.gameObject).AddComponent<Image>();
        fade.color = Color.clear;
        var pauseUI = Make("PauseUI", ui.gameObject);
        pauseUI.SetActive(false);
        var resumeRestart = Button("ResumeRestart", pauseUI, ui.RestartResumeGame).gameObject.AddComponent<Image>();
        Button("Menu", pauseUI, ui.BackToMenu);

        // These Set calls come last because the fields point at objects made throughout the
        // method; each name must match a field declared on that type.
        Set(ui, "_options", options, "_repairManager", repairManager, "_menuSceneName", "Menu", "_gameUI", gameUI, "_pauseUI", pauseUI,
            "_resumeRestartImage", resumeRestart, "_road", UISprites[0], "_bridge", UISprites[1], "_tunnel", UISprites[2],
            "_resumeSprite", UISprites[3], "_restartSprite", UISprites[4], "_tutorialUI", tutorial.GetComponent<TutorialUI>());
        Set(roadBuilder, "_roadTilesPrefabs", RoadPrefabs, "_etapTilesPrefabs", EtapPrefabs, "_roadTilesParent", tiles.transform,
            "_ui", ui, "_repairManager", repairManager);
        Set(cameraManager, "_player", player.transform);
        Set(playerManager, "_repairManager", repairManager, "_roadBuilder", roadBuilder, "_animator", animator, "_startTarget", startTarget.transform,
            "_inGameUI", ui, "_cameraManager", cameraManager, "_siluettMover", siluettMover, "_fadeImage", fade,
            "_lightData1", light1, "_lightData2", light2, "_disort", Disort, "_visualTransform", visual.transform,
            "_lifeNoise", lifeNoise, "_deathSound", deathSound, "_speed", 1f);
    }

    /// <summary>A road tile, or an etap tile with a pickup at its entry: entry, centre and exit points.</summary>
    private static GameObject Tile(string name, RoadType type, float x, float centreZ, float exitZ, bool pickup)
    {
        // The tile leaves the scene at once, so it gets no messages and is not found; Instantiate
        // clones it, with references inside remapped, into a live copy.
        var tile = Engine.Prefab(new GameObject(name));
        var roadTile = tile.AddComponent<RoadTile>();
        roadTile.Type = type;
        tile.AddComponent<Renderer>().material = TileMaterial;
        // Every entry is at z -1.5; the centre and exit take x, so etap tiles bend sideways while
        // road tiles stay straight.
        Set(roadTile, "_animator", tile.AddComponent<Animator>(), "_entryPoint", Make("Entry", tile, 0, 0, -1.5f).transform,
            "_centerPoint", Make("Center", tile, x, 0, centreZ).transform, "_exitPoint", Make("Exit", tile, x, 0, exitZ).transform);
        if (pickup)
        {
            // The pickup sits on the entry point; its trigger reacts to the player's collider, and
            // the object is sent OnBecameInvisible once it falls behind the camera.
            var levelUp = Make("Pickup", tile, 0, 0, -1.5f);
            levelUp.AddComponent<LevelUp>();
            levelUp.AddComponent<DestroyOnBecameInvisible>();
            // Without a Renderer the frame loop never sends OnBecameInvisible to this object.
            levelUp.AddComponent<Renderer>();
            var collider = levelUp.AddComponent<Collider>();
            collider.isTrigger = true;
            collider.radius = 0.1f;
        }
        return tile;
    }

    /// <summary>
    /// Position is local to the parent; with no parent the object goes to the top of the scene,
    /// where local and world positions agree.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var gameObject = new GameObject(name, parent?.transform);
        gameObject.transform.localPosition = new Vector3(x, y, z);
        return gameObject;
    }

    private static Button Button(string name, GameObject parent, UnityAction click)
    {
        var button = Make(name, parent).AddComponent<Button>();
        // A null listener, as for the option buttons, leaves the button with none.
        if (click != null)
        {
            button.onClick.AddListener(click);
        }
        return button;
    }

    private static Slider Slider(string name, GameObject parent, UnityAction change)
    {
        var slider = Make(name, parent).AddComponent<Slider>();
        slider.maxValue = 100;
        slider.onValueChanged.AddListener(change);
        return slider;
    }

    private static AudioSource Sound(GameObject gameObject, AudioClip clip, bool loop)
    {
        var source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = loop;
        return source;
    }

    /// <summary>
    /// A clip holds only a name and a length in seconds; an AudioSource plays a non-looping one for
    /// that long.
    /// </summary>
    private static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    private static Sprite[] Sprites(params string[] names) => names.Select(n => new Sprite { name = n }).ToArray();

    /// <summary>Sets serialized fields, private ones too, as a scene file does: name, value, name, value...</summary>
    private static void Set(object target, params object[] fields)
    {
        // Names and values alternate, and an odd count throws on the missing last value. GetField
        // finds a private field only where the runtime type declares it, so a base class's private
        // field gives null and a NullReferenceException; a value of the wrong type throws too.
        for (int i = 0; i < fields.Length; i += 2)
        {
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(target, fields[i + 1]);
        }
    }
}
