/*
 * Explodes on any trigger entry, pushing every rigidbody within radius outward, spawning the
 * explosion prefab and destroying itself.
 */
using UnityEngine;

[System.Serializable]
public class TNT : MonoBehaviour
{
	public GameObject explosion;
	public float radius;
	public float power;

	public TNT ()
	{
		radius = 5.0F;
		power = 10.0F;
	}

	public virtual void Explode ()
	{
		Vector3 explosionPos = transform.position;
		Collider[] colliders = Physics.OverlapSphere (explosionPos, radius);
		
		foreach (Collider hit in colliders) {
			if (!hit)
				continue;
			if (hit.rigidbody)
				hit.rigidbody.AddExplosionForce (power, explosionPos, radius, 2.0F);
		}
		
		Instantiate (explosion, transform.position, Quaternion.identity);
		Destroy (gameObject);
	}

	public virtual void OnTriggerEnter ()
	{
		Explode ();
	}
}
