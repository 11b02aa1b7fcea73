/*
 * Deactivates its own object whenever the referenced PremiumManager reports premium, checking both
 * in Start and each time the object is enabled.
 */
using UnityEngine;

public class PremiumPromoElement : MonoBehaviour {

    public PremiumManager premManager;

    public bool isPremiumVisible;

    // Use this for initialization
    void Start () {
        Debug.Log(premManager.GetPremiumState());
        if (premManager.GetPremiumState())
        {
            gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        Debug.Log(premManager.GetPremiumState());
        if (premManager.GetPremiumState())
        {
            gameObject.SetActive(false);
        }
    }
}
