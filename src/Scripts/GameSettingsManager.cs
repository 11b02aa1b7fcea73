/*
 * Drives the player-count screen. Start creates six hidden preview circles in the game's player
 * colors, and the slider shows as many of them as the chosen count. StartGame hands that count to
 * the GameManager on the same object and saves it as LastPlayerCount, which Start puts back on the
 * slider at the next launch.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettingsManager : MonoBehaviour {

    public Slider playerSlider; //Ползунок для выбора числа игроков
    public Text numberText; //Вывод числа игроков в строке
    public RectTransform circleObject; //Кружок-игрок
    public RectTransform circleParent;//Круг на котором находяться игроки

    RectTransform[] circles;
    GameManager game;

    // Use this for initialization
    void Start () {
        game = GetComponent<GameManager>();
        // Six previews, so playerColors needs at least six entries.
        circles = new RectTransform[6];
        for (int k = 0; k < 6; k++)
        {
            RectTransform circle = Instantiate(circleObject);
            circle.SetParent(circleParent);
            circle.localScale = new Vector2(1, 1);
            circle.GetComponent<PlayerCircle>().SetColor(game.playerColors[k]);
            circle.gameObject.SetActive(false);
            circles[k] = circle;
        }
        // Shows two circles before any saved count is restored.
        PlayerCirclesPreview(2);
        if (PlayerPrefs.HasKey("LastPlayerCount"))
            playerSlider.value = PlayerPrefs.GetInt("LastPlayerCount");
    }

    public void StartGame()
    {
        game.InitializeGame((int)playerSlider.value);
        PlayerPrefs.SetInt("LastPlayerCount", (int)playerSlider.value);
        PlayerPrefs.Save();
    }

    void PlayerCirclesPreview(int players)
    {
        int i = 0;
        foreach (RectTransform r in circles)
        {
            // For 3 players, circles 0 to 2 are shown and 3 to 5 hidden.
            if (i < players)
                r.gameObject.SetActive(true);
            else
                r.gameObject.SetActive(false);
            i++;
        }
    }

    public void OnValueChange()
    {
        int numb = (int)playerSlider.value;
        numberText.text = numb.ToString();
        PlayerCirclesPreview(numb);
    }
}
