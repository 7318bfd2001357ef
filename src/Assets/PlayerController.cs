using UnityEngine;
using System.Collections;

/// <summary>
/// Drives a physics-based skater that moves in the X–Y plane. Update reads ground contact,
/// landings, input and animation. FixedUpdate handles speed, spin counting and extra forces. Other
/// objects trigger the rest through the public methods, such as Finish, Cannon, Swing, FallOut and
/// RacePosition.
/// </summary>
[System.Serializable]
public class PlayerController : MonoBehaviour
{
	/// <summary>
	/// Public fields that are saved on the component overwrite these defaults after construction.
	/// Private ones such as canDoubleJump and flipThreshold keep the values set here.
	/// </summary>
	public PlayerController ()
	{
		isGrounded = true;
		lastIsGrounded = true;
		// Landing thresholds in degrees, measured between the ground normal and the player's up
		// vector at touchdown.
		goodAngle = 80;
		perfectAngle = 10;
		forwardForce = 10;
		speedCap = 10;
		groundDrag = 0.3f;
		spinTorque = 90;
		canDoubleJump = true;
		canHoldJump = true;
		// Only the first airborne spin uses 180. FixedUpdate resets the threshold to 200 on every
		// grounded step and raises it to 360 after each counted flip.
		flipThreshold = 180;
	}

	public GameObject arniePrefab;
	public GameObject olofPrefab;
	public GameObject gertiePRefab;
	public Transform centerOfMass;
	public WheelCollider wheel1;
	public WheelCollider wheel2;
	bool isGrounded;
	bool lastIsGrounded;
	public float goodAngle;
	public float perfectAngle;
	int lastGroundedFrame;
	/// <summary>
	/// Landing streaks that ReportLandingAchievements checks. A bad landing resets both, and a good
	/// but imperfect landing resets only the perfect streak.
	/// </summary>
	int goodLandingCombo;
	int perfectLandingCombo;
	public ParticleSystem grindParticles;
	public ParticleSystem doubleJumpSparks;
	public ParticleSystem speedBoostParticles;
	public ParticleSystem dustParticles;
	public ParticleSystem speedLines;
	public Animation model;
	public float forwardForce;
	public float speedCap;
	public float groundDrag;
	public float jumpSpeed;
	public float spinTorque;
	/// <summary>
	/// Time of the last ground or double jump. HoldJump measures its 0.2 s spin delay and its 0.55
	/// s lift window from it.
	/// </summary>
	float jumpTime;
	bool holdingJump;
	bool canDoubleJump;
	bool canHoldJump;
	WheelHit groundHit;
	public LayerMask terrainLayer;
	/// <summary>
	/// Set from outside through SetJumpRotate. It switches touch steering off and makes held jumps
	/// spin the player instead.
	/// </summary>
	bool jumpRotate;
	bool didAFlip;
	/// <summary>
	/// Sum of angular velocity around z over each airborne physics step. It is compared against
	/// flipThreshold.
	/// </summary>
	float totalSpinAngle;
	float flipThreshold;
	int flips;
	float airTime;
	bool jumpRotateRight;
	bool isSwinging;
	GameObject gameController;
	Rigidbody myRigidbody;
	Transform myTransform;
	MovementRecorder ghostRecorder;
	float groundSpeed;
	public bool fallenOver;
	/// <summary>
	/// Counts key presses while airborne and fallen over. More than 3 triggers the recovery in
	/// OnCollisionStay.
	/// </summary>
	int tapCount;
	bool isDead;
	public AudioSource rollerSound;
	public AudioSource wheelSpinSound;
	public AudioSource gravelSound;
	public AudioSource railGrindSound;
	public AudioSource windSound;
	public AudioClip jumpSound;
	public AudioClip speedBoost;
	public AudioClip smallBoostSound;
	/// <summary>
	/// Together with lastAnimationLength, this stops Update from replacing a one-shot clip until
	/// the clip has run for its full length.
	/// </summary>
	float lastAnimationTime;
	float lastAnimationLength;
	bool didTransitionDown;
	public AbstractLeaderboard leaderboardManager;
	/// <summary>
	/// Filled in Start by Resources.LoadAll for the chosen character. VoiceOver casts the picked
	/// entry back to AudioClip.
	/// </summary>
	object[] yayVoiceSamples;
	object[] oofVoiceSamples;
	object[] grumbleVoiceSamples;
	object[] wooVoiceSamples;
	object[] fallingVoiceSamples;
	object[] imbalancedVoiceSamples;
	/// <summary>
	/// Earliest time a low-priority voice line may play again.
	/// </summary>
	float voiceTime;
	bool reported3GoodLandings;
	bool reported3PerfectLandings;
	/// <summary>
	/// Set by RacePosition. Finish plays a win animation for any value below 4.
	/// </summary>
	int racePosition;
	bool raceOver;
	
