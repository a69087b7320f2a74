/*
 * Declares an about popup that adds nothing beyond CPopup.
 */
using UnityEngine;

public class CUiAbout : CPopup {

}
