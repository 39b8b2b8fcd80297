// Does the Unity player's part: builds the two scenes the scripts load by name, runs frames at a
// fixed 1/60 s, takes typed commands and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Launcher
{
    public const int framesAfterCommand = 4;

    public int seed;

    readonly Dictionary<string, (GameObject shown, Action onClick)> clicks = new Dictionary<string, (GameObject, Action)>();
    MenuUIManager menu;
    CubeSpawner spawner;
    StaticBatcher batcher;
    UIManager uiManager;

    static readonly Dictionary<(byte, byte, byte), char> letters = new Dictionary<(byte, byte, byte), char>
    {
        { (0, 191, 255), 'P' }, { (65, 240, 138), 'F' }, { (255, 225, 155), 'T' }, { (255, 101, 101), 'X' }, { (225, 225, 225), '.' },
    };

    public Launcher(int seed)
    {
        this.seed = seed;
        Engine.Reset();
        Screen.width = 1080;
        Screen.height = 1920;
        Engine.RegisterScene("mainmenu", buildMenu);
        Engine.RegisterScene("game", buildGame);
        SceneManager.LoadScene("mainmenu");
        frames(framesAfterCommand);
    }

    public bool quit { get { return Engine.quit; } }

    public static void Main(string[] args)
    {
        Launcher launcher = new Launcher(args.Length > 0 ? int.Parse(args[0]) : 0);
        Console.WriteLine(launcher.screen());
        string line;
        while (!launcher.quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "") continue;
            Console.WriteLine("> " + line);
            Console.WriteLine(launcher.Run(line));
        }
    }

    /// <summary>Carries out one typed command, runs the frames after it and returns the screen.</summary>
    public string Run(string command)
    {
        string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words[0], name = words.Length > 1 ? words[1] : "";
        int count = framesAfterCommand;
        if (verb == "key" && Enum.TryParse(name, out KeyCode key))
        {
            Input.Press(key);
        }
        else if (verb == "click" && shown(name))
        {
            clicks[name].onClick();
        }
        else if (verb == "drag" && words.Length == 3 && menu != null && shown(name) && clicks[name].onClick == null)
        {
            RectTransform thumb = (RectTransform)clicks[name].shown.transform;
            Input.SetTouch(new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), thumb.position.y));
            menu.sliderDrag(thumb);
        }
        else if (verb == "wait" && words.Length == 2)
        {
            count = (int)Math.Round(float.Parse(name, CultureInfo.InvariantCulture) * 60);
        }
        else
        {
            return "not on screen or not understood: " + command + "\n" + screen();
        }
        frames(count);
        return quit ? "the game has quit" : screen();
    }

    void frames(int count)
    {
        for (int i = 0; i < count && !quit; i++) { Engine.Frame(); }
    }

    bool shown(string name)
    {
        return clicks.ContainsKey(name) && clicks[name].shown.activeInHierarchy;
    }

    static RectTransform ui(string name, Transform parent = null)
    {
        RectTransform rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        rect.parent = parent;
        return rect;
    }

    /// <summary>A button, or with no action a slider thumb that answers to drag.</summary>
    RectTransform button(string name, Action onClick, Transform parent = null)
    {
        RectTransform rect = ui(name, parent);
        rect.gameObject.AddComponent<Image>();
        clicks[name] = (rect.gameObject, onClick);
        return rect;
    }

    void buildMenu()
    {
        clicks.Clear();
        spawner = null;
        uiManager = null;
        menu = new GameObject("MenuUIManager").AddComponent<MenuUIManager>();
        menu.bg = ui("Background");
        menu.bgImage = menu.bg.gameObject.AddComponent<Image>();
        menu.mainMenuSprite = new Sprite("mainmenu");
        menu.loadingSprite = new Sprite("loading");
        menu.gamemodesSprite = new Sprite("gamemodes");
        menu.difficultiesSprite = new Sprite("difficulties");
        menu.settingsSprite = new Sprite("settings");
        menu.bgImage.sprite = menu.mainMenuSprite;

        menu.playButton = button("Play", menu.loadGamemodes);
        menu.settingsButton = button("Settings", menu.loadSettings);
        for (int i = 0; i < 4; i++)
        {
            int choice = i;
            menu.gamemodeButtons[i] = button("Mode" + i, () => menu.gamemodeSelected(choice));
            menu.gamemodeButtons[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < 4; i++)
        {
            int choice = i;
            menu.difficultyButtons[i] = button("Difficulty" + i, () => menu.difficultySelected(choice));
            menu.difficultyButtons[i].gameObject.SetActive(false);
        }

        string[] thumbs = { "sizeThumb", "opacityThumb", "spreadThumb", "posXThumb", "posYThumb" };
        string[] tracks = { "fullSlider", "fullSlider", "fullSlider", "leftHalfSlider", "rightHalfSlider" };
        for (int i = 0; i < thumbs.Length; i++)
        {
            menu.sliderThumbs[i] = button(thumbs[i], null);
            menu.sliderThumbs[i].gameObject.tag = tracks[i];
            menu.sliderThumbsOuter[i] = ui(thumbs[i] + "Grab", menu.sliderThumbs[i]);
        }

        string[] checkboxes = { "GridCheckbox", "AnimCheckbox" };
        string[] settings = { "gridDisabled", "resetAnimDisabled" };
        for (int i = 0; i < checkboxes.Length; i++)
        {
            int index = i;
            menu.checkboxes[i] = button(checkboxes[i], () =>
            {
                menu.checkToggles[index].isOn = !menu.checkToggles[index].isOn;
                menu.toggleSetting(settings[index]);
            });
            menu.checkToggles[i] = menu.checkboxes[i].gameObject.AddComponent<Toggle>();
            ui(checkboxes[i] + "Checkmark", menu.checkboxes[i]);
        }

        PlayerPrefsCleanup cleanup = new GameObject("PlayerPrefsCleanup").AddComponent<PlayerPrefsCleanup>();
        cleanup.clearOnKey = true;
        cleanup.clearKey = KeyCode.Delete;
    }

    void buildGame()
    {
        clicks.Clear();
        menu = null;
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        PlayerController player = new GameObject("Player").AddComponent<PlayerController>();
        spawner = new GameObject("CubeSpawner").AddComponent<CubeSpawner>();
        CountdownTarget countdown = new GameObject("CountdownTarget").AddComponent<CountdownTarget>();
        uiManager = new GameObject("UIManager").AddComponent<UIManager>();

        Transform board = new GameObject("Board").transform;
        new GameObject("BarrierTiles").transform.parent = board;
        new GameObject("OpenTiles").transform.parent = board;
        batcher = new GameObject("Batcher").AddComponent<StaticBatcher>();
        batcher.transform.parent = board;
        for (int i = 0; i < 3; i++)
        {
            GameObject merged = new GameObject("MergedMesh" + i, typeof(MeshFilter), typeof(Renderer));
            merged.GetComponent<MeshFilter>().mesh = new Mesh();
            merged.transform.parent = batcher.transform;
        }
        batcher.cubeSpawner = spawner;
        batcher.player = player;
        batcher.cubes = new List<GameObject>();

        GameObject tile = Engine.Prefab(new GameObject("Cube", typeof(CubeProperties), typeof(Renderer), typeof(MeshFilter)));
        tile.tag = "cube";
        tile.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(0, 0, 0) } };

        spawner.seed = seed;
        spawner.cubePrefab = tile;
        spawner.batchCubes = true;
        spawner.batcher = batcher.gameObject;
        spawner.player = player;

        RectTransform grid = ui("Grid");
        uiManager.gridTransform = grid;
        uiManager.grid = grid.gameObject.AddComponent<Image>();
        uiManager.gridSprites = new Sprite[4];
        for (int i = 0; i < 4; i++) { uiManager.gridSprites[i] = new Sprite("grid" + i); }

        string[] arrows = { "UpArrow", "DownArrow", "LeftArrow", "RightArrow" };
        uiManager.buttonTransforms = new RectTransform[4];
        uiManager.buttonTexts = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            int direction = i;
            uiManager.buttonTransforms[i] = button(arrows[i], () => player.Move(direction));
            uiManager.buttonTexts[i] = ui(arrows[i] + "Text", uiManager.buttonTransforms[i]).gameObject.AddComponent<Text>();
        }
        button("NewMaze", spawner.newRoute);

        RectTransform timer = ui("Timer");
        uiManager.timerTransform = timer;
        countdown.timerRect = timer;
        countdown.timerText = timer.gameObject.AddComponent<Text>();

        RectTransform reset = ui("ResetFlash");
        uiManager.resetTransform = reset;
        uiManager.resetImage = reset.gameObject.AddComponent<Image>();
        player.resetImage = uiManager.resetImage;

        spawner.blackscreen = ui("BlackScreen").gameObject.AddComponent<Image>();

        uiManager.confirmBox = ui("ConfirmBox");
        uiManager.confirmText = ui("ConfirmText", uiManager.confirmBox).gameObject.AddComponent<Text>();
        button("Yes", () => uiManager.confirmBoxResult(true), uiManager.confirmBox);
        button("No", () => uiManager.confirmBoxResult(false), uiManager.confirmBox);

        uiManager.cubeSpawner = spawner;
        uiManager.ButtonsScale = 0.15f;
        uiManager.ButtonsPosition = new Vector2(0.5f, 0.15f);
        uiManager.ButtonsSpread = 1;
        uiManager.buttonOpacity = 140;
    }

    /// <summary>What the screen shows now.</summary>
    public string screen()
    {
        StringBuilder text = new StringBuilder();
        if (menu != null)
        {
            text.AppendLine("menu: " + menu.bgImage.sprite.name);
        }
        else if (spawner != null && spawner.cubesSorted != null)
        {
            text.Append(board());
        }
        StringBuilder buttons = new StringBuilder("buttons:");
        foreach (KeyValuePair<string, (GameObject shown, Action onClick)> pair in clicks)
        {
            if (!pair.Value.shown.activeInHierarchy) continue;
            Toggle toggle = pair.Value.shown.GetComponent<Toggle>();
            if (toggle != null) buttons.Append(" " + pair.Key + (toggle.isOn ? "[x]" : "[ ]"));
            else if (pair.Value.onClick == null) buttons.Append(" " + pair.Key + "(x=" + Math.Round(pair.Value.shown.transform.position.x) + ")");
            else buttons.Append(" " + pair.Key);
        }
        text.AppendLine(buttons.ToString());
        if (uiManager != null) text.Append(gameInterface());
        return text.ToString().TrimEnd();
    }

    string board()
    {
        int width = spawner.cubesSorted.GetLength(0), height = spawner.cubesSorted.GetLength(1);
        Dictionary<(int, int), Color32> merged = new Dictionary<(int, int), Color32>();
        for (int i = 0; i < 3; i++)
        {
            Transform child = batcher.transform.GetChild(i);
            if (!child.gameObject.activeInHierarchy) continue;
            Color32 colour = child.GetComponent<Renderer>().material.color;
            foreach (Vector3 vertex in child.GetComponent<MeshFilter>().mesh.vertices)
            {
                merged[(Mathf.RoundToInt(vertex.x / spawner.scale.x), Mathf.RoundToInt(vertex.y / spawner.scale.y))] = colour;
            }
        }
        StringBuilder text = new StringBuilder();
        for (int y = height - 1; y >= 0; y--)
        {
            for (int x = 0; x < width; x++)
            {
                CubeProperties tile = spawner.cubesSorted[x, y];
                if (tile.gameObject.activeInHierarchy) text.Append(letter(tile.GetComponent<Renderer>().material.color));
                else if (merged.TryGetValue((x, y), out Color32 colour)) text.Append(letter(colour));
                else text.Append(' ');
            }
            text.AppendLine();
        }
        return text.ToString();
    }

    static char letter(Color32 colour)
    {
        return letters.TryGetValue((colour.r, colour.g, colour.b), out char found) ? found : '?';
    }

    string gameInterface()
    {
        StringBuilder text = new StringBuilder();
        if (uiManager.timerTransform.gameObject.activeInHierarchy)
        {
            text.AppendLine(uiManager.timerTransform.GetComponent<Text>().text + " at " + pixels(uiManager.timerTransform.position));
        }
        if (uiManager.confirmBox.gameObject.activeInHierarchy) text.AppendLine("confirm: " + uiManager.confirmText.text);
        text.AppendLine("grid overlay: " + (uiManager.grid.gameObject.activeInHierarchy ? uiManager.grid.sprite.name : "off"));
        if (spawner.blackscreen.gameObject.activeInHierarchy) text.AppendLine("black screen");
        if (((Color32)uiManager.resetImage.color).a > 0) text.AppendLine("reset flash");
        foreach (RectTransform arrow in uiManager.buttonTransforms)
        {
            text.AppendLine(arrow.gameObject.name + " at " + pixels(arrow.position) + " size " + Math.Round(arrow.sizeDelta.x, 1) + " opacity " + ((Color32)arrow.GetComponent<Image>().color).a);
        }
        return text.ToString();
    }

    static string pixels(Vector3 position)
    {
        return "(" + Math.Round(position.x, 1) + ", " + Math.Round(position.y, 1) + ")";
    }
}
