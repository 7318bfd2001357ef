/*
 * Ends the race on trigger entry: the player gets finish messages and starts the controller's
 * finish coroutine; any other entrant loses its collider and counts as an AI finish.
 */
using UnityEngine;

[System.Serializable]
public class FinishLine : MonoBehaviour
{
	private GameController gc;

	public virtual void Start ()
	{
		gc = (GameController)GameObject.FindGameObjectWithTag ("GameController").GetComponent (typeof(GameController));
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		if (other.CompareTag ("Player")) {
			other.SendMessage ("Finish");
			Camera.main.SendMessage ("Finish");
			gc.StartCoroutine (gc.PlayerFinished());
		} else {
			Destroy (other);
			gc.AIFinished ();
		}
	}
}
