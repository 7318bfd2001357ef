using UnityEngine;

[System.Serializable]
public class CharacterSelectBG : MonoBehaviour
{
	public virtual void Start ()
	{
		float ratio = UnityScript.Lang.UnityBuiltins.parseFloat (Screen.width) / UnityScript.Lang.UnityBuiltins.parseFloat (Screen.height);
		float scaleFactor = ratio * UnityScript.Lang.UnityBuiltins.parseFloat (transform.localScale.z);
		
		Vector3 bgScale = transform.localScale;
		bgScale.x = scaleFactor;
		transform.localScale = bgScale;
	}
}
