/*
 * Sets the object's local x scale to the screen aspect divided by 3:2 at start; e.g. 16:9 gives
 * about 1.185.
 */
using System;
using UnityEngine;

[Serializable]
public class BGScale : MonoBehaviour
{
	public virtual void Start()
	{
		float backgroundNormalAspect = (float)Screen.width / Screen.height;
		
		if (Mathf.Approximately(backgroundNormalAspect, 3.0f/2.0f))
		{
			return;
		}
		
		float wrongToRightFactor = backgroundNormalAspect/(3.0f/2.0f);
	
		Vector3 scale = transform.localScale;
		scale.x = wrongToRightFactor;
		transform.localScale = scale;
	}
}
