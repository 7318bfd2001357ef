using System;

[Serializable]
public class MapScale : UnityEngine.MonoBehaviour
{
	public virtual void Start()
	{
		float f = (float)UnityEngine.Screen.width / UnityEngine.Screen.height;
		if (UnityEngine.Mathf.Approximately(f, 16F / 9F))
		{
			return;
		}
		float scale = f / (16F / 9F);
		this.transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
	}
}
