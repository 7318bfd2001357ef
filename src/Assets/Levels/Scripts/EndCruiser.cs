/*
 * Bobs the object within a third of a unit of its starting height; SailOff, once started, moves it
 * downward, accelerating by 0.7 per second up to 5.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EndCruiser : MonoBehaviour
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
	
	public virtual IEnumerator SailOff ()
	{
		float speed = 0;
		while (true) {
			speed = Mathf.Clamp (speed + Time.deltaTime * 0.7f, 0, 5);
			transform.Translate (Vector3.down * speed * Time.deltaTime);
			yield return null;
		}
	}
}
