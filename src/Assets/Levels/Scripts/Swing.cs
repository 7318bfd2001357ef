/*
 * A swing's rigidbody stays kinematic until something enters its trigger. An AI entry only frees
 * it. A player entry also frees it and can pass the player's speed on. It then parents the player
 * to the swing, makes the player kinematic, sends it a Swing message, and pulls it into place each
 * frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Swing : MonoBehaviour
{
	public bool AISwing;
	public bool inheritSpeed;
	public int inheritSpeedPercentage;

	public Swing ()
	{
		inheritSpeedPercentage = 100;
	}

	public virtual void Start ()
	{
		rigidbody.isKinematic = true;
		// Caps the swing's rotation at 1 radian per second.
		rigidbody.maxAngularVelocity = 1;
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		if (AISwing) {
			rigidbody.isKinematic = false;
			rigidbody.WakeUp ();
		} else if (other.CompareTag ("Player")) {
			// Don't re-enter if already part of this swing
			if (other.transform.parent == transform)
				return;
		
			rigidbody.isKinematic = false;
			rigidbody.WakeUp ();
			if (inheritSpeed) {
				if (other.transform.parent != null)
					rigidbody.velocity = (other.transform.parent.rigidbody.velocity / 100) * inheritSpeedPercentage;
				else
					rigidbody.velocity = other.rigidbody.velocity;
			}
			other.transform.parent = transform;
			other.rigidbody.isKinematic = true;
			other.SendMessage ("Swing");
			StartCoroutine (SmoothSnapPlayer (other.transform));
		}
	}
	
	public virtual IEnumerator SmoothSnapPlayer (Transform player)
	{
		// The loop stops once the player is given a different parent.
		while (player.parent == transform) {
			// At 60 fps each frame covers about a third of the remaining distance to 2 units below
			// the pivot.
			player.localPosition = Vector3.Lerp (player.localPosition, -Vector3.up * 2, Time.deltaTime * 20);
			player.transform.up = Vector3.Lerp (player.transform.up, transform.up, Time.deltaTime * 6);
			yield return null;
		}
	}
}
