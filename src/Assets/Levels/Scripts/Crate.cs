/*
 * Breaks a crate into its child pieces on collision or trigger entry, scattering each piece with
 * random velocity and spin, destroying the pieces after one second and the crate at once.
 */
using UnityEngine;

[System.Serializable]
public class Crate : MonoBehaviour
{
	public Vector3 direction;
	public bool breakable;
	public AudioClip sound;
	private GameObject gameController;

	public Crate ()
	{
		direction = new Vector3 (20, 10, 0);
		breakable = true;
	}

	public virtual void Start ()
	{
		gameController = GameObject.FindGameObjectWithTag ("GameController");
	}
	
	public virtual void OnCollisionEnter (Collision other)
	{
		if (breakable || other.collider.CompareTag ("AI"))
			Break ();
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		// Slow down on enter
		if (other.rigidbody)
			other.rigidbody.velocity = other.rigidbody.velocity * 0.1f;
		
		Break ();
	}
	
	public virtual void Break ()
	{
		// Break all child objects into pieces
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild (i);
			child.rigidbody.isKinematic = false;
			child.rigidbody.velocity = direction + (Random.insideUnitSphere * 10);
			child.rigidbody.angularVelocity = Random.onUnitSphere * 100;
			Destroy (child.gameObject, 1);
		}
			
		// Destroy current parent object
		transform.DetachChildren ();
		
		// The sound is optional; without one the crate breaks silently.
		if (sound)
			gameController.audio.PlayOneShot( sound );
			
		Destroy (gameObject);
	}
}
