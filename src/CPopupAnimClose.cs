/*
 * Hides the CPopup on the animated object via SetActive(false), which also unregisters it, when
 * the animator leaves the state this behaviour is attached to.
 */
using UnityEngine;

public class CPopupAnimClose: StateMachineBehaviour {

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        CPopup popup = animator.gameObject.GetComponent<CPopup>(); ;
        if (popup != null)
        {
            popup.SetActive(false);
        }
	}
}
