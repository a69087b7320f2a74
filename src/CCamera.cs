/*
 * Stretches the popup background horizontally by the screen aspect ratio divided by a fixed
 * reference ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class CCamera : MonoBehaviour {

    public GameObject grayBG;    // background for popup
	void Start ()
    {
        var scale = grayBG.transform.localScale;
        scale.x = 1f * Screen.width/Screen.height / 0.5622189f;
        Debug.Log("scale = " + scale);
        grayBG.transform.localScale = scale;
	}
}
