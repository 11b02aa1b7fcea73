/*
 * Slides tutorial screens with DOTween. Reset parks screen 0 at the origin and the rest two screen
 * widths to the right, and each NextScreen moves the current screen two widths left and the next
 * one to the origin in 0.7 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class TutorialManager : MonoBehaviour {
    public GameObject mainScreen;
    public RectTransform[] screens;
    public int current = 0;

    bool inAction;

    public void Reset()
    {
        current = 0;

        screens[0].anchoredPosition = Vector2.zero;

        for (int i = 1; i < screens.Length; i++)
        {
            screens[i].anchoredPosition = new Vector2(Screen.width * 2, 0);
        }
    }

    public void NextScreen()
    {
        if (!inAction)
        {
            // On the last screen, such as index 2 of 3, the else branch resets the screens and
            // returns to mainScreen.
            if (current < screens.Length-1)
            {
                screens[current].DOLocalMove(new Vector3(-Screen.width * 2, 0, 0),0.7f,false);

                // The incoming tween's start and completion callbacks set and clear inAction, so
                // taps during a slide are ignored.
                screens[current + 1].DOLocalMove(Vector3.zero, 0.7f, false).OnStart(StartTween).OnComplete(CompleteTween);

                current++;
            } else
            {
                Reset();
                current = 0;
                gameObject.SetActive(false);
                mainScreen.SetActive(true);
            }
        }
    }

    void StartTween()
    {
        inAction = true;
    }
    void CompleteTween()
    {
        inAction = false;
    }
}
