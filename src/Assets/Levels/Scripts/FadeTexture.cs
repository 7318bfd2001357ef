/*
 * Fades the material's alpha toward 0 while the player is inside the trigger and back toward 1
 * after it leaves.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FadeTexture : MonoBehaviour
{
	public float fadeSpeed;

	public FadeTexture ()
	{
		fadeSpeed = 5;
	}

	public virtual void OnTriggerEnter (Collider other)
	{
		if (other.CompareTag ("Player")) {
			// Stopping all coroutines first keeps FadeOut and FadeIn from fighting, since both
			// loop forever.
			StopAllCoroutines ();
			StartCoroutine ("FadeOut");
		}
	}
	
	public virtual void OnTriggerExit (Collider other)
	{
		if (other.CompareTag ("Player")) {
			StopAllCoroutines ();
			StartCoroutine ("FadeIn");
		}
	}
	
	public virtual IEnumerator FadeOut ()
	{
		while (true) {
			float alpha = renderer.material.color.a;
			// Each frame removes fadeSpeed × deltaTime of the remaining gap, 10% at 5 × 0.02, so
			// alpha nears 0 without reaching it.
			alpha = Mathf.Lerp (alpha, 0, Time.deltaTime * fadeSpeed);
			Color temp = renderer.material.color;
			temp.a = alpha;
			renderer.material.color = temp;
			yield return null;
		}
	}
	
	public virtual IEnumerator FadeIn ()
	{
		while (true) {
			float alpha = renderer.material.color.a;
			alpha = Mathf.Lerp (alpha, 1, Time.deltaTime * fadeSpeed);
			Color temp = renderer.material.color;
			temp.a = alpha;
			renderer.material.color = temp;
			yield return null;
		}
	}
}