	public virtual void  Start ()
	{
		leaderboardManager = SwarmConnectLeaderboard.Instance;
		myTransform = transform;
		myRigidbody = rigidbody;
		gameController = GameObject.FindGameObjectWithTag("GameController");
		ghostRecorder = (MovementRecorder) GetComponent(typeof(MovementRecorder));
		// Both systems start playing with emission off, so later code only has to toggle
		// enableEmission.
		speedBoostParticles.enableEmission = false;
		speedBoostParticles.Play();
		grindParticles.enableEmission = false;
		grindParticles.Play();
		// A missing key reads as 0, which keeps the model already in the scene and loads the Bunny
		// voices.
		int characterSelected = PlayerPrefs.GetInt("CharacterSelected");
		if (characterSelected == 0){
			yayVoiceSamples = Resources.LoadAll("Bunny/Win", typeof(AudioClip));
			oofVoiceSamples = Resources.LoadAll("Bunny/Hurt", typeof(AudioClip));
			grumbleVoiceSamples = Resources.LoadAll("Bunny/Lose", typeof(AudioClip));
			wooVoiceSamples = Resources.LoadAll("Bunny/Jump", typeof(AudioClip));
			fallingVoiceSamples = Resources.LoadAll("Bunny/Falling", typeof(AudioClip));
			imbalancedVoiceSamples = Resources.LoadAll("Bunny/Imbalanced", typeof(AudioClip));
		} else {
			// Values 1–3 destroy the current model's parent and spawn the matching prefab as a
			// child. The Animation on its first child becomes the new model. A value outside 0–3
			// matches no branch, which leaves the existing model and all voice arrays unset.
			if (characterSelected == 1){
				Destroy(model.transform.parent.gameObject);
				GameObject madModel = (GameObject) Instantiate(arniePrefab, myTransform.position, myTransform.rotation);
				madModel.transform.parent = myTransform;
				model = madModel.transform.GetChild(0).animation;
				yayVoiceSamples = Resources.LoadAll("Octo/Win", typeof(AudioClip));
				oofVoiceSamples = Resources.LoadAll("Octo/Hurt", typeof(AudioClip));
				grumbleVoiceSamples = Resources.LoadAll("Octo/Lose", typeof(AudioClip));
				wooVoiceSamples = Resources.LoadAll("Octo/Jump", typeof(AudioClip));
				fallingVoiceSamples = Resources.LoadAll("Octo/Falling", typeof(AudioClip));
				imbalancedVoiceSamples = Resources.LoadAll("Octo/Imbalanced", typeof(AudioClip));
			} else {
				if (characterSelected == 2){
					Destroy(model.transform.parent.gameObject);
					GameObject madModel = (GameObject) Instantiate(olofPrefab, myTransform.position, myTransform.rotation);
					madModel.transform.parent = myTransform;
					model = madModel.transform.GetChild(0).animation;
					yayVoiceSamples = Resources.LoadAll("Bison/Win", typeof(AudioClip));
					oofVoiceSamples = Resources.LoadAll("Bison/Hurt", typeof(AudioClip));
					grumbleVoiceSamples = Resources.LoadAll("Bison/Lose", typeof(AudioClip));
					wooVoiceSamples = Resources.LoadAll("Bison/Jump", typeof(AudioClip));
					fallingVoiceSamples = Resources.LoadAll("Bison/Falling", typeof(AudioClip));
					imbalancedVoiceSamples = Resources.LoadAll("Bison/Imbalanced", typeof(AudioClip));
				} else {
					if (characterSelected == 3){
						Destroy(model.transform.parent.gameObject);
						GameObject madModel = (GameObject) Instantiate(gertiePRefab, myTransform.position, myTransform.rotation);
						madModel.transform.parent = myTransform;
						model = madModel.transform.GetChild(0).animation;
						yayVoiceSamples = Resources.LoadAll("Alien/Win", typeof(AudioClip));
						oofVoiceSamples = Resources.LoadAll("Alien/Hurt", typeof(AudioClip));
						grumbleVoiceSamples = Resources.LoadAll("Alien/Lose", typeof(AudioClip));
						wooVoiceSamples = Resources.LoadAll("Alien/Jump", typeof(AudioClip));
						fallingVoiceSamples = Resources.LoadAll("Alien/Falling", typeof(AudioClip));
						imbalancedVoiceSamples = Resources.LoadAll("Alien/Imbalanced", typeof(AudioClip));
					}
				}
			}
		}
		Lumos.Event("Character Selected: "+characterSelected);
		// Nothing later in this class reads the prefab references, so they are dropped once the
		// choice is made.
		arniePrefab = null;
		olofPrefab = null;
		gertiePRefab = null;
		rollerSound.volume = 0;
		// The start pose counts as a one-shot clip, so Update's animation gate waits for it to
		// finish before choosing a skating loop.
		model.Play("StartPoseTransition_Anim", PlayMode.StopAll);
		lastAnimationTime = Time.time;
		lastAnimationLength = model["StartPoseTransition_Anim"].length;
	}
	
