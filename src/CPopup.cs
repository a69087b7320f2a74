/*
 * Base popup that keeps SystemController.listPopup in step with visibility: showing adds the popup
 * once, and hiding removes it. Close only starts a closing animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CPopup : MonoBehaviour
{
    public virtual void SetActive(bool v)
    {
        gameObject.SetActive(v);

        int index = SystemController.listPopup.IndexOf(this);
        if (v && index < 0)
        {
            SystemController.listPopup.Add(this);
        }
        else if (!v)
        {
            SystemController.listPopup.Remove(this);
        }
    }

    public virtual bool GetActive()
    {
        // Uses activeInHierarchy, so a popup under an inactive parent reports false.
        return gameObject.activeInHierarchy;
    }

    public virtual void Close()
    {
        Animator animator = transform.GetComponent<Animator>();
        if (animator != null)
        {
            animator.Play("anim_ResetPopup_close");
        }
    }

  
    IEnumerator ClosePopup()
    {
        // Waits 0.6 s of scaled time, then hides the popup through SetActive so the registry is
        // updated.
        yield return new WaitForSeconds(0.6f);
        SetActive(false);
        Debug.Log("ClosePopup");
    }
}
