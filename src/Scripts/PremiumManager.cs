/*
 * Tracks whether full access was bought, reading the "Premium" preference on Awake, where only a
 * stored 1 counts. SetPremium stores 1, saves it and reloads scene 0, so objects start again with
 * the new state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PremiumManager : MonoBehaviour {

    private bool isPremium = false;           //Флаг премиум статуса

    void Awake()
    {
        if (PlayerPrefs.HasKey("Premium") && PlayerPrefs.GetInt("Premium") == 1)
        {
            isPremium = true;
        }
        InitializePromo();
    }

    void InitializePromo()
    {
    }

    //Возвращает true, если куплен полный доступ
    public bool GetPremiumState()
    {
        return isPremium;
    }

    //Делает пользователя премиал
    public void SetPremium()
    {
        PlayerPrefs.SetInt("Premium", 1);
        PlayerPrefs.Save();
        isPremium = true;
        InitializePromo();

        SceneManager.LoadScene(0);
    }

}