	public virtual void  Update ()
	{
		// A kinematic body skips the frame, except while swinging, when Jump still has to be
		// reachable through GetInput.
		if (isDead) return;
		if (Time.timeScale == 0) return;
		if (myRigidbody.isKinematic && !isSwinging) return;
		
		// Only wheel1 decides whether the player is grounded.
		isGrounded = wheel1.isGrounded;
		
		if (isGrounded){
			// groundHit is refreshed only while grounded. When airborne it keeps the last contact,
			// and FixedUpdate still reads it then.
			wheel1.GetGroundHit(out groundHit);
			canHoldJump = true;
			
			// Example with speedCap 10 and groundSpeed 5: volume 0.4, pitch 0.9. Pitch reaches its
			// 1.2 cap at twice speedCap.
			rollerSound.volume = Mathf.Clamp(0.8f*(groundSpeed/speedCap), 0, 1);
			rollerSound.pitch = Mathf.Clamp(0.2f*(groundSpeed/speedCap) + 0.8f, 0.8f, 1.2f);
			wheelSpinSound.volume = rollerSound.volume;
			wheelSpinSound.pitch = rollerSound.pitch;
			// The spin sound is stopped on every grounded frame and restarted at takeoff in the
			// block below.
			wheelSpinSound.Stop();
		} else {
			CheckTerrainPenetration();
			rollerSound.volume = 0;
			railGrindSound.volume = 0;
		}
		
		// Touchdown frame. A flip onto skateable ground is rated by the tilt angle. With the
		// defaults, 5° is perfect, 45° is good and 85° is bad. A landing without a flip gives only
		// an animation, and a good one within the first 0.1 s of the level is ignored.
		if (isGrounded && !lastIsGrounded){
			if (didAFlip && !groundHit.collider.CompareTag("NoSkate")){
				if (Vector3.Angle(groundHit.normal, myTransform.up) < perfectAngle){
					PerfectLanding(true);
					goodLandingCombo++;
					perfectLandingCombo++;
					StartCoroutine(ReportLandingAchievements());
				} else {
					if (Vector3.Angle(groundHit.normal, myTransform.up) < goodAngle){
						GoodLanding(true);
						goodLandingCombo++;
						StartCoroutine(ReportLandingAchievements());
						perfectLandingCombo = 0;
					} else {
						BadLand();
						goodLandingCombo = 0;
						perfectLandingCombo = 0;
					}
				}
			} else {
				if (Vector3.Angle(groundHit.normal, myTransform.up) < goodAngle){
					if (Time.timeSinceLevelLoad > 0.1f) GoodLanding(false);
				} else BadLand();
			}
		}
		
		if (!isGrounded && lastIsGrounded){
			wheelSpinSound.Play();
		}
		// Stored after the edge checks so the next frame compares against this frame's state.
		lastIsGrounded = isGrounded;
		
		if (isGrounded){
			didTransitionDown = false;
			fallenOver = false;
			tapCount = 0;
			// On the ground the centre of mass sits one unit lower to keep the player upright. In
			// the air it is centred, so spins pivot on the body.
			centerOfMass.localPosition = new Vector3(0, -1, 0);
			myRigidbody.centerOfMass = centerOfMass.localPosition;
			// Double jump is restored only on ground facing upward, not on surfaces whose normal
			// points straight left or right.
			if (groundHit.normal != Vector3.left && groundHit.normal!= Vector3.right && groundHit.normal.y > 0){
				canDoubleJump = true;
			}
			myRigidbody.drag = groundDrag;
			// Eases the up vector toward the surface normal at a rate of 8 per second. Zeroing the
			// x and y Euler angles then leaves only roll around z, which keeps the player in the
			// play plane.
			myTransform.up = Vector3.Lerp(myTransform.up, groundHit.normal, Time.deltaTime * 8);
			
			Vector3 eulerAngles= myTransform.eulerAngles;
			eulerAngles.x = 0;
			myTransform.eulerAngles = eulerAngles;
			
			eulerAngles= myTransform.eulerAngles;
			eulerAngles.y = 0;
			myTransform.eulerAngles = eulerAngles;
			// Drive torque applies only below speedCap, before the finish, and off NoSkate
			// surfaces. Otherwise the wheels coast.
			if (!(groundSpeed >= speedCap) && !raceOver && !groundHit.collider.CompareTag("NoSkate")){
				wheel1.motorTorque = forwardForce;
				wheel2.motorTorque = forwardForce;
			} else {
				wheel1.motorTorque = 0;
				wheel2.motorTorque = 0;
			}
		} else {
			centerOfMass.localPosition = new Vector3(0, 0, 0);
			myRigidbody.centerOfMass = centerOfMass.localPosition;
			myRigidbody.drag= 0.1f;
			grindParticles.enableEmission = false;
			
			// Counts only while airborne and already fallen over, so presses during normal jumps
			// never build toward a recovery.
			if (Input.anyKeyDown && fallenOver){
				tapCount++;
			}
		}
		
		// Clearing spin on the ground leaves orientation to the Lerp above.
		if (isGrounded && !myRigidbody.isKinematic) myRigidbody.angularVelocity = Vector3.zero;
		
		// After the finish, Finish controls the body, so input and animation choice stop here.
		if (raceOver) return;
		
		if (jumpRotate){
			// With no key held in the air, the player eases upright toward an upward-facing
			// surface up to 20 units below. The higher angular drag then damps leftover spin.
			if (!isGrounded && !Input.anyKey){
				RaycastHit hit= new RaycastHit();
				if (Physics.Raycast(myTransform.position, -myTransform.up, out hit, 20, terrainLayer)){
					if (hit.normal.y > 0){
						myTransform.up = Vector3.Lerp(myTransform.up, hit.normal, Time.deltaTime * 3);
					}
				}
				myRigidbody.angularDrag= 5;
			} else myRigidbody.angularDrag= 1;
		}
		
		GetInput();
		if (!isSwinging){
			if (isGrounded){
				// Rail grinding keeps any JumpUp clip running. It swaps the roller sound for the
				// grind sound, which scales with speed the same way.
				if (groundHit.collider.CompareTag("GrindRail")){
					if (!model.IsPlaying("JumpUp_Anim")) model.Play("RailGrind_Anim");
					ghostRecorder.AddAnimation("RailGrind_Anim");
					grindParticles.enableEmission = true;
					rollerSound.volume = 0;
					railGrindSound.volume = Mathf.Clamp(0.8f*(groundSpeed/speedCap), 0, 1);
				} else {
					grindParticles.enableEmission = false;
					railGrindSound.volume = 0;
					// A new loop is chosen only after the last one-shot clip ends. Ground normal x
					// below -0.2 or above 0.2 selects the uphill or downhill variants.
					if (Time.time - lastAnimationTime > lastAnimationLength){
						if (groundHit.normal.x < -0.2f){
							// The uphill check uses speedCap + 0.5, while the others use speedCap
							// - 0.5. With speedCap 10 and groundSpeed 10.2, an uphill slope gives
							// SkateUpSlow and flat ground gives SkateStraight.
							if (groundSpeed < speedCap + 0.5f){
								model.CrossFade("SkateUpSlow_Anim");
								ghostRecorder.AddAnimation("SkateUpSlow_Anim");
							} else {
								model.Play("SkateStraight_Anim");
								ghostRecorder.AddAnimation("SkateStraight_Anim");
							}
						} else {
							if (groundHit.normal.x > 0.2f){
								if (groundSpeed < speedCap - 0.5f){
									model.CrossFade("SlowSkateStraight_Anim");
									ghostRecorder.AddAnimation("SlowSkateStraight_Anim");
								} else {
									model.CrossFade("SkateDown_Anim");
									ghostRecorder.AddAnimation("SkateDown_Anim");
								}
							} else {
								if (groundSpeed < speedCap - 0.5f){
									model.CrossFade("SlowSkateStraight_Anim");
									ghostRecorder.AddAnimation("SlowSkateStraight_Anim");
								} else {
									model.Play("SkateStraight_Anim");
									ghostRecorder.AddAnimation("SkateStraight_Anim");
								}
							}
						}
					}
				}
			} else {
				if (Time.time - lastAnimationTime > lastAnimationLength){
					// A rising player loops JumpUp. A falling one plays the down transition once,
					// whose length feeds the gate, and then the down loop. Landing clears
					// didTransitionDown.
					if (myRigidbody.velocity.y > 0){
						model.CrossFade("JumpUpLoop_Anim");
						ghostRecorder.AddAnimation("JumpUpLoop_Anim");
					} else {
						if (didTransitionDown){
							model.CrossFade("JumpDownLoop_Anim");
							ghostRecorder.AddAnimation("JumpDownLoop_Anim");
						}
						else {
							didTransitionDown = true;
							model.Play("JumpDownTransition_Anim", PlayMode.StopAll);
							ghostRecorder.AddAnimation("JumpDownTransition_Anim");
							lastAnimationTime = Time.time;
							lastAnimationLength = model["JumpDownTransition_Anim"].length;
						}
					}
				}
			}
		}
	}
	
