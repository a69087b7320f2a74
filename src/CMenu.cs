/*
 * Main-menu popup that plays its own "anim_mainmenu_close" clip instead of the base close clip.
 */
using UnityEngine;
using UnityEngine.UI;

public class CMenu : CPopup {

    public override void Close()
    {
        Animator animator = transform.GetComponent<Animator>();
        if (animator != null)
        {
            animator.Play("anim_mainmenu_close");
        }
    }

}
