/*
 * An ordered list of child markers that the cat visits. Activation moves the cat to the first
 * marker and either starts an idle there or moves on. Update then alternates while the cat is
 * free: after an idle, DoMoveNext moves to the next marker, and after an arrival, the cat idles if
 * that marker's idleTime is positive. After the last marker the path reports back to the cat,
 * which deactivates it. The look-ahead marker wraps to the first one.
 */
using System.Collections.Generic;
using UnityEngine;

public class CCatPath : MonoBehaviour {
	
	private List<CMarker> listMarker;
	private int index;
	private bool active;
	private CCat catObject;
	private bool needMoveNext;

	/// <summary>
	/// Only a change to true restarts the path. Deactivating just clears the flag. SetCat and at
	/// least one marker are needed first.
	/// </summary>
	public void setActive (bool value) {
		if (active != value) {
			if (value) {
				index = 0;
				CMarker marker = listMarker [index];
				catObject.MoveOnPathStart (this, marker.transform.position);
				if (marker.idleTime > 0f) {
					CMarker nextMarker;
					if (index + 1 < listMarker.Count) {
						nextMarker = listMarker [index + 1];
					} else {
						nextMarker = listMarker [0];
					}
					catObject.DoActionEnter (marker.transform.position,
						marker.idleAnimType,
						marker.idleTime,
						nextMarker.transform.position);
					needMoveNext = true;
				} else {
					DoMoveNext ();
				}
			}
		}
		active = value;
	}

	void Awake () {
		listMarker = new List<CMarker> ();
		for (int i = 0; i < transform.childCount; ++i) {
			CMarker marker = transform.GetChild (i).GetComponent<CMarker> ();
			if(marker)
				listMarker.Add (marker);
		}
		index = 0;
	}

	void Update () {
		if (active) {
			if (catObject.IsActionFinished) {
				if (needMoveNext) {
					DoMoveNext ();
				} else {
					CMarker marker = listMarker [index];
					if (marker.idleTime > 0f) {
						CMarker nextMarker;
						if (index + 1 < listMarker.Count) {
							nextMarker = listMarker [index + 1];
						} else {
							nextMarker = listMarker [0];
						}
						catObject.DoActionEnter (marker.transform.position,
							marker.idleAnimType,
							marker.idleTime,
							nextMarker.transform.position);
						needMoveNext = true;
					} else {
						DoMoveNext ();
					}
				}
			}
		}
	}

	/// <summary>
	/// A move uses the destination marker's moveAnimType and moveTime.
	/// </summary>
	private void DoMoveNext () {
		index++;
		if (index >= listMarker.Count) {
			catObject.MoveOnPathFinished (this);
			needMoveNext = false;
			return;
		}
		CMarker marker = listMarker [index];
		CMarker nextMarker;
		if (index + 1 < listMarker.Count) {
			nextMarker = listMarker [index + 1];
		} else {
			nextMarker = listMarker [0];
		}
		catObject.DoActionEnter (marker.transform.position,
			marker.moveAnimType,
			marker.moveTime,
			nextMarker.transform.position);
		needMoveNext = false;
	}

	public void SetCat (CCat cat) {
		catObject = cat;
	}
}
