/*
 * Drives a camera that follows the object tagged Player. At start it raycasts the floor layer to
 * place itself and pans on its own in real time, with LateUpdate held off by stopMovement, until
 * RaceStart stops all coroutines, snaps it behind the player and resumes following. While
 * following, it pulls back in z as the player's horizontal speed grows and leads the motion by a
 * smoothed velocity offset. When volcanoEffects is set, a repeating coroutine shakes it and plays
 * particles. Finish switches to a closer chase view and FallOut freezes it.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class CamFollow : MonoBehaviour
{
	public LayerMask floorLayer;
	public float panSpeed = 10;
	private GameObject objectToFollow;
	/// <summary>
	/// Base offset from the player, added each frame before the speed offset; its x of 0.55 matches
	/// the minimum lead SlowPan keeps.
	/// </summary>
	private Vector3 origOffset = new Vector3(0.55f, 1.32f, -7.88f);	
    private float maxZ = -10;
	private float minZ = -19;
    private float zMultiplier = 0.8f;		
	private Vector3 speedOffset;
	private Rigidbody rb; 
	private bool isFinished = false;
	private bool stopMovement = false;	
	private Transform myTransform;
	private Vector3 originPosition;
	private Quaternion originRotation;
	private Quaternion saneRotation;
	
	//Volcano Stuff
	[HideInInspector]
	public bool doShake = false;
	public bool volcanoEffects = false;
	private bool rotateBack = false;
	public float shake_decay = 0.005f;
	public float shake_intensity = 0.2f;
	public ParticleSystem lavaParticles;
	public ParticleSystem smokeParticles;
	
	public virtual void StartShakeCoroutine()
	{
		StartCoroutine(ShakeCoroutine());
	}
	
	// Volcano Shake
	public virtual IEnumerator ShakeCoroutine()
	{
		while(true)
		{
			shake_intensity = 0.06f;
			shake_decay = 0.001f;
			doShake = true;
			if(lavaParticles)
				lavaParticles.Play();
			if(smokeParticles)
				smokeParticles.Play();
			
			// The integer overload excludes the upper bound, so the next shake starts 20 to 24
			// seconds later.
			int randomDelay = UnityEngine.Random.Range(20,25);
			GameObject.FindGameObjectWithTag("Music").SendMessage("ShakeSound");
			Debug.Log("Shaking time! "+randomDelay+shake_intensity);
			// Particles stop three seconds into each cycle, while the shake itself decays frame by
			// frame.
			Invoke("StopParticles",3);
			yield return new WaitForSeconds(randomDelay);
		}
	}
	
	public virtual void StopParticles()
	{
		if(lavaParticles)
			lavaParticles.Stop();
		if(smokeParticles)
			smokeParticles.Stop();
	}
	
	public virtual void Awake()
	{
		myTransform = transform;
	}
	
	public virtual void Start()
	{
		gameObject.camera.transparencySortMode = TransparencySortMode.Orthographic;
		objectToFollow = GameObject.FindGameObjectWithTag("Player");
		rb = objectToFollow.rigidbody;
		Vector3 startPosition = myTransform.position;
		startPosition.z = -10;
		myTransform.position = startPosition;
		StartCoroutine("SlowPan");
	}

	public virtual void LateUpdate ()
	{
		if(stopMovement)
			return;
		
		if(isFinished)
		{
			myTransform.position = Vector3.Lerp(myTransform.position, objectToFollow.transform.position + new Vector3(0, 1.5f, -6), Time.deltaTime * 1.5f);
			float desiredY =  Mathf.Lerp(myTransform.position.y, objectToFollow.transform.position.y + 1.5f, Time.deltaTime * 4);
			Vector3 finishedPosition = myTransform.position;
			finishedPosition.y = desiredY;
			myTransform.position = finishedPosition;
		}
		else
		{
			//Volcano shake
			if(shake_intensity > 0 && doShake)
			{
				transform.position = myTransform.position + UnityEngine.Random.insideUnitSphere * shake_intensity;
				transform.rotation = new Quaternion(
					myTransform.rotation.x + UnityEngine.Random.Range(-shake_intensity,shake_intensity) * 0.1f,
					myTransform.rotation.y + UnityEngine.Random.Range(-shake_intensity,shake_intensity) * 0.1f,
					myTransform.rotation.z + UnityEngine.Random.Range(-shake_intensity,shake_intensity) * 0.1f,
					myTransform.rotation.w + UnityEngine.Random.Range(-shake_intensity,shake_intensity) * 0.1f);
				shake_intensity -= shake_decay;
				if(shake_intensity <= 0)
				{
					// Once decayed, later frames slerp the rotation back toward saneRotation,
					// which RaceStart captured.
					rotateBack = true;
				}
			}
			else
			{
				if(rotateBack == true)
					transform.rotation = Quaternion.Slerp(transform.rotation,saneRotation,Time.deltaTime);
				if(transform.rotation == saneRotation)
					rotateBack = false;
			}
			
			// While time is paused, following is skipped and the camera keeps its last position.
			if(Time.timeScale == 0)
				return;
			
			float planeVelocityMagnitude = new Vector2(rb.velocity.x, 0).magnitude;
			// Example: horizontal speed 5 gives -10 - 4 = -14; speed 12 gives -19.6, which clamps
			// to -19.
			float desiredZ = Mathf.Clamp(maxZ - (planeVelocityMagnitude * zMultiplier), minZ, maxZ);			
			desiredZ = Mathf.Lerp(myTransform.position.z, desiredZ, Time.deltaTime * 1.5f);			
			float xSpeedOffset = Mathf.Clamp(rb.velocity.x, -7, 8);			
			float ySpeedOffset = Mathf.Clamp((rb.velocity.y * 0.5f) + 2, -4.5f, 2);
			speedOffset.x = Mathf.Lerp(speedOffset.x, xSpeedOffset, Time.deltaTime * 1.5f);
			speedOffset.y = Mathf.Lerp(speedOffset.y, ySpeedOffset, Time.deltaTime);
			myTransform.position = objectToFollow.transform.position + origOffset + speedOffset;
			// Subtracting a tenth of a negative z raises the camera, so at z -14 it moves up 1.4.
			myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y - desiredZ * 0.1f, desiredZ);
		}
	}

	public virtual void Finish()
	{
		isFinished = true;
	}
	
	public virtual void FallOut()
	{
		stopMovement = true;
	}

	public virtual void RaceStart()
	{
		StopAllCoroutines();
		stopMovement = false;
		myTransform.position = objectToFollow.transform.position + origOffset;
		saneRotation = transform.rotation;
		// This evaluates to -8, which clamps to -10, so the race begins at the nearest zoom.
		float desiredZ = Mathf.Clamp(maxZ * zMultiplier, minZ, maxZ);
		myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y - desiredZ * 0.1f, desiredZ);
		if(volcanoEffects)
			Invoke("StartShakeCoroutine",1);
	}

	public virtual IEnumerator SlowPan ()
	{
		// Keeps LateUpdate from moving the camera, so the pan controls it until RaceStart.
		stopMovement = true;
		Vector3 target = myTransform.position;
		target.z = -10;
		float realTimeDelta = 0.0f;
		float lastUpdate = 0.0f;
		RaycastHit hit;

		// First probe casts from 50 units above, down 100, to place the camera 3.44 above the
		// floor at z -15.
		if(Physics.Raycast(new Vector3(myTransform.position.x - 3, myTransform.position.y + 50, 0), -Vector3.up, out hit, 100, floorLayer))
		{
			target = hit.point;
			target.z = -15;
			target=target + new Vector3(0, 3.44f, 0);
			myTransform.position = target;
		}
		lastUpdate = Time.realtimeSinceStartup;
		while(true)
		{
			realTimeDelta = Time.realtimeSinceStartup - lastUpdate;
			lastUpdate = Time.realtimeSinceStartup;
			if(Physics.Raycast(new Vector3(myTransform.position.x - 3, myTransform.position.y + 10, 0), -Vector3.up, out hit, 20, floorLayer))
			{
				target = hit.point;
				target.z = -10;
				target=target + new Vector3(0, 3.44f, 0);
			}
			else
			{
				// When no floor is found, the camera keeps panning left on real time, so it still
				// moves when timeScale is 0.
				target.x = target.x - realTimeDelta * panSpeed;
			}
			// The pan never goes past 0.55 to the right of the player, so it ends at the player.
			if(target.x < objectToFollow.transform.position.x + 0.55f)
				target.x = objectToFollow.transform.position.x + 0.55f;
			myTransform.position = Vector3.MoveTowards(myTransform.position, target, realTimeDelta * panSpeed);
			yield return null;
		}
	}
}
