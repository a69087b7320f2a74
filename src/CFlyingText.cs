/*
 * Passes an EndFlying call on to the parent object's components; without a parent, nothing
 * happens.
 */
using UnityEngine;

// attach this to a text 
public class CFlyingText : MonoBehaviour {

	public CFlyingText () {

	}
    public void EndFlying()
    {
        if (transform.parent != null)
            transform.parent.gameObject.SendMessage("EndFlying", SendMessageOptions.DontRequireReceiver);
    }
}
