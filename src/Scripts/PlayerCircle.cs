/*
 * Controls one player's colored circle. init tints it, caches its Animator and wraps it in a
 * Player, while TurnOn and TurnOff set the animator's TurnOn flag and resize the circle to mark
 * the active player.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCircle : MonoBehaviour {

    public Image circle;

    Animator anim;

    public float scaleModifier = 1.5f;

    public Player init(Color color)
    {
        circle.color = color;
        // anim is only set here, so init must run before TurnOn or TurnOff.
        anim = GetComponent<Animator>();
        return new Player(color, transform.GetComponent<RectTransform>());
    }

    public void SetColor(Color color)
    {
        circle.color = color;
    }

    public void TurnOn()
    {
        anim.SetBool("TurnOn", true);
        // Enlarges the active circle, by 1.5 times unless changed.
        transform.localScale = new Vector2(scaleModifier, scaleModifier);
    }

    public void TurnOff()
    {
        anim.SetBool("TurnOn", false);
        transform.localScale = new Vector2(1, 1);
    }
}
