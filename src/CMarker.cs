/*
 * A waypoint on a cat path that sets the animation and duration for reaching it and for idling
 * there.
 */
using UnityEngine;

public class CMarker : MonoBehaviour {

	public enum CatAnimType {
		Idle = 0,
		Walk,
		Stand,
		Seat,
		Run,
		Jump,
		None
	}

	public CatAnimType idleAnimType;

    public int idleNumLoop;

	public float moveTime = 1f;

	public CatAnimType moveAnimType = CatAnimType.Walk;

	public float idleTime = 1f;
}
