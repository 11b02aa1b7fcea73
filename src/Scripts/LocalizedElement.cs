/*
 * Fills the Text on the same object with the localized string for element and remembers which
 * language it used, so re-enabling refetches the string only after the language has changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedElement : MonoBehaviour {

    public string element;

    private Text text;

    private string currentLang;

    // Use this for initialization
    void Start () {
        text = GetComponent<Text>();
        text.text = LanguageManager.Text(element);

        currentLang = LanguageManager.currentLang.ToString();
    }

	void OnEnable () {
        // Skipped until Start has found the Text and the XML is loaded.
        if (LanguageManager.isLoaded && text)
        {
            if (LanguageManager.currentLang.ToString() != currentLang)
            {
                currentLang = LanguageManager.currentLang.ToString();
                text.text = LanguageManager.Text(element);
            }
        }
    }

    public void RefreshLocale()
    {
        currentLang = LanguageManager.currentLang.ToString();
        text.text = LanguageManager.Text(element);
    }
}
