using UnityEngine;
using UnityEngine.UI;

public class CMenu : CPopup {

    public override void Close()
    {
        Animator animArena = transform.GetComponent<Animator>();
        if (animArena != null)
        {
            animArena.Play("anim_mainmenu_close");
        }
    }

}
