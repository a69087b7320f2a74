/*
 * Writes a given message into a TextMeshPro label and can later hide its own GameObject.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CUiAchievementUnlock : MonoBehaviour {
	public TextMeshProUGUI desc;

	public void SetInfo(string sInfo){
		Debug.Log ("CUiAchievementUnlock::SetInfo -- " + sInfo);
		desc.text = sInfo;
	}

	public void DisableObject(){
		Debug.LogWarning ("CUiAchievementUnlock::DisableObject");
		// Deactivating the GameObject also hides all of its child objects.
		this.gameObject.SetActive (false);
	}
}
