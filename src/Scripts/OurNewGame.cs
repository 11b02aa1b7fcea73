/*
 * Opens an app store listing through a market URL.
 */
using UnityEngine;

public class OurNewGame : MonoBehaviour {

    public void OpenApp()
    {
        Application.OpenURL("market://details?id=com.meldalio.projectopener");
    }
}
