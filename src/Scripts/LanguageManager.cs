/*
 * Loads the localisation XML from the Resources asset "lang" into a static document and serves
 * strings by id for the current language. On first run the language comes from the system
 * language; otherwise it comes from the saved "lang" preference, and the choice is written back to
 * preferences. ChangeLanguage switches the static language, swaps the logo and makes each active
 * LocalizedElement reload its text.
 */
using System.Xml;
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

public class LanguageManager : MonoBehaviour {

    public enum Lang {en,ru}

    private static Lang _currentLang = Lang.en;
    public static Lang currentLang
    {
        get { return _currentLang;}
        set { _currentLang = value;}
    }

    /// <summary>
    /// The document is static so the static Text lookup can use it, and isLoaded tells
    /// LocalizedElement that it has been filled.
    /// </summary>
    private static XmlDocument root = new XmlDocument();
    public static bool isLoaded = false;

    private TextAsset file;

    public Sprite logoRu;
    public Sprite logoEn;

    public Image logoImage;

    // Use this for initialization
    void Awake () {
        file = (TextAsset)Resources.Load("lang", typeof(TextAsset));
        root.LoadXml(file.text);
        isLoaded = true;

        if (!PlayerPrefs.HasKey("lang"))
            currentLang = SetFirstLanguage();
        else
            currentLang = Lang.en;

        // A saved value overrides the language just chosen, and Enum.Parse throws if the stored
        // string is not a Lang name.
        if (PlayerPrefs.HasKey("lang"))
            currentLang = (Lang)System.Enum.Parse(typeof(Lang), PlayerPrefs.GetString("lang"));
        else
            PlayerPrefs.SetString("lang", currentLang.ToString());

        LogoLocalize(currentLang.ToString());
    }

    public string GetLocale()
    {
        return currentLang.ToString();
    }

    Lang SetFirstLanguage()
    {
        // Russian, Ukrainian and Belarusian systems start in Russian, and any other system starts
        // in English.
        if (Application.systemLanguage == SystemLanguage.Russian ||
            Application.systemLanguage == SystemLanguage.Ukrainian ||
            Application.systemLanguage == SystemLanguage.Belarusian)
            return Lang.ru;
        return Lang.en;
    }

    //Меняет лого (русское на английское)
    void LogoLocalize(string lang)
    {
        if (lang == Lang.ru.ToString())
            logoImage.sprite = logoRu;
        if (lang == Lang.en.ToString())
            logoImage.sprite = logoEn;
    }

    public void ChangeLanguage(string lang)
    {
        currentLang = (Lang)System.Enum.Parse(typeof(Lang), lang);
        LogoLocalize(lang);
        // FindObjectsOfType returns only active objects, so inactive elements catch up in their
        // own OnEnable.
        LocalizedElement[] localizedElements = FindObjectsOfType<LocalizedElement>();
        foreach (LocalizedElement l in localizedElements)
        {
            l.RefreshLocale();
        }

        PlayerPrefs.SetString("lang", currentLang.ToString());
    }

    //Получение строки 
    public static string Text(string id)
    {
        // For the id "menu" in English this selects languages/string[@id='menu']/text[@lang='en'].
        // The match is returned upper-cased, and a missing node gives the literal "Not found".
        string searchingNodeText = "languages/string[@id='" + id + "']/text[@lang='" + _currentLang.ToString() + "']";
        XmlNode node = root.SelectSingleNode(searchingNodeText);
        if (node != null)
            return node.InnerText.ToUpper();
        else
            return "Not found";
    }
}
