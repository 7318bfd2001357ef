/*
 * Launches the player along the cannon's up axis: entering the trigger snaps the player into the
 * barrel, and Fire runs at once or, with requireTap, waits for any key press while the player
 * stays kinematic and parented to the cannon.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Cannon : MonoBehaviour
{
	public AudioClip sound;
	public bool requireTap;
	public float speed;
	public ParticleSystem particles;
	private GameObject player;
	private GameObject gameController;
	private float lastFired;

	public virtual void Start ()
	{
		gameController = GameObject.FindGameObjectWithTag ("GameController");
	}
	
	public virtual void Update ()
	{
		if (player && requireTap && Input.anyKeyDown)
			StartCoroutine (Fire ());
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		// Ignore re-entry right after firing
		if (Time.time - lastFired <= 0.1f)
			return;
		
		if (other.CompareTag ("Player")) {
			lastFired = Time.time;
			player = other.gameObject;
			player.SendMessage ("SetCanDoubleJump", false);

			// Set our direction up
			player.transform.up = transform.up;
			player.transform.position = transform.position;
			
			if (requireTap == false)
				StartCoroutine (Fire ());
		else {
			// Freeze the player for firing
			player.rigidbody.isKinematic = true;
			player.transform.parent = transform;
			}
		}
	}
	
	public virtual IEnumerator Fire ()
	{
		yield return null;
		player.SendMessage ("VoiceOverLowPriority", VoiceSample.Jump);
		player.rigidbody.isKinematic = false;
		player.SendMessage ("Cannon");
		player.transform.parent = null;
		player.rigidbody.velocity = transform.up * speed;
		// Clearing player stops Update from firing again until the next capture.
		player = null;
		particles.Emit (40);
		gameController.audio.PlayOneShot (sound);
		lastFired = Time.time;
	}
}
