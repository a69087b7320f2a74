/*
 * Each frame this puts the room camera back to the pose recorded in Start. It then orbits the
 * camera around the world origin about the back axis by an angle that depends on the last vertical
 * value passed to SetDeltaVertical. Last, it adds a small yaw from the device tilt. Start must run
 * before Update, because it caches the camera under the first child and the cat transform at the
 * fourth child's first child. OnEnable replays the cat idle animation from the third enable
 * onward.
 */
using UnityEngine;

public class CRoomItem : MonoBehaviour {

	[SerializeField] private Vector2 yMinMax = new Vector2(-80, 1600);
	[SerializeField] public Vector2 upDownMinMax = new Vector2(0, 0);

	public float extraYAngle;
	public int genID;

	// cache set
    private Transform roomCam;
	private Transform bigCatTrans;
	private Vector3 baseRoomPos;
	private Vector3 baseBigCatPos;
	private Vector3 baseRoomAngle;
	private Vector3 baseBigCatAngle;


	private Vector3 deltaPos;
	private float halfH;
	private float curYAngle;
    private int enableCount;

	// Use this for initialization
	void Start () {
			roomCam = transform.GetChild(0).GetComponentInChildren<Camera> ().transform;
			bigCatTrans = transform.GetChild (3).GetChild (0);
			baseRoomAngle = roomCam.transform.eulerAngles;
			baseBigCatAngle = bigCatTrans.eulerAngles;
			baseRoomPos = roomCam.transform.position;
			baseBigCatPos = bigCatTrans.position;
			curYAngle = baseRoomAngle.y;
			// Half the span of yMinMax, which is 840 with the defaults.
			halfH = (yMinMax.y - yMinMax.x) / 2;
	}

	public void SetDeltaVertical(Vector3 pos){
		this.deltaPos = pos;
	}

	// Update is called once per frame
	void Update () {

			float deltaY = this.deltaPos.y;
			// Maps the vertical value into yMinMax and clamps it to 0..1. With the defaults, 760
			// gives (760 + 80) / 1680 = 0.5, so the orbit angle is halfway between upDownMinMax.x
			// and upDownMinMax.y.
			float ratio = (deltaY - yMinMax.x) / (yMinMax.y - yMinMax.x);
			if (ratio > 1) {
				ratio = 1;
			} else if (ratio < 0) {
				ratio = 0;
			}

			// Starting again from the cached pose each frame stops the RotateAround and Rotate
			// calls from adding up over frames.
			roomCam.transform.position = baseRoomPos;
			roomCam.transform.eulerAngles = baseRoomAngle;
			roomCam.transform.RotateAround (Vector3.zero, Vector3.back, upDownMinMax.x + ratio * (upDownMinMax.y - upDownMinMax.x));
			// Lerp(0, b, 0.1) is b * 0.1, so the result equals acceleration.x in degrees. A tilt
			// of 0.3 gives a 0.3 degree yaw.
			this.extraYAngle = Mathf.Lerp (0.0f, Input.acceleration.x * 10, 0.1f);
			if (Mathf.Abs(extraYAngle) > Mathf.Epsilon) {
				Debug.Log ("extraYAngle = " + extraYAngle);
				roomCam.transform.Rotate (Vector3.down, this.extraYAngle);
			}


	}

    private void OnEnable()
    {
        ++enableCount;
        Animator animCat = transform.GetChild(3).GetComponentInChildren<Animator>();
        // The count rises on every enable, so the idle animation is forced only on the third
        // enable and after.
        if(enableCount > 2 && animCat != null)
        {
            animCat.Play("anim_cat_idle");
        }
    }


}
