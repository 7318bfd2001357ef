/*
 * When the player enters falling faster than 22, makes the target's collider a trigger and removes
 * this collider.
 */
using UnityEngine;

[System.Serializable]
public class SpeedGate : MonoBehaviour
{
	public GameObject target;

	public virtual void OnTriggerEnter (Collider other)
	{
		if (other.CompareTag ("Player")) {
			if (other.rigidbody.velocity.y < -22) {
				if (target && target.collider)
					target.collider.isTrigger = true;
				Destroy (collider);
			}
		}
	}
}
