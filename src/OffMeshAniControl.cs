/*
 * Holds Inspector-set move type, target, animation, entry flag and waypoints; it has no behaviour
 * of its own.
 */
using UnityEngine;
using UnityEngine.AI;

public class OffMeshAniControl : MonoBehaviour
{
	public NavMoveType moveType;

	public Transform moveTarget = null;

	public Animation anim;

	public bool isEnter = false;

	public Transform[] MoveWayPoints;
}
