// The start: a console host doing the part of Unity's scene and player for the game's scripts (stubs/UnityEngine
// stands in for the engine). Load builds the scene the scripts look up, with placeholder objects and no art; Main
// reads commands, one a line, and prints what a player would see after each.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Play
{
    public static GameObject canvas, player;
    private static readonly Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject>();

    public static AudioSource Music { get => Object.FindObjectOfType<AudioController>().transform.Find("Bgm").GetComponent<AudioSource>(); }
    public static AudioSource Effect { get => Object.FindObjectOfType<AudioController>().transform.Find("Effect").GetComponent<AudioSource>(); }

    public static void Main()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Load();
        System.Console.WriteLine(Show());
        for (string line; !quit && (line = System.Console.ReadLine()) != null;)
        {
            System.Console.WriteLine(Do(line) ?? Show());
        }
    }

    /// <summary>
    /// Builds the scene, activates it and runs its first frame, as a scene load would.
    /// </summary>
    public static void Load()
    {
        Engine.NewScene();
        buttons.Clear();

        canvas = Make("Canvas", null);
        Label(Make("Core", canvas), "分数:0");
        GameObject menu = Make("MainMenu", canvas);
        Buttons(menu, "StartGame", "AppExit");
        var slider = Make("Volume", menu).AddComponent<Slider>();
        GameObject diePanel = Make("DiePanel", canvas);
        Label(Make("Core", diePanel), null);
        Buttons(diePanel, "Restart", "ReturnMainMenu");
        GameObject confirmBox = Make("ConfirmBox", canvas);
        Label(confirmBox, null);
        Buttons(confirmBox, "Confirm", "Cancel");
        diePanel.SetActive(false);
        confirmBox.SetActive(false);

        GameObject timer = Make("Timer", null);
        Label(timer, null);
        timer.AddComponent<Timer>();

        GameObject audio = Make("AudioController", null);
        Make("Effect", audio).AddComponent<AudioSource>();
        Make("Bgm", audio).AddComponent<AudioSource>();
        var audioController = audio.AddComponent<AudioController>();
        audioController.effectClips = Clips<EffectClip>();
        audioController.bgmClips = Clips<BgmClip>();

        player = Make("Player", null);
        player.tag = "Player";
        player.AddComponent<Collider2D>();
        player.AddComponent<PlayerAnim>();
        var playerController = player.AddComponent<PlayerController>();
        // It waits for the countdown.
        playerController.enabled = false;
        Make("Slim", player).AddComponent<Animator>();
        var gameUI = canvas.AddComponent<GameUI>();
        gameUI.playerController = playerController;
        gameUI.volumeSlider = slider;
        canvas.AddComponent<ConfirmBox>();

        GameObject hand = Make("Hand", null);
        hand.AddComponent<HandController>();
        // Turned so that the arm lies in the plane and a swing turns the player about Z alone.
        Make("Arm", hand).AddComponent<SpriteRenderer>().transform.localRotation = Quaternion.Euler(-90, 0, 0);
        GameObject mainCamera = Make("Camera", null);
        mainCamera.transform.localPosition = new Vector3(0, 0, -10);
        mainCamera.AddComponent<MainCameraController>();

        // The prefabs stay inactive, out of play.
        var curve = Tile<RoadTileWan>("Curve", 0);
        Make("column", curve.gameObject, 1, 1);
        curve.game = new[] { Tile<RoadTileZhi>("Straight", 0, curve.gameObject).gameObject, Tile<RoadTileXie>("Slanted", 0, curve.gameObject).gameObject };
        var start = Tile<RoadTileStart>("Start", -0.5f, curve.gameObject);

        foreach (var root in new[] { canvas, timer, audio, player, hand, mainCamera, start.gameObject })
        {
            root.SetActive(true);
        }
        Engine.RunFrame();
    }

    /// <summary>
    /// Runs one typed command; returns null, or a line that tells why it did nothing.
    /// </summary>
    public static string Do(string command)
    {
        string[] words = command.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1] : null;
        bool isNumber = float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
        RoadTile[] tiles = Object.FindObjectsOfType<RoadTile>();
        switch (words.FirstOrDefault())
        {
            case "wait" when isNumber:
                for (int i = 0; i < System.Math.Round(number / 0.02f); i++)
                {
                    Engine.RunFrame();
                }
                return null;
            case "press":
            case "release":
                Input.SetMouseButton(words[0] == "press");
                return null;
            case "esc":
                Input.PressButton("Cancel");
                return null;
            case "click" when argument != null:
                if (!buttons.TryGetValue(argument, out GameObject button) || !button.activeInHierarchy)
                {
                    return "no button " + argument + " shows";
                }
                canvas.SendMessage(argument);
                return null;
            case "volume" when isNumber:
                canvas.GetComponent<GameUI>().volumeSlider.value = number;
                canvas.SendMessage("SetVolume");
                return null;
            case "enter" when isNumber && number >= 0 && number < tiles.Length:
            case "exit" when isNumber && number >= 0 && number < tiles.Length:
                tiles[(int)number].gameObject.SendMessage(words[0] == "enter" ? "OnTriggerEnter2D" : "OnTriggerExit2D", player.GetComponent<Collider2D>());
                return null;
            case "hit":
                player.SendMessage("OnCollisionEnter2D", new Collision2D());
                return null;
        }
        return "usage: wait S | press | release | esc | click NAME | volume V | enter N | exit N | hit";
    }

    public static string Show()
    {
        Transform ui = canvas.transform;
        var slim = player.transform.Find("Slim").GetComponent<Animator>();
        string flag = string.Join(",", new[] { "up", "down", "left", "right", "die" }.Where(slim.GetBool));
        var lines = new List<string>
        {
            $"time {Time.time:F2} | menu {Shows(ui.Find("MainMenu"))} | die panel {Shows(ui.Find("DiePanel"))} \"{Text("DiePanel/Core")}\""
                + $" | confirm box {Shows(ui.Find("ConfirmBox"))} \"{Text("ConfirmBox")}\" | timer \"{Object.FindObjectOfType<Timer>().GetComponentInChildren<Text>().text}\" | score \"{Text("Core")}\"",
            $"player {player.transform.position} heading {player.transform.eulerAngles.z:F0} anim {flag} | runs {player.GetComponent<PlayerController>().enabled}"
                + $" | arm {Object.FindObjectOfType<HandController>().GetComponentInChildren<SpriteRenderer>().size.y:F2}",
            $"music {Music.clip?.name} {(Music.isPlaying ? "playing" : "stopped")} | effect {Effect.clip?.name} | volume {AudioListener.volume:F2} | timeScale {Time.timeScale}",
            "next pillar " + (RoadTile.columns.Count > 0 ? RoadTile.columns[0].position.ToString() : "none"),
        };
        RoadTile[] tiles = Object.FindObjectsOfType<RoadTile>();
        for (int i = 0; i < tiles.Length; i++)
        {
            lines.Add($"tile {i}: {tiles[i].GetType().Name} at {tiles[i].transform.position} heading {tiles[i].transform.eulerAngles}, {tiles[i].roadTiles.Count(s => s.gameObject.activeSelf)} segments");
        }
        return string.Join("\n", lines);
    }

    /// <summary>
    /// The text under the canvas at the path, as shown.
    /// </summary>
    public static string Text(string path)
    {
        return canvas.transform.Find(path).GetComponentInChildren<Text>().text;
    }

    private static string Shows(Transform panel)
    {
        return panel.gameObject.activeSelf ? "shows" : "hidden";
    }

    private static GameObject Make(string name, GameObject parent, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name);
        if (parent == null)
        {
            // Roots wait, inactive, until the scene is built.
            gameObject.SetActive(false);
        }
        gameObject.transform.SetParent(parent?.transform);
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    private static void Label(GameObject parent, string text)
    {
        Make("Text", parent).AddComponent<Text>().text = text;
    }

    /// <summary>
    /// A button is a plain object named after the public method it calls.
    /// </summary>
    private static void Buttons(GameObject parent, params string[] names)
    {
        foreach (var name in names)
        {
            buttons[name] = Make(name, parent);
        }
    }

    private static List<AudioClip> Clips<T>() where T : struct, System.Enum
    {
        return System.Enum.GetNames<T>().Select(name => new AudioClip { name = name }).ToList();
    }

    /// <summary>
    /// A road tile with an Animator and three hidden segments 1 unit apart along its local up.
    /// </summary>
    private static T Tile<T>(string name, float y, params GameObject[] next) where T : RoadTile, new()
    {
        GameObject tile = Make(name, null, 0, y);
        tile.AddComponent<Animator>();
        var road = tile.AddComponent<T>();
        road.game = next;
        road.roadTiles = new Transform[3];
        for (int i = 0; i < road.roadTiles.Length; i++)
        {
            GameObject segment = Make("Segment", tile, 0, i + 1);
            segment.SetActive(false);
            road.roadTiles[i] = segment.transform;
        }
        return road;
    }
}
