/*
 * Bobs the object within a third of a unit of its starting height each frame; Float and FlyAway
 * are coroutines for a wider bob and for climbing away.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Plane : MonoBehaviour
{
	private float startY;

	public virtual void Start ()
	{
		startY = transform.position.y;
	}

	public virtual void Update ()
	{
		float newY = startY + Mathf.Sin (Time.time) / 3;
		Vector3 newPos = transform.position;
		newPos.y = newY;
		transform.position = newPos;
	}

	public virtual IEnumerator Float ()
	{
		float speed = 0;
		float amplitude = 0;
		
		while (true) {
			speed = 2;
			amplitude = 2.5f;
			float newY = startY + amplitude * Mathf.Sin (speed * Time.time);
			
			Vector3 tempPos = transform.position;
			tempPos.y = newY;
			transform.position = tempPos;
			yield return null;
		}
	}

	public virtual IEnumerator FlyAway ()
	{
		float speed = 0;
		
		while (true) {
			// Speed ramps up by 100 per second and reaches its cap of 100 after one second.
			speed = Mathf.Clamp (speed + Time.deltaTime * 100, 0, 100);
			transform.Translate (Vector3.up * speed * Time.deltaTime);
			yield return null;
		}
	}
}
