/*
 * Localizes a Text or TextMeshProUGUI by looking up textID in the TextManager and applying a case
 * style. Each live instance is kept in a static list so UpdateAllText can refresh all of them at
 * once.
 */
using UnityEngine;
using System.Threading;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

// add this to status bar UI
// use key text to call textAssets
// send signal to UI when changing under cases
public class CDynamicText : MonoBehaviour {
	public string textID;

	public enum CaseType {
		Orginal,
		Upper,
		Lower,
		Title
	};	

	public CaseType textCaseType;
	
	public delegate void PostProcessing();
	/// <summary>
	/// Invoked at the end of each UpdateText call with a non-empty textID, even when the object has
	/// no text component.
	/// </summary>
	public PostProcessing postProcessingHandler; // declare your own delegate and connect to this reference
	
	private static List<CDynamicText> listDynamicText = new List<CDynamicText>();

	void Awake() {
		listDynamicText.Add(this);
	}

	// Use this for initialization
	void Start () {
		UpdateText();
	}

	void OnDestroy() {
		listDynamicText.Remove(this);
	}

	public void SetTextID(string id) {
		// Null or empty ids and the id already set are ignored, so repeated calls do no extra
		// lookup.
		if(string.IsNullOrEmpty(id) || string.Compare(textID, id) == 0)
			return;
		
		this.textID = id;
		UpdateText();
    }

	public void UpdateText() {
		if(string.IsNullOrEmpty(textID)) return;
		
		TextManager textManager = SystemController.instance.GetTextManager();
		TextManager.Text	text = textManager.GetText(this.textID);

		Text uiText = GetComponent<Text>();
		TextMeshProUGUI txtMeshText = GetComponent<TextMeshProUGUI>();
		if(uiText != null || txtMeshText != null) {
			string t = textID;
			// When the id has no entry, the id itself is displayed.
			if(text != null) {
				t = text.ToString(textManager.currentLanguage);
			}
			
			switch (textCaseType) {
			case CaseType.Upper: 
				t = t.ToUpper(); 
				break;
				
			case CaseType.Lower: 
				t = t.ToLower();
				break;
				
			case CaseType.Title: 
				// Title case follows the current thread culture, and .NET leaves words that are
				// already all capitals unchanged.
				t = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(t);
				break;
				
			default:
				break;
			}
			
			if (uiText != null) {
				uiText.text = t;
			}
			
			if(txtMeshText != null) {
				txtMeshText.text = t;
			}
		}
		
				
		if(postProcessingHandler != null) {
			postProcessingHandler();
		}
	}

	public static void UpdateAllText() {
		foreach (CDynamicText txt in listDynamicText) {
			// Unity's null check skips instances whose object has been destroyed but not yet
			// removed from the list.
			if(txt != null) txt.UpdateText();
		}

	}
}
