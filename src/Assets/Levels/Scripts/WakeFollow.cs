/*
 * Tracks the ship only along x and keeps the starting x offset, while y and z stay where they
 * were.
 */
using UnityEngine;

[System.Serializable]
public class WakeFollow : MonoBehaviour
{
	public Transform ship;
	private Vector3 offset;

	public virtual void Start ()
	{
		offset = transform.position - ship.position;
	}

	public virtual void Update ()
	{
		float target = offset.x + ship.position.x;
		transform.position = new Vector3 (target, transform.position.y, transform.position.z);
	}
}