	public virtual void  FixedUpdate ()
	{
		if (isDead) return;
		if (Time.timeScale == 0) return;
		if (myRigidbody.isKinematic) return;		
		// Keeps the body awake, so forces and contact checks continue even when it is nearly
		// still.
		if (myRigidbody.IsSleeping()) myRigidbody.WakeUp();
		// This is the full velocity magnitude, so vertical speed counts too.
		groundSpeed = myRigidbody.velocity.magnitude;
		if (groundSpeed > 30) speedLines.enableEmission = true;
		else speedLines.enableEmission = false;
		// Wind volume is 0 at speed 25, 0.5 at 35 and 1 from 45 up.
		windSound.volume = Mathf.Clamp01((groundSpeed - 25)/20);
		
		if (!isGrounded){
			// Spin is counted only at normal time scale. Example: a steady z angular velocity of
			// 10 per step needs 21 steps to pass 200, and after that 37 steps per flip past 360.
			if (Time.timeScale == 1){
				airTime += Time.deltaTime;
				totalSpinAngle += myRigidbody.angularVelocity.z;
				
				if (totalSpinAngle > flipThreshold || totalSpinAngle < -flipThreshold){
					didAFlip = true;
					totalSpinAngle = 0;
					flipThreshold = 360;
					flips++;
				}
			}
		} else {
			airTime = 0;
			totalSpinAngle = 0;
			flips = 0;
			flipThreshold = 200;
			didAFlip = false;
		}
		
		if (isGrounded && groundHit.collider){
			// On Loop surfaces the first force cancels gravity and adds 120 along the local right.
			// Every grounded step also presses the player into the surface.
			if (groundHit.collider.CompareTag("Loop")) myRigidbody.AddForce(myRigidbody.mass*-Physics.gravity + myTransform.right*120);
			myRigidbody.AddForce(-myTransform.up*200*Time.deltaTime);
		}
		// Continuous collision is used only while upright in the air, where fast motion could pass
		// through terrain.
		if (!fallenOver && !isGrounded){
			myRigidbody.collisionDetectionMode= CollisionDetectionMode.ContinuousDynamic;
		} else {
			myRigidbody.collisionDetectionMode= CollisionDetectionMode.Discrete;
		}
	}
	
