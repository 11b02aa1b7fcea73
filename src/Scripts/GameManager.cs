/*
 * Runs a timed, turn-based party game. InitializeGame builds one colored circle per player around
 * mainCircle, loads the letter and task lists for the current locale, and waits for a first press.
 * Each NextTurn call shows a random letter, and a random task at game start and round ends, then
 * the Wait coroutine counts down before ChangePlayer highlights a random player who has not gone
 * this round and PlayerTurnTime counts down their answer time. The steps share playersTurned,
 * gameState and the turnTimeTimer enumerator; once every player has gone, a new round starts with
 * less turn time. A timer that runs out opens the win screen in that player's color, and the other
 * methods switch screens or pause via Time.timeScale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using DG.Tweening;
using UnityEngine.SceneManagement;

/// <summary>
/// GameSettingsManager fetches this with GetComponent, so both must sit on the same GameObject.
/// </summary>
public class GameManager : MonoBehaviour {

    public int waitingTime = 5; //Пауза перед началом нового круга в секундах
    public int turnTime = 10; //Время на текущий ход в секундах
    /// <summary>
    /// AnotherRound never lets the result drop below 3 seconds.
    /// </summary>
    public int turnTimeDelta = 1; //Каждый круг игроков, время хода будет уменьшаться на эту величину
    public Color[] playerColors; //Цвета игроков
    public Color[] playerColorsStrings; //Цвета игроков
    public RectTransform playerCircle;   //Игровой объект игрока
    public RectTransform mainCircle; //Основной круг на который ставятся игроки

    /// <summary>
    /// Indices here match playersTurned, points and playerColors.
    /// </summary>
    private List<Player> players; //Список игроков

    public int currentRound = 1;
    /// <summary>
    /// Stays -1 until the first ChangePlayer, so PlayerTurnTime must not run before a player is
    /// chosen.
    /// </summary>
    public int playerTurn = -1; //Номер игрока, чей ход сейчас
    public Text roundText; //Надпись обозначающая текущий раунд
    public Text taskText; //Надпись на которой пишется советы+сами советы
    public Text alphabetText; //Надпись на которой выводятся буквы алфавита
    public Text timerText; //Время ответа
    public AdvacedSettingsManager advSettingManager; //Доп настройки
    public List<int> points;

    public List<string> alphabetList; //Список букв алфавита
    public List<string> taskList; //Список задач-заданий

    /// <summary>
    /// Zero-based count of completed rounds; the label shows roundCount + 1.
    /// </summary>
    private int roundCount;
    public int[] playersTurned; //Массив индексов, где индекс-игрок, а число - ходил он или нет, 0-не ходил, 1-походил
    /// <summary>
    /// Set when the game screen is left; PlayerTurnTime checks it each second to stop without
    /// declaring a result.
    /// </summary>
    private bool goToWinScreen;

    /// <summary>
    /// start before the first press, waiting during the countdown, turn while a player answers;
    /// NextTurn ignores presses while waiting.
    /// </summary>
    private GameState gameState;
    /// <summary>
    /// Kept so NextTurn can stop the running answer timer when the player taps before time runs
    /// out.
    /// </summary>
    IEnumerator turnTimeTimer;

    private string appKey = "YOUR_APP_KEY";

    //Объекты всех экранов//////////////////////////////
    public GameObject mainScreen;
    public GameObject gameSettingsScreen;
    public GameObject advancedSettingsScreen;
    public GameObject gameScreen;
    public GameObject winScreen;
    public GameObject tutorialScreen;
    public GameObject promoScreen;
    public RateUsManager rateUsManager;
    public PlayerCircle winCircle;
    public LanguageManager langManager;
    public PremiumManager premiumManager;

    /////////////////////////////////////////////////////

    private bool pause;

    public Image pauseButton;
    public Sprite pauseSprite;
    public Sprite resumeSprite;

    public GameObject pausePanel;


    //Инициализирует новую игру
    public void InitializeGame(int playersCount)
    {

        Advertisement.Initialize("YOUR_GAME_ID");

        roundCount = 0;
        advSettingManager.OnTurnTimeChange(); //Время хода снова берется с ползунка
        goToWinScreen = false;
        // Ends countdowns left over from a previous game.
        StopAllCoroutines();
        gameState = GameState.start; //Блок начинается с "Старта"
        mainScreen.SetActive(false);
        gameSettingsScreen.SetActive(false);
        gameScreen.SetActive(true);
        // Resets Time.timeScale to 1 so a game begun after a pause is not frozen.
        PauseOff();

        taskText.text = LanguageManager.Text("PressToStart").ToUpper();
        alphabetText.text = string.Empty;
        timerText.text = string.Empty;
        roundText.text = LanguageManager.Text("Round").ToUpper() + " " + 1;

        // Gives NextTurn an enumerator to pass to StopCoroutine on the first press, before any
        // timer has started.
        turnTimeTimer = PlayerTurnTime();

        alphabetList = GetAlphabet();
        taskList = GetTask();

        // Circles from the previous game are destroyed before the list is rebuilt.
        if (players != null)
            for (int i = 0; i < players.Count; i++)
                Destroy(players[i].circle.gameObject);
        players = new List<Player>();

        points = new List<int>();

        for (int i = 0;i <playersCount; i++)
        {
            RectTransform nPlayer = Instantiate(playerCircle);
            // playerColors needs at least playersCount entries.
            players.Add(nPlayer.GetComponent<PlayerCircle>().init(playerColors[i]));
            points.Add(0);
        }

        // All zeros means nobody has gone yet this round.
        playersTurned = new int[GetPlayersCount()];

        SetPositions();
    }

    //Регулирует следующий ход и состояние игры
    public void NextTurn()
    {
        // Seeds from the millisecond part of the clock, a value from 0 to 999.
        UnityEngine.Random.InitState(DateTime.Now.Millisecond);
        //Таймер текущего хода останавливается
        StopCoroutine(turnTimeTimer);

        //СТАДИЯ ИГРЫ- ХОД
        if (gameState == GameState.turn)
        {
            // Every finished turn gets a new starting letter.
            ChangeAlphabet();
            // Removes the highlight from the player who just answered.
            players[playerTurn].circle.GetComponent<PlayerCircle>().TurnOff();

            // When everyone has gone, the round ends: a new letter replaces the one just chosen, a
            // new task is drawn, and playersTurned is cleared so ChangePlayer has players left to
            // pick.
            if (checkAllTurned())
            {
                AnotherRound();
                ChangeAlphabet();
                ChangeTask();
                playersTurned = new int[GetPlayersCount()];
            }
            // Wait sets gameState to waiting before its first yield, so the start check below does
            // not also fire on this call.
            StartCoroutine(Wait());
        }

        //СТАДИЯ ИГРЫ- СТАРТ
        if (gameState == GameState.start)
        {
            // The first press after InitializeGame picks the opening letter and task.
            ChangeAlphabet();
            ChangeTask();
            StartCoroutine(Wait());
        }
    }

    //Каждый раунд сложность повышается за счет уменьшения игрового времени
    private void AnotherRound()
    {
        roundCount++;
        roundText.text = LanguageManager.Text("Round").ToUpper() + " " + (roundCount + 1);
        // With turnTime 10 and delta 1, rounds give 9, 8, … and turnTime holds at 3 from the
        // eighth round on.
        turnTime -= turnTimeDelta;
        if (turnTime < 3)
            turnTime = 3;
    }

    //Проверка- выбрал ли каждый игрок карточку
    bool checkAllTurned()
    {
        // Any entry other than 1 counts as not yet gone; the result is true only when none remain.
        int notTurnedCount = 0;
        for (int k = 0; k < GetPlayersCount(); k++)
        {
            if (playersTurned[k] != 1)
                notTurnedCount++;
        }

        if (notTurnedCount == 0) return true;
        else return false;
    }

    //Корутина обратного отчета
    IEnumerator Wait()
    {
        // Remembers which state started the countdown, while waiting makes NextTurn ignore
        // presses.
        GameState tempState = gameState;
        gameState = GameState.waiting;
        
        int time = 0; 

        if (tempState == GameState.start)
        {
            time = waitingTime;
        }
        if (tempState == GameState.turn)
        {
            time = waitingTime; 
        }
        // White marks the countdown; PlayerTurnTime recolors the timer for the answering player.
        timerText.color = Color.white;

        // With waitingTime 5 this shows 5, 4, 3, 2, 1, one per second of scaled time, so a pause
        // freezes it.
        for (int i = 0; i < time; i++)
        {
            timerText.text = (time - i).ToString();
            yield return new WaitForSeconds(1);
        }
        gameState = GameState.turn;

        // A finished iterator cannot be restarted, so a new one is made; its body first runs at
        // StartCoroutine, after ChangePlayer has set playerTurn.
        turnTimeTimer = PlayerTurnTime();

        if (tempState == GameState.start)
        {
            ChangePlayer();
            StartCoroutine(turnTimeTimer);
        }
        if (tempState == GameState.turn)
        {
            ChangePlayer();
            StartCoroutine(turnTimeTimer);
        }
    }

    //Корутина игрового времени
    IEnumerator PlayerTurnTime()
    {
        // Tints the timer with the answering player's color.
        timerText.color = players[playerTurn].color;

        for (int i = 0; i < turnTime; i++)
        {
            // Leaving the game stops the countdown early.
            if (goToWinScreen)
                break;
            timerText.text = (turnTime - i).ToString();
            yield return new WaitForSeconds(1);
        }

        // If time ran out while the game was still on, the current player's index goes to
        // GoToWinScreen.
        if (!goToWinScreen)
            GoToWinScreen(playerTurn);

        StopAllCoroutines();

    }

    //Выбор задачи
    public void ChangeTask()
    {
        // The int Range excludes its upper bound, so any index from 0 to Count - 1 can come up.
        taskText.text = taskList[UnityEngine.Random.Range(0, taskList.Count)].ToUpper();
    }

    //Выбор стартовой буквы
    public void ChangeAlphabet()
    {
        alphabetText.text = alphabetList[UnityEngine.Random.Range(0, alphabetList.Count)].ToUpper();
    }

    //Выбор нового игрока (который еще не выбирал карточку в этом раунде)
    public void ChangePlayer()
    {
        // Draws random indices until one has not gone this round; with 4 players and 3 done, each
        // draw has a 1 in 4 chance. It ends because playersTurned is always fresh or cleared when
        // everyone has gone.
        int tempPlayerTurn = UnityEngine.Random.Range(0, GetPlayersCount());

        while (playersTurned[tempPlayerTurn] == 1)
        {
            tempPlayerTurn = UnityEngine.Random.Range(0, GetPlayersCount());
        }
        
        playersTurned[tempPlayerTurn] = 1; //Ставим объявленному игроку в массив playersTurned значение "Походил" -> 1

        Debug.Log(tempPlayerTurn);

        players[tempPlayerTurn].circle.GetComponent<PlayerCircle>().TurnOn();
        playerTurn = tempPlayerTurn;
        
    }

    //загружаем алфавит
    public List<string> GetAlphabet()
    {
        // Loads a text resource named by the locale and splits it on newlines, one letter per
        // line.
        var res = Resources.Load("alphabet/alphabet_" + langManager.GetLocale()) as TextAsset;
        return new List<string>(res.ToString().Split('\n'));
    }

    //загружаем задания
    public List<string> GetTask()
    {
        // Same as GetAlphabet, one task per line.
        var res = Resources.Load("category/basic_" + langManager.GetLocale()) as TextAsset;
        return new List<string>(res.ToString().Split('\n'));
    }

    public int GetPlayersCount()
    {
        return players.Count;
    }

    //Размещение игроков по кругу
    void SetPositions()
    {
        // With 4 players, 360 / 4 = 90 degrees between circles, in radians.
        float angle = 360 / (GetPlayersCount()) * Mathf.Deg2Rad;
        // Starts at the top of the circle; adding the step each time places players
        // counterclockwise.
        float angleCurrent = Mathf.PI/2;
        foreach (Player p in players)
        {
            p.circle.parent = mainCircle;
            p.circle.localScale = new Vector2(1, 1);
            // Circles sit on the edge of mainCircle, half its width from the center.
            float radius = mainCircle.rect.width / 2;
            p.circle.anchoredPosition = new Vector2(Mathf.Cos(angleCurrent) * radius, Mathf.Sin(angleCurrent) * radius);
            angleCurrent += angle;
        }
    }

    public void GoToGameSettings()
    {
        mainScreen.SetActive(false);
        gameSettingsScreen.SetActive(true);
        gameScreen.SetActive(false);
        winScreen.SetActive(false);
        advancedSettingsScreen.SetActive(false);

        // Counts visits to the settings screen across sessions.
        if (PlayerPrefs.HasKey("GameCount"))
            PlayerPrefs.SetInt("GameCount", PlayerPrefs.GetInt("GameCount") + 1);
        else
            PlayerPrefs.SetInt("GameCount", 1);

        // The rating panel appears from the fourth visit on.
        if (PlayerPrefs.GetInt("GameCount") >= 4)
            rateUsManager.ShowRatePanel();
    }

    public void GoToTutorial()
    {
        mainScreen.SetActive(false);
        gameSettingsScreen.SetActive(false);
        gameScreen.SetActive(false);
        tutorialScreen.SetActive(true);
        winScreen.SetActive(false);
    }

    public void GoToPromoScreen()
    {
        mainScreen.SetActive(false);
        gameSettingsScreen.SetActive(false);
        advancedSettingsScreen.SetActive(false);
        winScreen.SetActive(false);
        gameScreen.SetActive(false);
        promoScreen.SetActive(true);
    }

    public void GoToMainScreen()
    {
        promoScreen.SetActive(false);
        mainScreen.SetActive(true);
        gameSettingsScreen.SetActive(false);
        gameScreen.SetActive(false);
        tutorialScreen.SetActive(false);
        winScreen.SetActive(false);
        // Tells a running turn timer to stop without opening the win screen.
        goToWinScreen = true;
    }

    public void GoToAdvancedSettingsScreen()
    {
        gameSettingsScreen.SetActive(false);
        advancedSettingsScreen.SetActive(true);
    }

    public void GoToWinScreen(int winner)
    {
        // Premium users skip the ad.
        if (!premiumManager.GetPremiumState())
            Advertisement.Show();

        goToWinScreen = true;
        StopAllCoroutines();
        mainScreen.SetActive(false);
        gameSettingsScreen.SetActive(false);
        gameScreen.SetActive(false);
        winScreen.SetActive(true);

        // The winning circle takes the color of the player at index winner.
        winCircle.SetColor(players[winner].color);
    }

    public void PauseToggle()
    {
        pause = !pause;
        pausePanel.SetActive(pause);
        if (pause)
        {
            // timeScale 0 stalls every WaitForSeconds countdown in this class until resumed.
            Time.timeScale = 0;
            pauseButton.sprite = resumeSprite;
        }
        else
        {
            pauseButton.sprite = pauseSprite;
            Time.timeScale = 1;
        }
    }

    public void PauseOff()
    {
        pause = false;
        pausePanel.SetActive(pause);
        pauseButton.sprite = pauseSprite;
        Time.timeScale = 1;
    }

    /// <summary>
    /// Stages cycle start, then waiting, then turn, then waiting again after each NextTurn.
    /// </summary>
    private enum GameState
    {
        start,
        waiting,
        turn
    }
}

/// <summary>
/// Pairs a player's color with the RectTransform of their circle on the board.
/// </summary>
public class Player
{
    public Color color;
    public RectTransform circle;

    public Player(Color color, RectTransform circle)
    {
        this.color = color;
        this.circle = circle;
    }
}
