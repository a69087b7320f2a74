/*
 * Debug overlay that stays active only when SystemController.IS_DEBUG is set. Every ten frames it
 * writes the build version and the average fps over those frames, measured in real time, into the
 * Text on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CTestFPS : MonoBehaviour {
	private float lastTime;
	private int count;

	// Use this for initialization
	void Start () {
			
			gameObject.SetActive (SystemController.IS_DEBUG);
			if (this.gameObject.activeInHierarchy == true) {
				this.Reset ();
			}
	}

	private void Reset(){
		this.lastTime = Time.realtimeSinceStartup;
		this.count = 0;
	}
	
	// Update is called once per frame
	void Update () {
		count++;
		if (count >= 10) {
			// Ten frames in 0.2 real seconds gives 50.
			float fps = ((float)count) / (Time.realtimeSinceStartup - lastTime);
			string sDebug = "Build " + Application.version + " - fps = " + Mathf.RoundToInt(fps).ToString();
			GetComponent<Text>().text = sDebug;
			this.Reset ();
		}
	}
}
