/*
 * Shatters a barrier when something hits it or enters its trigger, launching each child piece as a
 * physics body and then removing the parent.
 */
using UnityEngine;

[System.Serializable]
public class Barrier : MonoBehaviour
{
	public Vector3 direction;
	public bool breakable;
	private GameController gameController;

	public Barrier ()
	{
		direction = new Vector3 (20, 10, 0);
		breakable = true;
	}

	public virtual void Start ()
	{
		gameController = (GameController)GameObject.FindGameObjectWithTag ("GameController").GetComponent (typeof(GameController));
	}

	public virtual void OnCollisionEnter (Collision other)
	{
		// Unbreakable barriers still break when struck by a collider tagged "AI".
		if (breakable || other.collider.CompareTag ("AI"))
			Break ();
	}

	public virtual void OnTriggerEnter ()
	{
		Break ();
	}

	public virtual void Break ()
	{
		// Break all child objects into pieces
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild (i);
			child.rigidbody.isKinematic = false;
			// With the default direction (20, 10, 0), each piece flies off at that velocity plus a
			// random offset of up to 10.
			child.rigidbody.velocity = direction + (Random.insideUnitSphere * 10);
			child.rigidbody.angularVelocity = Random.onUnitSphere * 100;
			Destroy (child.gameObject, 1);
		}

		// Destroy current parent object
		transform.DetachChildren ();
		Destroy (collider);
		gameController.PlayBarrierSmash ();
		Destroy (gameObject);
	}
}
