/*
 * Pulses the material's alpha between 0 and 0.5 while the renderer is enabled, e.g. 0.25 when the
 * sine is 0.
 */
using System;

[Serializable]
public class LevelFlash : UnityEngine.MonoBehaviour
{
	public virtual void Update()
	{
		if (this.renderer.enabled)
		{
			float alpha = UnityEngine.Mathf.Clamp((UnityEngine.Mathf.Sin(UnityEngine.Time.time * 3) + 1) * 0.25f, 0F, 0.5F);
			UnityEngine.Color c = this.renderer.material.color;
			c.a = alpha;
			this.renderer.material.color = c;
		}
	}
}
