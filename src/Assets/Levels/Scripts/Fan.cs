/*
 * Pushes rigidbodies staying in the trigger along the fan's up axis, only the player by default,
 * and lets the fan's audio be muted.
 */
using UnityEngine;

[System.Serializable]
public class Fan : MonoBehaviour
{
	public float force;
	public bool playerOnly;

	public Fan ()
	{
		force = 100;
		playerOnly = true;
	}
	
	public virtual void OnTriggerStay (Collider other)
	{
		if (playerOnly && !other.CompareTag ("Player"))
			return;
		
		Rigidbody rb = other.rigidbody;
		
		if (rb)
			rb.AddForce (transform.up * force);
	}
	
	public virtual void MuteSound (bool b)
	{
		if (audio)
			audio.mute = b;
	}
}
