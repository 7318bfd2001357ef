/*
 * Detaches the object from its parent on start and then follows the former parent's position at a
 * fixed offset each frame.
 */
using UnityEngine;

[System.Serializable]
public class LandingText : MonoBehaviour
{
	private Transform followTarget;
	private Vector3 offset;

	public virtual void Start ()
	{
		followTarget = transform.parent;
		transform.parent = null;
		offset = transform.position - followTarget.position;
	}

	public virtual void Update ()
	{
		transform.position = followTarget.position + offset;
	}
}
