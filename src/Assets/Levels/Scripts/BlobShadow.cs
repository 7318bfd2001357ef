/*
 * Keeps a shadow at a fixed offset from its original parent without inheriting that parent's
 * rotation, by unparenting it and copying the position every frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BlobShadow : MonoBehaviour
{
	private Transform player;
	private Vector3 offset;
	private Transform myTransform;
		
	public virtual void Awake ()
	{
	}
	
	public virtual IEnumerator Start ()
	{
		yield return new WaitForSeconds(0.1f);
		myTransform = transform;
		player = myTransform.parent;
		myTransform.parent = null;
		offset = myTransform.position - player.position;
		StartCoroutine( UpdatePos() );
	}
	
	public virtual IEnumerator UpdatePos () {
		while (true) {
			myTransform.position = player.position + offset;
			yield return null;
		}
	}
}
