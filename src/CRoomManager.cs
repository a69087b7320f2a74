/*
 * Singleton that holds the room objects of four chapters. Start hides every room, and
 * SetActiveRoomsChapter(int) shows the rooms of one chapter. A generator id maps to a room by
 * taking the chapter from CGenerator.GetChapterId and the array index from the last two digits
 * minus one. For example, an id ending in 03 picks element 2 of that chapter's array. The lookup
 * methods return a room's camera, its render texture or its cat transform, using the child layout
 * that CRoomItem expects. SetRoomDeltaH forwards a vertical value to the room's CRoomItem.
 */
using System;
using UnityEngine;

public class CRoomManager : MonoBehaviour {
	public static CRoomManager instance;

	public GameObject[] listRoomC1;
	public GameObject[] listRoomC2;
	public GameObject[] listRoomC3;
	public GameObject[] listRoomC4;

	private void Awake() {
		// Set in Awake so that other scripts can reach the manager from their own Start.
		instance = this;
	}

	// Use this for initialization
	void Start () {
		SetActiveRoomsChapter (listRoomC1, false);
		SetActiveRoomsChapter (listRoomC2, false);
		SetActiveRoomsChapter (listRoomC3, false);
		SetActiveRoomsChapter (listRoomC4, false);
	}

	void SetActiveRoomsChapter(GameObject[] listRoom, bool value){
		for (int i = 0, count = listRoom.Length; i < count; i++) {
			listRoom[i].SetActive (value);
		}
	}

	/// <summary>
	/// Hides all four chapters first, so at most one chapter's rooms stay visible.
	/// </summary>
	public void SetActiveRoomsChapter(int chapter){
		SetActiveRoomsChapter (listRoomC1, false);
		SetActiveRoomsChapter (listRoomC2, false);
		SetActiveRoomsChapter (listRoomC3, false);
		SetActiveRoomsChapter (listRoomC4, false);
		// A chapter number outside 1 to 4 leaves every room hidden.
		switch (chapter) {
		case 1:
			SetActiveRoomsChapter (listRoomC1, true); break;
		case 2:
			SetActiveRoomsChapter (listRoomC2, true); break;
		case 3:
			SetActiveRoomsChapter (listRoomC3, true); break;
		case 4:
			SetActiveRoomsChapter (listRoomC4, true); break;
		}
	}


	// Update is called once per frame
	void Update () {
		
	}


	public Texture GetGeneratorTexture(int genId){
		RenderTexture genTexture = null;
		Camera roomCam = null;
		int chapter = CGenerator.GetChapterId (genId);
		// genId % 100 - 1: an id ending in 01 gives index 0. An id ending in 00 gives -1, which
		// fails inside the try below.
		int index = (genId % 100) - 1;
		// A bad index is caught and logged, and the method then returns null.
		try{
			switch (chapter) {
			case 1:
				// This searches the whole room subtree for a Camera, while GetGeneratorRoomCam
				// looks only under the first child.
				roomCam = listRoomC1 [index].GetComponentInChildren<Camera> ();
				break;
			case 2:
				roomCam = listRoomC2 [index].GetComponentInChildren<Camera> ();
				break;
			case 3:
				roomCam = listRoomC3 [index].GetComponentInChildren<Camera> ();
				break;
			case 4:
				roomCam = listRoomC4 [index].GetComponentInChildren<Camera> ();
				break;
			}
		}catch( Exception e) {
			Debug.LogError ("GetGeneratorTexture -- chapter = " + chapter + ", index = " + index);
		}
		if (roomCam != null) {
			// targetTexture is null when the camera renders to the screen, so the result can be
			// null even for a valid room.
			genTexture = roomCam.targetTexture;
		}
		return genTexture;
	}

	public Camera GetGeneratorRoomCam(int genId){
		Camera roomCam = null;
		int chapter = CGenerator.GetChapterId (genId);
		int index = (genId % 100) - 1;
		try{
			switch (chapter) {
			case 1:
				roomCam = listRoomC1 [index].transform.GetChild(0).GetComponentInChildren<Camera> ();
				break;
			case 2:
				roomCam = listRoomC2 [index].transform.GetChild(0).GetComponentInChildren<Camera> ();
				break;
			case 3:
				roomCam = listRoomC3 [index].transform.GetChild(0).GetComponentInChildren<Camera> ();
				break;
			case 4:
				roomCam = listRoomC4 [index].transform.GetChild(0).GetComponentInChildren<Camera> ();
				break;
			}
		}catch( Exception e) {
			Debug.LogError ("GetGeneratorTexture -- chapter = " + chapter + ", index = " + index);
		}
		return roomCam;
	}

	public Transform GetGeneratorBigCat(int genId){
		Transform bigCatTrans = null;
		int chapter = CGenerator.GetChapterId (genId);
		int index = (genId % 100) - 1;
		try{
			switch (chapter) {
			case 1:
				// Same path as bigCatTrans in CRoomItem.Start: the fourth child's first child.
				bigCatTrans = listRoomC1 [index].transform.GetChild(3).GetChild(0);
				break;
			case 2:
				bigCatTrans = listRoomC2 [index].transform.GetChild(3).GetChild(0);
				break;
			case 3:
				bigCatTrans = listRoomC3 [index].transform.GetChild(3).GetChild(0);
				break;
			case 4:
				bigCatTrans = listRoomC4 [index].transform.GetChild(3).GetChild(0);
				break;
			}
		}catch( Exception e) {
			Debug.LogError ("GetGeneratorTexture -- chapter = " + chapter + ", index = " + index);
		}
		return bigCatTrans;
	}

	public void SetGeneratorPrefabActive(int genId, bool active){
		int chapter = CGenerator.GetChapterId (genId);
		int index = (genId % 100) - 1;
		GameObject roomObj = null;
		// No try here, so an index out of range throws to the caller.
		switch (chapter) {
		case 1:
			roomObj = listRoomC1[index].gameObject;
			break;
		case 2:
			roomObj = listRoomC2[index].gameObject;
			break;
		case 3:
			roomObj = listRoomC3[index].gameObject;
			break;
		case 4:
			roomObj = listRoomC4[index].gameObject;
			break;
		}
		// While any popup is listed, the room is forced hidden whatever the caller asked for.
		if (SystemController.listPopup.Count > 0) {
			active = false;
		}
		// Compares with activeInHierarchy, so SetActive is called only when the visible state
		// differs from the one requested.
		if (roomObj != null && roomObj.activeInHierarchy != active) {
			roomObj.SetActive (active);
		}
	}

	public void SetRoomDeltaH(int genId, Vector3 pos){
		int chapter = CGenerator.GetChapterId (genId);
		int index = (genId % 100) - 1;
		GameObject roomObj = null;
		switch (chapter) {
		case 1:
			roomObj = listRoomC1[index].gameObject;
			break;
		case 2:
			roomObj = listRoomC2[index].gameObject;
			break;
		case 3:
			roomObj = listRoomC3[index].gameObject;
			break;
		case 4:
			roomObj = listRoomC4[index].gameObject;
			break;
		}
		CRoomItem item = roomObj.GetComponent<CRoomItem> ();
		if (item != null) {
			// Stores the id on the item before it gets the new vertical value.
			item.genID = genId;
			item.SetDeltaVertical (pos);
		}
	}

}
