/*
 * Handles the player falling out of the level: it notifies the player and the main camera, may
 * spawn an effect, plays a sound, then after two seconds reloads the current level with a
 * quick-restart flag set.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Fallout : MonoBehaviour
{
	public AudioClip sound;
	public GameObject prefab;
	private GameObject gameController;

	public virtual void Start ()
	{
		gameController = GameObject.FindGameObjectWithTag ("GameController");
	}

	public virtual IEnumerator OnTriggerEnter (Collider other)
	{
		if (other.CompareTag ("Player")) {
			PlayerController pc = (PlayerController)other.GetComponent (typeof(PlayerController));
			// A player already dead sets off nothing.
			if (pc && pc.GetIsDead ())
				yield break;
			other.SendMessage ("FallOut");
			Camera.main.SendMessage ("FallOut");
			if (prefab)
				Instantiate (prefab, other.transform.position, Quaternion.identity);
			gameController.audio.PlayOneShot (sound);
			yield return new WaitForSeconds (2);
			PlayerPrefs.SetInt ("QuickRestart", 1);
			Application.LoadLevel (Application.loadedLevel);
		}
	}
}