	public virtual void  GetInput ()
	{
		if (fallenOver) return;
		// Desktop and editor use the Horizontal axis and the Jump button. Every other platform
		// reads touches.
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.isEditor){
			myRigidbody.AddTorque(- Vector3.forward*spinTorque*Time.deltaTime*Input.GetAxis("Horizontal"));
			if (Input.GetAxis("Horizontal") != 0) myRigidbody.angularDrag = 1; else myRigidbody.angularDrag = 5;
			if (Input.GetButtonDown("Jump")) Jump();
			if (Input.GetButton("Jump")) HoldJump(); else holdingJump = false;
		} else {
			bool leftTouch= false;
			bool rightTouch= false;
			Touch[] touches= Input.touches;
			for (int i = 0; i < touches.Length; i++){
				if (touches[i].phase == TouchPhase.Canceled || touches[i].phase == TouchPhase.Ended) continue;
				// Touches in the top quarter of the screen are ignored, since touch y is measured
				// from the bottom.
				if (!(touches[i].position.y > Screen.height*0.75f)){	
					if (!jumpRotate){
						// The left-rotate strip is 34 px wide at a 480 px screen width, 250 px at
						// 2048 px, and 125 px otherwise. A touch from there to mid-screen rotates
						// right.
						if (Screen.width == 480){
							if (touches[i].position.x < 34){
								leftTouch = true;
							} else {
								if (touches[i].position.x < Screen.width / 2) rightTouch = true;
							}
						} else if (Screen.width == 2048){
							if (touches[i].position.x < 250){
								leftTouch = true;
							} else {
								if (touches[i].position.x < Screen.width / 2) rightTouch = true;
							}
						} else {
							if (touches[i].position.x < 125){
								leftTouch = true;
							} else {
								if (touches[i].position.x < Screen.width / 2) rightTouch = true;
							}
						}
					}
					// The right quarter of the screen is jump. A touch that has just begun jumps,
					// and a held touch feeds HoldJump.
					if (touches[i].position.x > Screen.width*0.75f){
						if (touches[i].phase == TouchPhase.Began){
							Jump();
						} else HoldJump();
					}
				}
			}
			// A left touch wins when both sides are held. No touch restores angular drag 5 to damp
			// rotation.
			if (!jumpRotate){
				if (leftTouch){
					myRigidbody.AddTorque(Vector3.forward*spinTorque*Time.deltaTime);
					myRigidbody.angularDrag = 1;
				} else if (rightTouch){
					myRigidbody.AddTorque(-Vector3.forward*spinTorque*Time.deltaTime);
					myRigidbody.angularDrag = 1;
				} else myRigidbody.angularDrag = 5;
			}
		}
	}
	
	public virtual void  Jump ()
	{
		if (Time.timeScale == 0) return;
		// The spin direction comes from the roll at takeoff. A z angle between 0 and 180 spins one
		// way, and any other angle spins the other.
		if (jumpRotate && isGrounded){
			if (myTransform.eulerAngles.z > 0 && myTransform.eulerAngles.z < 180){
				jumpRotateRight = false;
			} else {
				jumpRotateRight = true;
			}
		}
		if (isSwinging){
			// Releases from the zip wire. The player inherits the parent body's velocity plus
			// jumpSpeed upward and 5 to the right, then detaches.
			isSwinging = false;
			myRigidbody.isKinematic = false;
			myRigidbody.velocity = myTransform.parent.rigidbody.velocity + Vector3.up*jumpSpeed + Vector3.right*5;
			myTransform.parent = null;
			StartCoroutine(PlayDoubleJumpAnim());
			audio.PlayOneShot(jumpSound);
		} else {
			if (isGrounded){
				jumpTime = Time.time;
				holdingJump = true;
				// The jump goes along the surface normal. The 0.3 lift moves the wheel clear, so
				// the next frame reads as airborne.
				myRigidbody.velocity = myRigidbody.velocity + groundHit.normal*jumpSpeed;
				myTransform.position = myTransform.position + groundHit.normal*0.3f;
				PlayGroundJumpAnim();
				audio.PlayOneShot(jumpSound);
			} else {
				if (canDoubleJump){
					canDoubleJump = false;
					// A falling double jump sets vertical speed to jumpSpeed, and a rising one
					// adds to it. With jumpSpeed 8, -5 becomes 8 and 3 becomes 11.
					if (myRigidbody.velocity.y < 0){
						Vector3 velocity = myRigidbody.velocity;
						velocity.y = jumpSpeed;
						myRigidbody.velocity = velocity;
					} else {
						Vector3 velocity = myRigidbody.velocity;
						velocity.y = myRigidbody.velocity.y + jumpSpeed;
						myRigidbody.velocity = velocity;
					}
					jumpTime = Time.time;
					holdingJump = true;
					StartCoroutine(PlayDoubleJumpAnim());
					audio.PlayOneShot(jumpSound);
					if (Random.value > 0.1f) VoiceOver(VoiceSample.Jump, false);
				}
			}
		}
	}
	
	public virtual void  PlayGroundJumpAnim ()
	{
		model.Play("JumpUp_Anim", PlayMode.StopAll);
		ghostRecorder.AddAnimation("JumpUp_Anim");
		lastAnimationTime = Time.time;
		lastAnimationLength = model["JumpUp_Anim"].length;
	}
	
	public virtual IEnumerator  PlayDoubleJumpAnim ()
	{
		model.Play("DoubleJumpUp_Anim", PlayMode.StopAll);
		// The queued transition plays after the up clip. The gate length covers both clips, and
		// the ghost records the second one after the first clip's duration.
		model.PlayQueued("DoubleJumpDownTransition_Anim", QueueMode.CompleteOthers);
		lastAnimationTime = Time.time;
		lastAnimationLength = model["DoubleJumpUp_Anim"].length + model["DoubleJumpDownTransition_Anim"].length;
		doubleJumpSparks.Emit(20);
		ghostRecorder.AddAnimation("DoubleJumpUp_Anim");
		yield return new WaitForSeconds(model["DoubleJumpUp_Anim"].length);
		ghostRecorder.AddAnimation("DoubleJumpDownTransition_Anim");
	}
	
	public virtual void  HoldJump ()
	{
		if (jumpRotate){
			// In jumpRotate mode, holding spins at 2.5 times spinTorque, starting 0.2 s after the
			// jump.
			if (Time.time - jumpTime > 0.2f){
				if (jumpRotateRight){
					myRigidbody.AddTorque(Vector3.forward*-spinTorque*2.5f*Time.deltaTime);
				} else {
					myRigidbody.AddTorque(Vector3.forward*spinTorque*2.5f*Time.deltaTime);
				}
			}
		}
		// Cannon clears canHoldJump, and the next grounded Update sets it again.
		if (!canHoldJump) return;
		if (holdingJump && Time.time - jumpTime < 0.55f){
			// Within 0.55 s of the jump, an upward force of 35 × mass × gravity × deltaTime
			// extends the jump.
			myRigidbody.AddForce(-myRigidbody.mass*Physics.gravity*Time.deltaTime*35);
		}
	}
	
	public virtual void  GoodLanding (bool stundLand)
	{
		if (raceOver) return;
		model.Play("GoodLand_Anim", PlayMode.StopAll);
		ghostRecorder.AddAnimation("GoodLand_Anim");
		lastAnimationTime = Time.time;
		lastAnimationLength = model["GoodLand_Anim"].length;
		if (stundLand){
			// Stunt score is flips × airTime × 30, with a minimum of 1. Two flips and 1.5 s in the
			// air give 90.
			gameController.SendMessage("AddStuntScore", (int)Mathf.Clamp(flips*airTime*30, 1, Mathf.Infinity));
			audio.PlayOneShot(speedBoost);
			// Started by name so Cannon can stop it with StopCoroutine("SpeedBoost"). The array
			// holds the force and then the duration.
			StartCoroutine("SpeedBoost", new float[]{100, 0.5f});
			gameController.SendMessage("GoodLanding");
		}
	}
	
	public virtual void  PerfectLanding (bool stundLand)
	{
		if (raceOver) return;
		model.Play("GoodLand_Anim", PlayMode.StopAll);
		ghostRecorder.AddAnimation("GoodLand_Anim");
		lastAnimationTime = Time.time;
		lastAnimationLength = model["GoodLand_Anim"].length;
		if (stundLand){
			// Perfect score uses a factor of 100 with no minimum. Two flips and 1.5 s give 300.
			gameController.SendMessage("AddStuntScore", (int)(flips*airTime*100));
			audio.PlayOneShot(speedBoost);
			StartCoroutine("SpeedBoost", new float[]{120, 1.0f});
			gameController.SendMessage("PerfectLanding");
		}
	}
	
	public virtual void  BadLand ()
	{
		if (raceOver) return;
		model.Play("BadLand_Anim", PlayMode.StopAll);
		ghostRecorder.AddAnimation("BadLand_Anim");
		lastAnimationTime = Time.time;
		lastAnimationLength = model["BadLand_Anim"].length;
		VoiceOver(VoiceSample.Imbalanced, false);
	}
	
	public virtual IEnumerator  SpeedBoost (float[] forceTime)
	{
		// A small instant push, followed by a constant force along the local right every frame
		// until the duration ends.
		myRigidbody.velocity += myTransform.right*2;
		speedBoostParticles.enableEmission = true;
		speedBoostParticles.startColor = Color.red;
		Color  boostColor= speedBoostParticles.startColor;
		// Green scales with force over 120. Force 100 gives about 0.83 and force 120 gives 1.
		boostColor.g= forceTime[0]/120;
		speedBoostParticles.startColor= boostColor;
		float startTime = Time.time;
		while(Time.time - startTime < forceTime[1]){
			yield return null;
			myRigidbody.AddForce(forceTime[0]*myTransform.right);
			// Particle speed falls linearly from 30 toward 0. Halfway through a 0.5 s boost it is
			// 15.
			speedBoostParticles.startSpeed = 30 - (((Time.time - startTime)/forceTime[1]) * 30);
		}
		speedBoostParticles.enableEmission = false;
	}
	
	public virtual IEnumerator  Finish ()
	{
		// Runs only once per race.
		if (raceOver) yield break;
		raceOver = true;
		wheel1.motorTorque = 0;
		wheel2.motorTorque = 0;
		if (myRigidbody.velocity.y > 0)
		{
			myRigidbody.velocity = new Vector3(myRigidbody.velocity.x, 0, myRigidbody.velocity.z);
		}
		myRigidbody.angularVelocity = Vector3.zero;
		float startTime = Time.time;
		// For 1.5 s, horizontal speed decays toward 0 while the player turns upright. The body
		// then freezes and the model detaches to face the camera.
		while (Time.time - startTime < 1.5f){
			yield return null;
			Vector3  velocity= myRigidbody.velocity;
			velocity.x= Mathf.Lerp(myRigidbody.velocity.x, 0, Time.deltaTime*5);
			myRigidbody.velocity= velocity;
			myTransform.up = Vector3.Lerp(myTransform.up, Vector3.up, Time.deltaTime*2);
		}
		myRigidbody.isKinematic = true;
		model.transform.parent = null;
		model.transform.eulerAngles = new Vector3(0, 180, 0);
		if (racePosition<4){
			float rnd = Random.value;
			// The win animations split roughly 30%, 30% and 40%.
			if (rnd < 0.3f) model.Play("Win_Anim", PlayMode.StopAll);
			else if (rnd < 0.6f) model.Play("Win2_Anim", PlayMode.StopAll);
			else model.Play("Win3_Anim", PlayMode.StopAll);
		} else {
			model.Play("Lose_Anim", PlayMode.StopAll);
		}
	}
	
	public virtual IEnumerator  Cannon ()
	{
		// Ends any running boost so it cannot add force during the launch.
		StopCoroutine("SpeedBoost");
		speedBoostParticles.enableEmission = false;
		canDoubleJump = false;
		canHoldJump = false;
		model.Stop();
		model.Play("Cannon_Anim", PlayMode.StopAll);
		ghostRecorder.AddAnimation("Cannon_Anim");
		lastAnimationTime = Time.time;
		lastAnimationLength = model["Cannon_Anim"].length;
		myRigidbody.angularVelocity = Vector3.zero;
		// The flags are cleared again one frame later, after Update has had a chance to re-enable
		// them on a grounded frame.
		yield return null;
		canDoubleJump = false;
		canHoldJump = false;
	}
	
	public virtual void  Swing ()
	{
		// isSwinging lets Update run while the body is kinematic and skips ground animations. Jump
		// ends the swing through the parent's rigidbody.
		isSwinging = true;
		canDoubleJump = true;
		model.Stop();
		model.Play("ZipWire_Anim");
		ghostRecorder.AddAnimation("ZipWire_Anim");
	}
	
	public virtual void  RacePosition ( int i  )
	{
		racePosition = i;
	}
	
	public virtual void  CheckTerrainPenetration ()
	{
		if (fallenOver) return;
		
		RaycastHit hit= new RaycastHit();
		Debug.DrawLine(myTransform.position - myRigidbody.velocity*Time.fixedDeltaTime, myTransform.position);
		// The segment runs from where the player was one fixed step ago to where it is now.
		// Terrain between the two ends means the body passed through a surface.
		if (Physics.Linecast(myTransform.position - myRigidbody.velocity*Time.fixedDeltaTime, myTransform.position, out hit, terrainLayer)){
			if (UnityEngine.Application.isEditor){
				Debug.DrawLine(myTransform.position - myRigidbody.velocity*Time.fixedDeltaTime, hit.point);
				Debug.Break();
			}
			// Steps back two fixed steps along the velocity and one unit along the surface normal,
			// then stops the body.
			myTransform.position = myTransform.position - myRigidbody.velocity*Time.fixedDeltaTime*2 + hit.normal;
			myRigidbody.velocity = Vector3.zero;
			Debug.LogError("Error: Clipping (" + transform.position + ") " + Application.loadedLevelName);
			Lumos.Event("Error: Clipping (" + transform.position + ") " + Application.loadedLevelName);
		}
	}
	
	public virtual void  OnCollisionStay ()
	{
		if (isDead){
			dustParticles.enableEmission = true;
			// Gravel volume is groundSpeed × 0.05, kept between 0.1 and 1. A speed of 10 gives
			// 0.5.
			gravelSound.volume = Mathf.Clamp(groundSpeed*0.05f, 0.1f, 1);
		} else {
			if (raceOver && !isGrounded){
				myTransform.position += Vector3.up*0.5f;
				myTransform.rotation = Quaternion.identity;
			}
			if (!isGrounded){
				// Touching something in the air with nothing within 1 unit below the player's own
				// feet means the body is scraping. Ground within 3 units straight down marks the
				// player as fallen over. The hurt voice can play only on the first such contact.
				if (!Physics.Raycast(myTransform.position, -myTransform.up, 1)){
					dustParticles.enableEmission = true;
					gravelSound.volume = Mathf.Clamp(groundSpeed*0.05f, 0.1f, 1);
					if (Physics.Raycast(myTransform.position, Vector3.down, 3)){
						if (!fallenOver && Random.value > 0.1f) VoiceOver(VoiceSample.Hurt, false);
						fallenOver = true;
						canDoubleJump = false;
					}
					model.Play("JumpUpLoop_Anim", PlayMode.StopAll);
				}
			} else {
				dustParticles.enableEmission = false;
				gravelSound.volume = 0;
				fallenOver = false;
			}
			// Recovery after stalling in the air or more than 3 taps. The player is lifted 0.5 and
			// aligned to terrain within 10 units below, or reset to identity rotation. Setting
			// lastIsGrounded stops the next grounded frame from counting as a landing.
			if ((groundSpeed < 0.2f && !isGrounded) || tapCount > 3){
				myTransform.position += Vector3.up*0.5f;
				RaycastHit hit= new RaycastHit();
				if (Physics.Raycast(myTransform.position, Vector3.down, out hit, 10, terrainLayer)){
					myTransform.up = hit.normal;
				} else myTransform.rotation = Quaternion.identity;
				lastIsGrounded = true;
				fallenOver = false;
				if (tapCount > 3){
					// Tap recovery pushes a slow player forward and adds a short, strong boost.
					if (groundSpeed < 5) myRigidbody.velocity = myRigidbody.velocity + myTransform.forward*5;
					audio.PlayOneShot(smallBoostSound);
					StartCoroutine("SpeedBoost", new float[]{150, 0.3f});
				}
				tapCount = 0;
			}
			// Any mid-air collision cancels flip credit for the current jump.
			didAFlip = false;
			totalSpinAngle = 0;
		}
	}
	
	public virtual void  OnCollisionExit ()
	{
		dustParticles.enableEmission = false;
		gravelSound.volume = 0;
		fallenOver = false;
	}
	
	public virtual void  FallOut ()
	{
		if (isDead) return;
		// Runs once. It freezes rotation, drops the player away along negative z, and plays the
		// falling voice over anything else.
		isDead = true;
		windSound.volume = 0;
		speedLines.enableEmission = false;
		myTransform.eulerAngles = new Vector3(0, 90, 0);
		myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		myRigidbody.velocity = new Vector3(myRigidbody.velocity.x/2, 1, -5);
		model.Play("JumpDownLoop_Anim", PlayMode.StopAll);
		VoiceOver(VoiceSample.Falling, true);
	}
	
	public virtual IEnumerator  ReportLandingAchievements ()
	{
		// Each achievement is reported at most once per controller and is kept in a saved flag.
		// The good-landing check runs one frame later.
		if (perfectLandingCombo >= 3 && !reported3PerfectLandings){
			if (!PlayerPrefsX.GetBool("3perfectlandings", false)){
				leaderboardManager.unlockAchievement("3perfectlandings");
				PlayerPrefsX.SetBool("3perfectlandings", true);
			}
			reported3PerfectLandings = true;
		}
		yield return null;
		if (goodLandingCombo >= 3 && !reported3GoodLandings){
			if (!PlayerPrefsX.GetBool("3goodlandings", false)){
				leaderboardManager.unlockAchievement("3goodlandings");
				PlayerPrefsX.SetBool("3goodlandings", true);
			}
			reported3GoodLandings = true;
		}
	}
	
	public virtual  void VoiceOver (VoiceSample vs, bool bypass)
	{
		// A bypass call ignores the cooldown and stops any clip already playing. Other calls wait
		// until voiceTime.
		if (Time.time < voiceTime && !bypass) return;
		if (bypass) audio.Stop();
		AudioClip clip = null;
		switch(vs)
		{
			case VoiceSample.Win:
				clip = yayVoiceSamples[UnityEngine.Random.Range(0, yayVoiceSamples.Length)] as AudioClip;
				break;
			case VoiceSample.Hurt:
				clip = oofVoiceSamples[UnityEngine.Random.Range(0, oofVoiceSamples.Length)] as AudioClip;
				break;
			case VoiceSample.Lose:
				clip = grumbleVoiceSamples[UnityEngine.Random.Range(0, grumbleVoiceSamples.Length)] as AudioClip;
				break;
			case VoiceSample.Jump:
				clip = wooVoiceSamples[UnityEngine.Random.Range(0, wooVoiceSamples.Length)] as AudioClip;
				break;
			case VoiceSample.Falling:
				clip = fallingVoiceSamples[UnityEngine.Random.Range(0, fallingVoiceSamples.Length)] as AudioClip;
				break;
			case VoiceSample.Imbalanced:
				clip = imbalancedVoiceSamples[UnityEngine.Random.Range(0, imbalancedVoiceSamples.Length)] as AudioClip;
				break;
		}
		if (clip){
			audio.PlayOneShot(clip);
			// The cooldown runs one second past the clip. A 2 s clip started at time 10 blocks
			// low-priority lines until 13. If the cast yields null, nothing plays and the cooldown
			// is unchanged.
			voiceTime = clip.length + Time.time + 1;
		}
	}

	public virtual void  VoiceOverHighPriority( VoiceSample vs)
	{
		VoiceOver(vs, true);
	}

	public virtual void  VoiceOverLowPriority( VoiceSample vs)
	{
		VoiceOver(vs, false);
	}
	
	public virtual void  MuteSound ( bool b  )
	{
		audio.mute = b;
		rollerSound.mute = b;
		wheelSpinSound.mute = b;
		gravelSound.mute = b;
		railGrindSound.mute = b;
		windSound.mute = b;
	}
	
	public virtual void  SetJumpRotate ( bool b  )
	{
		jumpRotate= b;
	}
	
	public virtual void  SetCanDoubleJump ( bool b  )
	{
		canDoubleJump = b;
	}
	
	public virtual bool  GetIsDead ()
	{
		return isDead;
	}
}
