/*
 * Grows the object from zero scale and spins it about z at 250 degrees per second after ScaleUp;
 * ScaleDown shrinks it back.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class LightSpin : MonoBehaviour
{
	private Vector3 target;
	
	public virtual void Start ()
	{
		transform.localScale = Vector3.zero;
		StartCoroutine(UpdateLoop());
	}

	public virtual IEnumerator UpdateLoop ()
	{
		while(true)
		{
			yield return null;
			// Stays idle while fully hidden and not asked to grow, so no spin runs.
			if(transform.localScale == Vector3.zero && target == Vector3.zero)
			{
				continue;
			}
			transform.Rotate(Vector3.forward * 250 * Time.deltaTime);
			transform.localScale = Vector3.Lerp(transform.localScale, target, Time.deltaTime * 10);
		}
	}

	public virtual void ScaleUp ()
	{
		target = Vector3.one;
	}

	public virtual void ScaleDown ()
	{
		target = Vector3.zero;
	}
}
