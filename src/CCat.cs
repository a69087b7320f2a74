/*
 * Moves a cat model along paths built from the CCatPath children of pathsTransform. When the cat
 * is idle and no path is running, it picks a random path once breakTime seconds have passed since
 * the last path ended. The active path then drives the cat marker by marker through DoActionEnter
 * and polls IsActionFinished. Each action lasts a fixed duration: Update advances it through
 * DoActionUpdate and snaps it to its end when the time is up. SetCatAnim maps the action types
 * onto the animator's IdleBool and WalkBool flags and its Jump trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class CCat : MonoBehaviour {
	public Transform pathsTransform;

	private List<CCatPath> listPaths;

	public Animator catAnimator;

	private CMarker.CatAnimType myState = CMarker.CatAnimType.None;
	private float startPathTime;
	private float endPathTime;
	public float breakTime = 5f;

	private bool isActionFinished = true;

	public Animator CatAnimator {
		get {
			return catAnimator;
		}
	}

	public bool IsActionFinished {
		get {
			return isActionFinished;
		}
	}

	/// <summary>
	/// A repeat of the current state is skipped, except Jump, which fires its trigger every time.
	/// Idle, Stand and Seat share the idle animation, and Walk and Run share the walk animation.
	/// </summary>
	private void SetCatAnim (CMarker.CatAnimType animType) {
		if (myState != animType || animType == CMarker.CatAnimType.Jump) {
			myState = animType;
			switch (animType) {
                case CMarker.CatAnimType.Idle:
                case CMarker.CatAnimType.Stand:
                case CMarker.CatAnimType.Seat:
                    {
                        if (catAnimator.GetBool("WalkBool"))
                            catAnimator.SetBool("WalkBool", false);
                        if (!catAnimator.GetBool("IdleBool"))
                            catAnimator.SetBool("IdleBool", true);
                        break;
                    }

                case CMarker.CatAnimType.Walk:
                case CMarker.CatAnimType.Run:
                    {
                        if (catAnimator.GetBool("IdleBool"))
                            catAnimator.SetBool("IdleBool", false);
                        if (!catAnimator.GetBool("WalkBool"))
                            catAnimator.SetBool("WalkBool", true);
                        break;
                    }

                case CMarker.CatAnimType.Jump:
                    {
                        catAnimator.SetTrigger("Jump");
                        break;
                    }
			}
		}
	}

	void Start () {
		listPaths = new List<CCatPath> ();
		// Only children that have a CCatPath are kept, and each one gets a reference back to this
		// cat.
		for (int i = 0; i < pathsTransform.childCount; ++i) {
			CCatPath path = pathsTransform.GetChild (i).GetComponent<CCatPath> ();
			if (path) {
				path.SetCat (this);
				listPaths.Add (path);
			}
		}
		startPathTime = 0;
		endPathTime = 0;
	}

	void Update () {
		if (isActionFinished) {
			// A startPathTime of 0 means no path is running. For example, if a path ends at t = 12
			// with a breakTime of 5, the next path starts after t = 17. Because endPathTime starts
			// at 0, the first path begins after 5 seconds.
			if (startPathTime <= 0f && Time.time - endPathTime > breakTime)
				DoMoveNewPath ();
		} else {
			DoActionUpdate ();
			if (Time.time - startTime >= actionDuration)
				DoActionExit ();
		}
	}

	private Vector3 startPos;
	private Vector3 endPos;
	private Vector3 lookatPos;
	private CMarker.CatAnimType actionAnimType;
	private float actionDuration;
	private float startTime;
	private float speed;
	private Vector3 center;
	private Vector3 riseRelCenter;
	private Vector3 setRelCenter;
	private Vector3 startAngle;

	/// <summary>
	/// Idle, Stand and Seat turn the cat toward the next marker, while Walk, Run and Jump face the
	/// destination.
	/// </summary>
	public void DoActionEnter (Vector3 pos, CMarker.CatAnimType animType, float duration, Vector3 nextPos) {
		startPos = transform.position;
		startTime = Time.time;
		endPos = pos;
		actionAnimType = animType;
		actionDuration = duration;
		lookatPos = endPos;
		speed = (endPos - startPos).magnitude / duration;
		startAngle = transform.eulerAngles;
		switch (animType) {
			case CMarker.CatAnimType.Idle: {
					lookatPos = nextPos;
					break;
				}

			case CMarker.CatAnimType.Walk: {
					break;
				}

			case CMarker.CatAnimType.Stand: {
					lookatPos = nextPos;
					break;
				}

			case CMarker.CatAnimType.Seat: {
					lookatPos = nextPos;
					break;
				}

			case CMarker.CatAnimType.Run: {
					break;
				}

			case CMarker.CatAnimType.Jump: {
					// The jump arcs around a center. The target is raised 2.2 units, and the
					// center is the midpoint lowered 1 unit. For example, a jump from (0,0,0) to
					// (4,0,0) gives the center (2,0.1,0), the rise offset (-2,-0.1,0) and the set
					// offset (2,2.1,0). The arc ends above endPos, and DoActionExit then places
					// the cat at endPos.
					Vector3 endPosPrj = endPos;
					endPosPrj.y += 2.2f;
					center = (startPos + endPosPrj) * 0.5f;
					center -= new Vector3 (0, 1.0F, 0);
					riseRelCenter = startPos - center;
					setRelCenter = endPosPrj - center;
					break;
				}
		}
		SetCatAnim (animType);
		isActionFinished = false;
	}

	private void DoActionUpdate () {
		try {
			// The fraction runs from 0 to the action's duration and can pass 1 on the last frame
			// before exit.
			float fraction = (Time.time - startTime) / actionDuration;
			Vector3 currentAngle = transform.eulerAngles;
			switch (actionAnimType) {
				case CMarker.CatAnimType.Idle:
				case CMarker.CatAnimType.Stand:
				case CMarker.CatAnimType.Seat: {
						transform.LookAt (lookatPos);
						// When the look target is more than 2 units above or below, the previous
						// pitch is kept so the cat does not tilt toward it.
						if (Mathf.Abs(transform.position.y - lookatPos.y) > 2  ) {
							var temp = transform.eulerAngles;
							temp.x = currentAngle.x;
							transform.eulerAngles = temp;
						}
						break;
					}

				case CMarker.CatAnimType.Walk: {
						transform.position = Vector3.Lerp (startPos, endPos, fraction);
						transform.LookAt (lookatPos);
						break;
					}

				case CMarker.CatAnimType.Run: {
						transform.position = Vector3.Lerp (startPos, endPos, fraction);
						transform.LookAt (lookatPos);
						break;
					}

				case CMarker.CatAnimType.Jump: {
						transform.position = Vector3.Slerp (riseRelCenter, setRelCenter, fraction);
						transform.position += center;
						break;
					}
			}
		} catch (System.Exception e) {
			Debug.Log ("Exception -- " + e.ToString ());
		}
	}

	public void DoActionExit () {
		transform.position = endPos;
		isActionFinished = true;
	}

	public void DoMoveNewPath () {
		if (listPaths == null || listPaths.Count <= 0) return;
		// The choice is uniform, so the same path can be chosen twice in a row.
		int idx = Random.Range (0, listPaths.Count);
		CCatPath path = listPaths [idx];
		path.setActive (true);
	}

	public void MoveOnPathStart (CCatPath catPath, Vector3 startPos) {
		// A nonzero startPathTime blocks new paths in Update. The cat is moved straight to the
		// first marker.
		startPathTime = Time.time;
		transform.position = startPos;
	}

	public void MoveOnPathFinished (CCatPath catPath) {
		// Records the end time for the break check and deactivates the path.
		startPathTime = 0f;
		endPathTime = Time.time;
		catPath.setActive (false);
	}
}
