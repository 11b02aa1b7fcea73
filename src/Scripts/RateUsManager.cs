/*
 * Shows a rating prompt until the user answers it either way. Both buttons store "Rate" as 1, and
 * after that ShowRatePanel leaves the object inactive.
 */
using UnityEngine;

public class RateUsManager : MonoBehaviour {

    private bool isNotDecline = true;

	// Use this for initialization
	void Awake () {
        if (PlayerPrefs.HasKey("Rate"))
        {
            if (PlayerPrefs.GetInt("Rate") == 1)
            {
                isNotDecline = false;
            }
            else
            {
                isNotDecline = true;
            }
        }
        
    }

    public void ShowRatePanel()
    {
        // The preference is read again here because it may have changed since Awake. Without the
        // key, the flag keeps its last value.
        if (PlayerPrefs.HasKey("Rate"))
        {
            if (PlayerPrefs.GetInt("Rate") == 1)
            {
                isNotDecline = false;
            }
            else
            {
                isNotDecline = true;
            }
        }
        if (isNotDecline)
            gameObject.SetActive(true);
    }

    public void LikeApp()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);

        PlayerPrefs.SetInt("Rate", 1);

        gameObject.SetActive(false);
    }

    public void DontLikeApp()
    {
        PlayerPrefs.SetInt("Rate", 1);

        gameObject.SetActive(false);
    }
}
