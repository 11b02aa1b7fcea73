// One test a job, through the scene that the example builds and the commands a user types.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test, so the constructor below gives every test its own
/// console capture, time scale and freshly started host.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects everything written to the console. Ad shows and opened store links appear there as
    /// bracketed lines.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        // Sets time scale to 1 so time runs at normal speed when the test begins.
        Time.timeScale = 1;
        Start("en_US.UTF-8");
    }

    /// <summary>
    /// Points PlayerPrefs at a new temp file named by a fresh GUID, so no saved language, player
    /// count or premium flag comes in from an earlier start. Calling Host.Start directly instead
    /// keeps the current file, which is how tests check what was remembered.
    /// </summary>
    static void Start(string lang)
    {
        Environment.SetEnvironmentVariable("LANG", lang);
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs"));
        Host.Start();
    }

    static string Run(params string[] commands)
    {
        // Host.Run returns null for a command it accepted, and anything else fails the test at
        // that command. The screen text after the last command is returned.
        foreach (string c in commands) Assert.Null(Host.Run(c));
        return Host.Show();
    }

    /// <summary>
    /// Single throws unless exactly one object of the type exists, so a duplicate also fails the
    /// test.
    /// </summary>
    static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>().Single(); }

    /// <summary>
    /// Reads a file from the Resources folder beside the test binaries, one entry per
    /// '\n'-separated line.
    /// </summary>
    static string[] Lines(string resource) { return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", resource)).Split('\n'); }

    /// <summary>
    /// A whole losing game as '|'-separated commands: open the play screen, start, tap, let the
    /// 5-second countdown pass, then let the turn run out.
    /// </summary>
    const string Lose = "click Play|click Start|click Tap|wait 5|wait 10";

    [Fact]
    public void StartShowsTheMainScreenInTheSystemLanguageAndSavesIt()
    {
        // A second start with a new prefs file, so the language comes from LANG and not from the
        // English start in the constructor.
        Start("ru_RU.UTF-8");
        string screen = Host.Show();
        Assert.Contains("Logo logo_ru", screen);
        Assert.Contains("[Play] ИГРАТЬ", screen);
        Assert.Equal("ru", PlayerPrefs.GetString("lang"));
        // Keeps the same prefs file, so on this start the saved "ru" must win over the English
        // LANG.
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Host.Start();
        Assert.Contains("[Play] ИГРАТЬ", Host.Show());
    }

    [Fact]
    public void LanguageChangesLabelsLogoAndTheGamesWords()
    {
        string screen = Run("click Play", "click Back", "click Russian");
        Assert.Contains("Logo logo_ru", screen);
        Assert.Contains("[Tutorial] КАК ИГРАТЬ", screen);
        Assert.Contains("[Start] НАЧАТЬ", Run("click Play"));
        var game = Find<GameManager>();
        Run("click Start", "click Tap");
        // Both lists must equal the Russian resources line for line, so the language switch also
        // swaps the game's words.
        Assert.Equal(Lines("alphabet/alphabet_ru.txt"), game.alphabetList);
        Assert.Equal(Lines("category/basic_ru.txt"), game.taskList);
        Assert.Contains(game.taskText.text, game.taskList.Select(t => t.ToUpper()));
    }

    [Fact]
    public void PlayerCountFollowsTheSliderAndIsRemembered()
    {
        string screen = Run("click Play", "slide Players 4");
        Assert.Contains("<Players> 4", screen);
        // The setup screen shows one "Circle " entry per player.
        Assert.Equal(4, Regex.Matches(screen, "Circle ").Count);
        Run("click Start");
        // Restarting without Start keeps the prefs file, so the 4 must come back from storage.
        Host.Start();
        screen = Run("click Play");
        Assert.Contains("<Players> 4", screen);
        Assert.Equal(4, Regex.Matches(screen, "Circle ").Count);
    }

    [Fact]
    public void PresetAndSlidersSetTheTimes()
    {
        var game = Find<GameManager>();
        string screen = Run("click Play", "click Advanced", "click Hard");
        Assert.Contains("<WaitingTime> 3", screen);
        Assert.Contains("<TurnTimeDelta> 4", screen);
        Assert.Contains("<TurnTime> 8", screen);
        // The Hard preset sets the game's fields as well as the sliders.
        Assert.Equal((3, 4, 8), (game.waitingTime, game.turnTimeDelta, game.turnTime));
        Assert.Contains("<TurnTime> 12", Run("slide TurnTime 12"));
        Assert.Equal(12, game.turnTime);
    }

    [Fact]
    public void AGameGoesRoundByRoundUntilATimeRunsOut()
    {
        var game = Find<GameManager>();
        Run("click Play", "slide Players 3", "click Start");
        var placed = UnityEngine.Object.FindObjectsOfType<PlayerCircle>().Where(p => p.transform.parent == game.mainCircle).ToArray();
        Assert.Equal(3, placed.Length);
        // Players sit on a circle of radius 200 around mainCircle. The distance is checked to 3
        // decimal places.
        foreach (Vector2 at in placed.Select(p => ((RectTransform)p.transform).anchoredPosition))
            Assert.Equal(200, Math.Sqrt(at.x * at.x + at.y * at.y), 3);

        // The first tap starts a 5-second countdown before any turn.
        Assert.Contains("Timer 5", Run("click Tap"));
        Assert.Contains(game.alphabetText.text, Lines("alphabet/alphabet_en.txt"));
        Assert.Contains(game.taskText.text, Lines("category/basic_en.txt").Select(t => t.ToUpper()));
        var turned = new System.Collections.Generic.HashSet<int>();
        for (int turn = 0; turn < 3; turn++)
        {
            // On turn 0 the countdown is still running, so a wait is enough. Later turns begin
            // with a tap. Each turn shows one x1.5 mark, a 10-second timer, round 1 and a player
            // who has not had a turn yet.
            string screen = Run(turn == 0 ? "wait 0" : "click Tap", "wait 5");
            Assert.Single(Regex.Matches(screen, "x1.5"));
            Assert.Contains("Timer 10", screen);
            Assert.Contains("Round ROUND 1", screen);
            Assert.True(turned.Add(game.playerTurn));
        }
        // Once all three players have had a turn, round 2 begins with the timer at 9 instead of
        // 10.
        Assert.Contains("Timer 9", Run("click Tap", "wait 5"));
        Assert.Contains("Round ROUND 2", Host.Show());

        // Ten more seconds run out the round-2 turn. The current player's color goes to the win
        // circle and an ad is written to the console.
        string end = Run("wait 10");
        Assert.Contains("TimeIsUp", end);
        Assert.Equal(game.playerColors[game.playerTurn], game.winCircle.circle.color);
        Assert.Contains("[an ad is shown]", output.ToString());
        // Playing again starts with a 10-second timer again.
        Assert.Contains("Timer 10", Run("click Again", "click Start", "click Tap", "wait 5"));
    }

    [Fact]
    public void PauseStopsTheTimer()
    {
        // After 5 seconds of countdown and 2 seconds of a 10-second turn, the timer shows 8.
        Assert.Contains("Timer 8", Run("click Play", "click Start", "click Tap", "wait 5", "wait 2"));
        // While paused, 5 seconds pass without the timer moving, and the pause button reads
        // resume.
        string screen = Run("click Pause", "wait 5");
        Assert.Contains("Timer 8", screen);
        Assert.Contains("[Pause] resume", screen);
        Assert.Contains("Timer 7", Run("click Resume", "wait 1"));
    }

    [Fact]
    public void TutorialSlidesItsPagesAndReturns()
    {
        Assert.Contains("Page1", Run("click Tutorial"));
        // Pages slide over time, so Page1 is gone only after the wait.
        string screen = Run("click Next", "click Next", "wait 1");
        Assert.Contains("Page2", screen);
        Assert.DoesNotContain("Page1", screen);
        Assert.Contains("Page3", Run("click Next", "wait 1"));
        // Next on the last page leads back to the main screen.
        Assert.Contains("[Play]", Run("click Next"));
    }

    [Fact]
    public void RateUsShowsOnTheFourthVisitOnly()
    {
        // There is no Like button on the first three visits to the play screen. The fourth visit
        // shows it.
        Assert.DoesNotContain("[Like]", Run("click Play", "click Back", "click Play", "click Back", "click Play", "click Back"));
        Assert.Contains("[Like]", Run("click Play"));
        // Once Like is clicked, the button stays hidden on later visits, and the store page for
        // this app's identifier is opened.
        Assert.DoesNotContain("[Like]", Run("click Like", "click Back", "click Play"));
        Assert.Contains("[open market://details?id=" + Application.identifier + "]", output.ToString());
    }

    [Fact]
    public void PremiumHidesThePromoAndTheAds()
    {
        Assert.Contains("[Premium]", Host.Show());
        Run(Lose.Split('|'));
        Assert.Contains("[an ad is shown]", output.ToString());

        Find<PremiumManager>().SetPremium();
        // The premium flag is saved at once, as a tab-separated key and value in the prefs file.
        Assert.Contains("Premium\t1", File.ReadAllText(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")));
        // The promo goes away after a short time step, not during the call itself.
        Assert.DoesNotContain("[Premium]", Run("wait 0.1"));
        // Clears earlier console text so that only an ad from the next game would be counted.
        output.GetStringBuilder().Clear();
        Assert.Contains("TimeIsUp", Run(Lose.Split('|')));
        Assert.DoesNotContain("[an ad is shown]", output.ToString());
    }

    [Fact]
    public void OurNewGameOpensTheOtherAppsPage()
    {
        Run("click OurNewGame");
        Assert.Contains("[open market://details?id=com.meldalio.projectopener]", output.ToString());
    }

    [Fact]
    public void RulesTheJobsRestOn()
    {
        var game = Find<GameManager>();
        Run("click Play", "click Advanced", "click Hard", "click Back", "click Start", "click Tap");
        string countdown = Host.Show();
        // A tap during the countdown leaves the screen unchanged.
        Assert.Equal(countdown, Run("click Tap"));
        // Four waits of 3 seconds, the Hard waiting time, each followed by a tap. Afterwards the
        // turn time stands at 3.
        for (int turn = 0; turn < 4; turn++) Run("wait 3", "click Tap");
        Assert.Equal(3, game.turnTime);

        // An unknown text id yields "Not found" rather than an error.
        Assert.Equal("Not found", LanguageManager.Text("NoSuchId"));
    }
}
