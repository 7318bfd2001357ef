/*
 * Uniformly scales the object by its aspect ratio relative to 16:9, e.g. 4:3 gives 0.75; 16:9
 * keeps the scale.
 */
using System;

[Serializable]
public class MapScale : UnityEngine.MonoBehaviour
{
	public virtual void Start()
	{
		float aspect = (float)UnityEngine.Screen.width / UnityEngine.Screen.height;
		if (UnityEngine.Mathf.Approximately(aspect, 16F / 9F))
		{
			return;
		}
		float scale = aspect / (16F / 9F);
		this.transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
	}
}
