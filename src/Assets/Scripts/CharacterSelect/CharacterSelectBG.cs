/*
 * Sets the x scale to the screen aspect ratio times the z scale. For example, 16:9 with z 1 gives
 * about 1.78.
 */
using UnityEngine;

[System.Serializable]
public class CharacterSelectBG : MonoBehaviour
{
	public virtual void Start ()
	{
		float ratio = (float)Screen.width / Screen.height;
		float scaleFactor = ratio * transform.localScale.z;
		
		Vector3 bgScale = transform.localScale;
		bgScale.x = scaleFactor;
		transform.localScale = bgScale;
	}
}
