// Plays Unity's part: builds scene 0 with the game's classes, runs frames, takes typed taps and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game from a text console: Main builds scene 0 through Start, then for each typed line
/// calls Run and prints Show. Build wires every screen and manager by hand. It records each
/// clickable object in buttons and each slider in sliders, which Run looks up by object name and
/// Show uses to mark names as [button] or &lt;slider&gt;. Scene objects start inactive, so the
/// managers get their references before any Awake or OnEnable runs. All time passes only through
/// Engine.Step in fixed Frame steps.
/// </summary>
public static class Host
{
    /// <summary>
    /// One simulated frame; Run turns seconds into a count of these, e.g. wait 2 gives 2 / (1/30) =
    /// 60 steps.
    /// </summary>
    public const float Frame = 1f / 30;

    /// <summary>
    /// Parallel to colors by index: Show prints colorNames[i] for an image whose color equals
    /// colors[i] exactly, and the same array becomes the players' colors.
    /// </summary>
    static readonly string[] colorNames = { "red", "blue", "green", "yellow", "purple", "orange" };
    static readonly Color[] colors = { new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0), new Color(0.5f, 0, 1), new Color(1, 0.5f, 0) };

    /// <summary>
    /// Names repeat across screens (Back three times, Menu twice), so this is a list of pairs
    /// rather than a map, and Run takes the first active match.
    /// </summary>
    static readonly List<(GameObject go, Action click)> buttons = new List<(GameObject, Action)>();
    /// <summary>
    /// Keyed by object name; a later Slide with the same name replaces the entry.
    /// </summary>
    static readonly Dictionary<string, Slider> sliders = new Dictionary<string, Slider>();

    public static void Main()
    {
        Start();
        Console.Write(Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Blank lines neither run a frame nor reprint the screen.
            if (line.Trim() == "") continue;
            // When input comes from a file or pipe the command is echoed, so the output reads as a
            // transcript.
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            string error = Run(line);
            if (error != null) Console.WriteLine(error);
            Console.Write(Show());
        }
        PlayerPrefs.Save(); // as Unity does on quit
    }

    // Loads scene 0 and runs its first frame.
    public static void Start()
    {
        Application.identifier = "com.meldalio.wordgame";
        // Show treats an object whose local x is 480 or more away from 0 as off the screen.
        Screen.width = 480;
        // LoadScene destroys every root object and then calls this builder, so any reload rebuilds
        // the whole scene through Build.
        SceneManager.builder = Build;
        SceneManager.LoadScene(0);
        // Build leaves the Start messages pending; this first step delivers them before the first
        // Show.
        Engine.Step(Frame);
    }

    // click NAME, slide NAME VALUE or wait SECONDS; gives an error line, or null.
    public static string Run(string command)
    {
        // Removing empty entries lets extra spaces between the words pass.
        string[] w = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A click or slide advances one frame, so pending Start messages, due coroutines and
        // tweens move before the next print.
        int frames = 1;
        if (w.Length == 2 && w[0] == "click")
        {
            // Checked against every registered button first, so an unknown name and a name whose
            // screen is hidden give different errors.
            if (!buttons.Any(b => b.go.name == w[1])) return "no button " + w[1];
            // For a repeated name such as Back this picks the copy on the active screen; with
            // none, FirstOrDefault gives the default pair, whose go is null.
            var button = buttons.FirstOrDefault(b => b.go.name == w[1] && b.go.activeInHierarchy);
            if (button.go == null) return w[1] + " is not on the screen";
            button.click();
        }
        else if (w.Length == 3 && w[0] == "slide" && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
        {
            // A number that does not parse never reaches here: the whole command falls through to
            // the unknown-command error.
            if (!sliders.TryGetValue(w[1], out Slider slider)) return "no slider " + w[1];
            // The setter clamps and rounds, e.g. slide Players 9 gives 6, and calls the listener
            // only when the value changes.
            slider.value = value;
        }
        else if (w.Length == 2 && w[0] == "wait" && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            frames = (int)Math.Round(seconds / Frame);
        else
            return "unknown command: " + command + " (click NAME, slide NAME VALUE, wait SECONDS)";
        // Wait rounds to whole frames: wait 0.01 gives 0.3, so 0 frames, and a negative wait runs
        // none.
        for (int i = 0; i < frames; i++) Engine.Step(Frame);
        return null;
    }

    // What the screen shows: [buttons], <sliders>, texts and images of active objects.
    public static string Show()
    {
        var screen = new StringBuilder();
        // Only components on active objects come back, in the order their objects were created, so
        // hidden screens print nothing.
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            // Only the object's own local x counts, e.g. a tutorial page parked at 960 is skipped,
            // while the page at 0 prints.
            if (Math.Abs(t.localPosition.x) >= Screen.width) continue; // slid off the screen
            GameObject go = t.gameObject;
            // A registered button prints as [name], a slider as <name>, anything else by its plain
            // name.
            string name = buttons.Any(b => b.go == go) ? "[" + go.name + "]" : go.GetComponent<Slider>() ? "<" + go.name + ">" : go.name;
            Text text = go.GetComponent<Text>();
            Image image = go.GetComponent<Image>();
            if (text) screen.AppendLine(name + " " + text.text);
            if (!image) continue;
            float scale = 1;
            // Multiplies localScale.x up through every ancestor, e.g. 0.5 on a parent and 2 on the
            // object give 1, which prints no suffix.
            for (Transform p = t; p != null; p = p.parent) scale *= p.localScale.x;
            // IndexOf compares the Color structs field by field, so only an exact match to a
            // player color gets a name; any other color prints as its RGBA string.
            int color = Array.IndexOf(colors, image.color);
            // A sprite name takes precedence over the color.
            screen.AppendLine(name + " " + (image.sprite ? image.sprite.name : color >= 0 ? colorNames[color] : image.color.ToString()) + (scale != 1 ? " x" + scale : ""));
        }
        return screen.AppendLine("----").ToString();
    }

    // Scene 0, built inactive and wired as the scene would be, then switched on.
    static void Build(int sceneBuildIndex)
    {
        // Build runs again on every LoadScene, and the old entries would point at destroyed
        // objects.
        buttons.Clear();
        sliders.Clear();
        var scene = new GameObject("Scene");
        // Components added under an inactive root get no Awake or OnEnable yet, so every reference
        // below is assigned before those messages run when the scene is switched on at the end.
        scene.SetActive(false);
        Transform root = scene.transform;

        GameObject managers = Child("GameManager", root);
        var game = managers.AddComponent<GameManager>();
        var settings = managers.AddComponent<GameSettingsManager>();
        var lang = game.langManager = managers.AddComponent<LanguageManager>();
        var premium = game.premiumManager = managers.AddComponent<PremiumManager>();
        var advanced = game.advSettingManager = managers.AddComponent<AdvacedSettingsManager>();
        advanced.gameManager = game;
        game.playerColors = colors;

        GameObject prefabs = Child("Prefabs", root);
        // The PlayerCircle template sits under an inactive parent, so its scripts receive no
        // messages and Show never lists it.
        prefabs.SetActive(false);
        GameObject prefab = Child("PlayerCircle", prefabs.transform);
        prefab.AddComponent<PlayerCircle>().circle = Child("Circle", prefab.transform).AddComponent<Image>();
        prefab.AddComponent<Animator>();
        // The game and the settings manager share this one template.
        game.playerCircle = settings.circleObject = (RectTransform)prefab.transform;

        Transform main = (game.mainScreen = Child("MainScreen", root)).transform;
        lang.logoImage = Child("Logo", main).AddComponent<Image>();
        // These sprites carry only a name, which is what Show prints for the logo image.
        lang.logoEn = new Sprite { name = "logo_en" };
        lang.logoRu = new Sprite { name = "logo_ru" };
        Button("Play", main, game.GoToGameSettings);
        Button("Tutorial", main, game.GoToTutorial);
        Button("Premium", main, game.GoToPromoScreen).AddComponent<PremiumPromoElement>().premManager = premium;
        Button("English", main, () => lang.ChangeLanguage("en"));
        Button("Russian", main, () => lang.ChangeLanguage("ru"));
        // OurNewGame is a localized label whose own component method is the click action, so it is
        // registered directly instead of through Button.
        var ourNewGame = Label("OurNewGame", main, "OurNewGame").gameObject.AddComponent<OurNewGame>();
        buttons.Add((ourNewGame.gameObject, ourNewGame.OpenApp));

        Transform gameSettings = Hidden(game.gameSettingsScreen = Child("GameSettingsScreen", root));
        // Players runs from 2 to 6, and its value Text sits on the slider object itself, so
        // GetComponent<Text> on the slider finds it.
        settings.playerSlider = Slide("Players", gameSettings, 2, 6, settings.OnValueChange);
        settings.numberText = settings.playerSlider.GetComponent<Text>();
        settings.circleParent = (RectTransform)Child("Circles", gameSettings).transform;
        Button("Start", gameSettings, settings.StartGame);
        Button("Advanced", gameSettings, game.GoToAdvancedSettingsScreen);
        Button("Back", gameSettings, game.GoToMainScreen);
        GameObject ratePanel = Child("RatePanel", gameSettings);
        // The rate panel starts hidden inside the already hidden settings screen, so opening the
        // settings alone does not show it.
        Hidden(ratePanel);
        var rateUs = game.rateUsManager = ratePanel.AddComponent<RateUsManager>();
        Label("RateUs", ratePanel.transform, "RateUs");
        Button("Like", ratePanel.transform, rateUs.LikeApp);
        Button("No", ratePanel.transform, rateUs.DontLikeApp);

        Transform advancedSettings = Hidden(game.advancedSettingsScreen = Child("AdvancedSettingsScreen", root));
        advanced.waitingTimeValue = (advanced.waitingTimeSlider = Slide("WaitingTime", advancedSettings, 0, 10, advanced.OnWaitingTimeChange)).GetComponent<Text>();
        advanced.turnTimeDeltaValue = (advanced.turnTimeDeltaSlider = Slide("TurnTimeDelta", advancedSettings, 0, 5, advanced.OnTurnTimeDeltaChange)).GetComponent<Text>();
        advanced.turnTimeValue = (advanced.turnTimeSlider = Slide("TurnTime", advancedSettings, 3, 20, advanced.OnTurnTimeChange)).GetComponent<Text>();
        foreach (string preset in new[] { "Easy", "Medium", "Hard", "Pro" })
            Button(preset, advancedSettings, () => advanced.SetPreset(preset.ToLower()));
        Button("Back", advancedSettings, game.GoToGameSettings);

        Transform gameScreen = Hidden(game.gameScreen = Child("GameScreen", root));
        game.roundText = Label("Round", gameScreen, null);
        game.taskText = Label("Task", gameScreen, null);
        game.alphabetText = Label("Letter", gameScreen, null);
        game.timerText = Label("Timer", gameScreen, null);
        game.mainCircle = (RectTransform)Child("MainCircle", gameScreen).transform;
        game.mainCircle.sizeDelta = new Vector2(400, 400);
        Button("Tap", gameScreen, game.NextTurn);
        // Pause is an Image, not a Label, so Show prints its sprite name (pause or resume) and it
        // is added to buttons by hand.
        game.pauseButton = Child("Pause", gameScreen).AddComponent<Image>();
        game.pauseButton.sprite = game.pauseSprite = new Sprite { name = "pause" };
        game.resumeSprite = new Sprite { name = "resume" };
        buttons.Add((game.pauseButton.gameObject, game.PauseToggle));
        Transform pausePanel = Hidden(game.pausePanel = Child("PausePanel", gameScreen));
        Button("Resume", pausePanel, game.PauseToggle);
        Button("Menu", pausePanel, () => { game.PauseOff(); game.GoToMainScreen(); });

        Transform win = Hidden(game.winScreen = Child("WinScreen", root));
        GameObject winCircle = Child("WinCircle", win);
        (game.winCircle = winCircle.AddComponent<PlayerCircle>()).circle = Child("Circle", winCircle.transform).AddComponent<Image>();
        Label("TimeIsUp", win, "TimeIsUp");
        Button("Again", win, game.GoToGameSettings);
        Button("Menu", win, game.GoToMainScreen);

        Transform tutorialScreen = Hidden(game.tutorialScreen = Child("TutorialScreen", root));
        var tutorial = tutorialScreen.gameObject.AddComponent<TutorialManager>();
        tutorial.mainScreen = game.mainScreen;
        tutorial.screens = new RectTransform[3];
        for (int i = 0; i < 3; i++)
            tutorial.screens[i] = (RectTransform)Label("Page" + (i + 1), tutorialScreen, "Tutorial" + (i + 1)).transform;
        tutorial.Reset(); // the first page at 0, the others at Screen.width * 2
        Button("Next", tutorialScreen, tutorial.NextScreen);

        Transform promo = Hidden(game.promoScreen = Child("PromoScreen", root));
        Label("Promo", promo, "Promo");
        Button("Back", promo, game.GoToMainScreen);

        // Sends Awake and OnEnable down every active branch, object by object in component order;
        // the Start messages follow on the next Engine.Step.
        scene.SetActive(true);
    }

    static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// Deactivates the object and returns its transform, so a screen field can be assigned and used
    /// as a parent in one expression.
    /// </summary>
    static Transform Hidden(GameObject go)
    {
        go.SetActive(false);
        return go.transform;
    }

    // A Text, localized when id is given.
    static Text Label(string name, Transform parent, string id)
    {
        Text text = Child(name, parent).AddComponent<Text>();
        // The id is the key the LocalizedElement looks up; Button passes the object's own name,
        // e.g. Play.
        if (id != null) text.gameObject.AddComponent<LocalizedElement>().element = id;
        return text;
    }

    static GameObject Button(string name, Transform parent, Action click)
    {
        GameObject go = Label(name, parent, name).gameObject;
        buttons.Add((go, click));
        return go;
    }

    // A whole-number slider with its value Text.
    static Slider Slide(string name, Transform parent, float min, float max, Action changed)
    {
        GameObject go = Child(name, parent);
        Slider slider = sliders[name] = go.AddComponent<Slider>();
        slider.minValue = min;
        slider.maxValue = max;
        slider.wholeNumbers = true;
        // Setting value before the listener is added means the move to min calls nothing; with min
        // 0 the value already equals the starting 0, and the setter returns early.
        slider.value = min;
        // The value Text starts as min, e.g. 2 for Players.
        go.AddComponent<Text>().text = min.ToString();
        // The handler takes no argument, so the new value is dropped here.
        slider.onValueChanged.AddListener(v => changed());
        return slider;
    }
}
