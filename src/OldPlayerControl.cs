/*
 * Drives a touch-controlled scooter rigidbody riding on two wheel colliders. Each Update
 * classifies where the first touch began (handle area in the top half, board strip in the bottom
 * centre, a front band) and turns swipes and holds into steering, pushing, jumps, spins and
 * braking. Collision callbacks snap the scooter onto GrindBox rails and crash it on "Hitter"
 * contacts. TrackTricks, run near the end of every Update, turns air time, accumulated turning,
 * wheel-only riding and grind time into tricks registered with OldMenuControl. A list of up to 15
 * once-per-second pose snapshots backs RewindOneStep, while ResetScooter returns to the start
 * pose; both freeze the body for one second through resetTimer. Shoe objects are animated with
 * LeanTween and are detached as free rigidbodies on a crash.
 */
using UnityEngine;
using System.Collections.Generic;

public class OldPlayerControl : MonoBehaviour {

	public WheelCollider frontWheel;
	public WheelCollider backWheel;

	/// <summary>
	/// Where touch 0 began; every swipe and drag distance below is measured from this point.
	/// </summary>
	Vector2 initalTouchPos1;
	Vector2 initalTouchPos2;

	/// <summary>
	/// Touch 0 position at the end of the previous Update, so push force uses only one frame of
	/// finger movement.
	/// </summary>
	Vector2 lastTouchPos1;
	Vector2 lastTouchPos2;

	/// <summary>
	/// Start-zone flags are set when touch 0 begins and keep their values until the next touch
	/// begins, even after the finger lifts.
	/// </summary>
	public bool firstTouchFront;
	public bool firstTouchOnBoard;
	public bool firstTouchOnHandle;
	public bool secondTouchOnBoard;

	/// <summary>
	/// Recomputed each Update as true when either wheel collider touches ground.
	/// </summary>
	public bool grounded;
	/// <summary>
	/// While true, all input, snapshot recording and trick scoring are skipped. A crash sets it, as
	/// do reset and rewind, and the resetTimer expiry clears it.
	/// </summary>
	bool crashed;

	/// <summary>
	/// Starts at 0.2 when a touch begins and grows while the finger stays still, so braking at 0.5
	/// kicks in after about 0.3 s of holding. swipeTimer gives a 0.4 s window; releases after it
	/// expires are not treated as swipes.
	/// </summary>
	public float touchTimerToBrake1;
	public float swipeTimer;

	public Rigidbody rb;

	bool wasGrounded;

	/// <summary>
	/// Pose that ResetScooter returns to; it is not assigned in this class.
	/// </summary>
	public Vector3 originalPos;
	public Quaternion originalRot;

	public Transform steeringObj;
	/// <summary>
	/// Degrees per second at which the handlebar spins freely in the air. Handle swipes set it and
	/// landing clears it, and any nonzero value during a flight marks a bar spin.
	/// </summary>
	float steerRotSpeed;

	public Transform touch1Indicator;
	public Transform touch2Indicator;

	public Camera UICamera;

	public UnityStandardAssets.Cameras.AutoCam autoCam;

	public GameObject leftShoe;
	public GameObject rightShoe;

	/// <summary>
	/// Parallel lists that are appended and trimmed together, so equal indices always describe the
	/// same snapshot.
	/// </summary>
	List<Vector3> oldPositions;
	List<Quaternion> oldRotations;

	/// <summary>
	/// RewindTimer counts down the one-second gap between snapshots. resetTimer counts down the
	/// frozen period after a reset or rewind.
	/// </summary>
	float RewindTimer = 1f;
	float resetTimer;

	/// <summary>
	/// Shoe local poses from Start, restored whenever the shoes are reattached.
	/// </summary>
	Vector3 leftShoeOrigPos;
	Quaternion leftShoeOrigRot;
	Vector3 rightShoeOrigPos;
	Quaternion rightShoeOrigRot;

	OldMenuControl mc;
	ChallengeControl cc;

	public GameObject frontWheelObj;
	public GameObject backWheelObj;

	/// <summary>
	/// Rail direction, flipped to match travel, and the speed held along it. A grindSpeed of zero
	/// means no grind has started; OnCollisionExit clears both.
	/// </summary>
	Vector3 grindDirection;
	float grindSpeed;

	Vector3 origCamPos;

	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 60;

		oldPositions = new List<Vector3>();
		oldRotations = new List<Quaternion>();

		mc = FindObjectOfType<OldMenuControl>();
		cc = FindObjectOfType<ChallengeControl>();

		// Raises Unity's angular speed cap, which defaults to 7 rad/s, so the spin torques and
		// angular velocities set below are not clamped.
		rb.maxAngularVelocity = 100;

		// Captured before any tween or crash detachment moves the shoes, so these are their
		// resting poses.
		leftShoeOrigPos = leftShoe.transform.localPosition;
		leftShoeOrigRot = leftShoe.transform.localRotation;

		rightShoeOrigPos = rightShoe.transform.localPosition;
		rightShoeOrigRot = rightShoe.transform.localRotation;

		mc.DimGameForSeconds(0.5f);

		origCamPos = autoCam.GetComponentInChildren<Camera>().transform.localPosition;
	}

	public void RewindOneStep(){
		// When play time passes 360, the press is spent on an ad and the counter is cleared
		// instead of rewinding.
		if (FindObjectOfType<OldMenuControl>().playTimeToAd > 360) {
			FindObjectOfType<OldMenuControl>().playTimeToAd = 0;
			AdsControl.Instance.showAds();
		} else if (oldPositions.Count >= 1) {
			transform.position = oldPositions [oldPositions.Count - 1];
			transform.rotation = oldRotations [oldRotations.Count - 1];
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
			frontWheel.brakeTorque = Mathf.Infinity;
			backWheel.brakeTorque = Mathf.Infinity;
			// Setting crashed and making the body kinematic freezes input and physics; Update
			// releases both when resetTimer, set to 1 here, runs out.
			crashed = true;
			// Restores the Z-rotation lock, which a crash removes through freezeRotation = false.
			rb.constraints = RigidbodyConstraints.FreezeRotationZ;
			oldPositions.RemoveAt (oldPositions.Count - 1);
			oldRotations.RemoveAt (oldRotations.Count - 1);
			rb.Sleep ();
			rb.isKinematic = true;
			resetTimer = 1f;

			// Undoes crash detachment by reparenting each shoe, restoring its pose and turning off
			// its own physics and collider.
			leftShoe.transform.parent = transform;
			leftShoe.transform.localPosition = leftShoeOrigPos;
			leftShoe.transform.localRotation = leftShoeOrigRot;
			leftShoe.GetComponent<Rigidbody> ().isKinematic = true;
			leftShoe.GetComponent<BoxCollider> ().enabled = false;

			rightShoe.transform.parent = transform;
			rightShoe.transform.localPosition = rightShoeOrigPos;
			rightShoe.transform.localRotation = rightShoeOrigRot;
			rightShoe.GetComponent<Rigidbody> ().isKinematic = true;
			rightShoe.GetComponent<BoxCollider> ().enabled = false;

			// The one-second dim matches the one-second freeze from resetTimer.
			mc.DimGameForSeconds (1f);
			mc.ComboText("Rewinding 1s...");
		}
	}

	public void ResetScooter(){
		// Same ad gate and freeze sequence as RewindOneStep, but it jumps to originalPos and
		// leaves the snapshot list untouched.
		if (FindObjectOfType<OldMenuControl>().playTimeToAd > 360) {
			FindObjectOfType<OldMenuControl>().playTimeToAd = 0;
			AdsControl.Instance.showAds();
		} else {
			transform.position = originalPos;
			transform.rotation = originalRot;
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
			frontWheel.brakeTorque = Mathf.Infinity;
			backWheel.brakeTorque = Mathf.Infinity;
			rb.constraints = RigidbodyConstraints.FreezeRotationZ;
			rb.Sleep ();
			crashed = true;
			rb.isKinematic = true;
			resetTimer = 1f;

			leftShoe.transform.parent = transform;
			leftShoe.transform.localPosition = leftShoeOrigPos;
			leftShoe.transform.localRotation = leftShoeOrigRot;
			leftShoe.GetComponent<Rigidbody> ().isKinematic = true;
			leftShoe.GetComponent<BoxCollider> ().enabled = false;

			rightShoe.transform.parent = transform;
			rightShoe.transform.localPosition = rightShoeOrigPos;
			rightShoe.transform.localRotation = rightShoeOrigRot;
			rightShoe.GetComponent<Rigidbody> ().isKinematic = true;
			rightShoe.GetComponent<BoxCollider> ().enabled = false;

			mc.DimGameForSeconds (1f);
			mc.ComboText ("Restarting...");
		}
	}

	// Update is called once per frame
	void Update () {

		// In the menu only the roll sound is muted; physics input and TrackTricks are skipped
		// entirely.
		if (mc.gameState == OldGameState.Menu) {
			transform.FindChild ("Audio/Roll").GetComponent<AudioSource> ().volume = 0;
			return;
		}

		// Example: after a reset, resetTimer = 1, so about one second later the body turns dynamic
		// and input resumes.
		if (resetTimer > 0) {
			resetTimer -= Time.deltaTime;
			if (resetTimer <= 0) {
				rb.isKinematic = false;
				crashed = false;
			}
		}

		grounded = frontWheel.isGrounded || backWheel.isGrounded;

		// Brake and motor torque are cleared every frame, so they only act in frames where a
		// branch below sets them again.
		frontWheel.brakeTorque = 0;
		backWheel.brakeTorque = 0;

		frontWheel.motorTorque = 0;
		backWheel.motorTorque = 0;

		if (!crashed) {
			RewindTimer -= Time.deltaTime;

			if (RewindTimer <= 0) {
				// Carries the overshoot forward: a timer that ends at -0.02 gives a next gap of
				// 0.98, keeping samples on a one-second grid. Dropping the oldest above 15 keeps
				// about 15 seconds of history.
				RewindTimer = 1f + RewindTimer;
				oldPositions.Add (transform.position);
				oldRotations.Add (transform.rotation);
				if (oldPositions.Count > 15) {
					oldPositions.RemoveAt (0);
					oldRotations.RemoveAt (0);
				}
			}


			if (Input.touchCount > 0) {
				if (Input.GetTouch (0).phase == TouchPhase.Began) {
					initalTouchPos1 = Input.GetTouch (0).position;

					lastTouchPos1 = initalTouchPos1;

					// Touch coordinates start at the bottom-left. On a 1080x1920 screen the front
					// band is y 480–960, the board strip is x 405–675 below y 960, and the handle
					// area is x 360–720 above y 960.
					firstTouchFront = initalTouchPos1.y > Screen.height / 4f && initalTouchPos1.y < Screen.height / 2f;
					firstTouchOnBoard = initalTouchPos1.x > Screen.width * 3f / 8f && initalTouchPos1.x < Screen.width * 5f / 8f && initalTouchPos1.y < Screen.height / 2f;

					// Both timers restart with every new touch.
					touchTimerToBrake1 = 0.2f;
					swipeTimer = 0.4f;

					firstTouchOnHandle = initalTouchPos1.x > Screen.width / 3f && initalTouchPos1.x < Screen.width * 2f / 3f && initalTouchPos1.y > Screen.height / 2f;
				}

				Vector3 pos = Input.GetTouch (0).position;
				// Places the indicator 5 units in front of the UI camera at the touch point.
				pos.z = 5;

				touch1Indicator.transform.position = UICamera.ScreenToWorldPoint (pos);
			} else {
				// With no touch, both indicators are moved far out of view.
				touch1Indicator.transform.position = Vector3.up * -1000;
				touch2Indicator.transform.position = Vector3.up * -1000;
			}

			// Reset each frame; only a single board or handle touch steers.
			frontWheel.steerAngle = 0f;

			// Everything up to the brake logic needs exactly one finger; two fingers skip it.
			if (Input.touchCount == 1) {
				swipeTimer -= Time.deltaTime;

				if (firstTouchOnBoard || firstTouchOnHandle) {
					// Half the screen width of horizontal drag gives 35 degrees. Example: dragging
					// a quarter width gives 0.25*2*35 = 17.5 degrees. The value is not clamped, so
					// a full-width drag gives 70.
					frontWheel.steerAngle = (Input.GetTouch (0).position.x - initalTouchPos1.x) / Screen.width * 2 * 35f;
					// A front or handle touch near standstill gives a kick start, but only when
					// not grinding.
					if (rb.velocity.magnitude < 1f) {
						if (firstTouchFront || firstTouchOnHandle) {
							if(grindTime == 0){
								rb.AddRelativeForce (Vector3.forward * 100000 * Time.deltaTime);
								frontWheel.motorTorque = 1f * Time.deltaTime;
							}
						}
					}
				}

				// In the air or while grinding, a quick release either spins the body about its up
				// axis (board touch, sign flipped for front touches) or starts a free bar spin
				// (handle touch).
				if (!grounded || grindTime > 0) {
					if (Input.GetTouch (0).phase == TouchPhase.Ended && swipeTimer > 0) {
						if (!firstTouchOnHandle) {
							rb.AddRelativeTorque (Vector3.up * (firstTouchFront ? 1 : -1) * (Input.GetTouch (0).position.x - initalTouchPos1.x) / Screen.width * 2 * 8000f);
						} else {
							// A half-width drag gives 1440 degrees per second of bar spin.
							steerRotSpeed = (Input.GetTouch (0).position.x - initalTouchPos1.x) / Screen.width * 2 * 6 * 240;
						}
					} else {
						// While the finger is held, body spin or bar spin is cancelled every
						// frame.
						if (!firstTouchOnHandle) {
							rb.angularVelocity = Vector3.zero;
						} else {
							steerRotSpeed = 0;
						}
						if (firstTouchOnBoard) {
							if (airTime > 0.2f) {
								// After 0.2 s in the air, a held board touch pitches the scooter
								// to -15 degrees and turns its yaw by the drag, at up to 1440
								// degrees per second.
								Quaternion targetRotation = Quaternion.Euler (-15, transform.localEulerAngles.y + (firstTouchFront ? 1 : -1) * (Input.GetTouch (0).position.x - initalTouchPos1.x) / Screen.width * 2 * 360 * Time.deltaTime, 0);

								transform.localRotation = Quaternion.RotateTowards (transform.localRotation, targetRotation, 6 * 240 * Time.deltaTime);
							}
						}
					}
				}

				// Marks an upward board pop so the bunny-hop branch below does not fire again on
				// the same release.
				bool highSwipe = false;

				if (grounded || grindTime > 0) {
					if (Input.GetTouch (0).phase == TouchPhase.Ended) {
						// Needs an upward swipe of more than a quarter of the screen height within
						// the 0.4 s window.
						if (Input.GetTouch (0).position.y - initalTouchPos1.y > Screen.height / 4f && swipeTimer > 0) {
							highSwipe = true;

							if (firstTouchOnBoard && !firstTouchOnHandle) {
								// Pop jump with spin about the up axis, where a half-width
								// horizontal drag gives 8 rad/s, plus 3 m/s upward both in world
								// and in the scooter's local up.
								rb.angularVelocity = transform.up * (firstTouchFront ? 1 : -1) * (Input.GetTouch (0).position.x - initalTouchPos1.x) / Screen.width * 2 * 8f;

								rb.velocity += Vector3.up * 3f;
								rb.velocity += transform.up * 3f;

								// Camera turning and tilt stop while the scooter is airborne; they
								// are restored at landing further down.
								autoCam.m_TurnSpeed = 0;
								autoCam.m_FollowTilt = false;

								transform.FindChild ("Audio/Jump").GetComponent<AudioSource> ().Play ();

								// Example on a 1920-tall screen: a 600 px swipe (0.31) gives a
								// shoe hop, while 900 px (0.47) gives TwoFootHighJump, which also
								// scores No Footer.
								if(Mathf.Abs (Input.GetTouch (0).position.y - initalTouchPos1.y) / Screen.height < 0.4f){
									ShoeJumps();
								} else {
									TwoFootHighJump();
								}

							}

						}
					}
				}

				if (!highSwipe && (grounded || grindTime > 0)) {
					if (firstTouchOnBoard && !firstTouchFront) {
						if (Input.GetTouch (0).phase == TouchPhase.Ended && swipeTimer > 0) {
							// firstTouchFront is false in this branch, so the spin sign is always
							// -1. The hop uses half the lift of the pop jump.
							rb.angularVelocity = transform.up * (firstTouchFront ? 1 : -1) * (Input.GetTouch (0).position.x - initalTouchPos1.x) / Screen.width * 2 * 8f;
							rb.velocity += transform.up * 1.75f;
							rb.velocity += Vector3.up * 1.75f;

							autoCam.m_TurnSpeed = 0;
							autoCam.m_FollowTilt = false;

							transform.FindChild ("Audio/Jump").GetComponent<AudioSource> ().Play ();

							ShoeJumps ();

							mc.RegisterTrick (OldTrick.BunnyHop, 0f, "Bunny Hop");
						}
					}
				}

				if (grounded || grindTime > 0) {
					if (firstTouchOnHandle) {
						// A handle touch with little vertical movement gives a hop plus a bar spin
						// sized by the horizontal drag.
						if (Mathf.Abs (Input.GetTouch (0).position.y - initalTouchPos1.y) < Screen.height / 4f) {
							if (Input.GetTouch (0).phase == TouchPhase.Ended && swipeTimer > 0) {
								steerRotSpeed = (Input.GetTouch (0).position.x - initalTouchPos1.x) / Screen.width * 2 * 6 * 240;

								rb.velocity += transform.up * 1.75f;
								rb.velocity += Vector3.up * 1.75f;

								autoCam.m_TurnSpeed = 0;
								autoCam.m_FollowTilt = false;

								transform.FindChild ("Audio/Jump").GetComponent<AudioSource> ().Play ();

								ShoeJumps ();

								mc.RegisterTrick (OldTrick.BunnyHop, 0f, "Bunny Hop");
							}
						}
					}
				}

				if (Input.GetTouch (0).phase == TouchPhase.Ended) {
					// A vertical handle swipe pitches the scooter in either direction by the
					// signed drag. It also applies in the air, but extra lift is added only on the
					// ground or a rail.
					if (Mathf.Abs (Input.GetTouch (0).position.y - initalTouchPos1.y) > Screen.height / 4f && swipeTimer > 0 && firstTouchOnHandle) {
						rb.AddRelativeTorque (Vector3.right * (Input.GetTouch (0).position.y - initalTouchPos1.y) / Screen.width * 2 * 8000f);

						if (grounded || grindTime > 0) {
							rb.velocity += transform.up * 2.5f;
							rb.velocity += Vector3.up * 2.5f;
						}

						autoCam.m_TurnSpeed = 0;
						autoCam.m_FollowTilt = false;

						ShoeJumps ();
					}
				}

				// A rear-board touch held within 1/32 of the screen height of its start builds
				// toward braking; moving further resets it.
				if (grounded && firstTouchOnBoard && !firstTouchFront) {
					if (Vector2.Distance (Input.GetTouch (0).position, initalTouchPos1) < Screen.height / 32f) {
						touchTimerToBrake1 += Time.deltaTime;
					} else {
						touchTimerToBrake1 = 0;
					}
				} else if (!firstTouchOnBoard && !firstTouchOnHandle && grounded && grindTime == 0) {
					if (Vector2.Distance (Input.GetTouch (0).position, initalTouchPos1) < Screen.height / 32f) {
						touchTimerToBrake1 += Time.deltaTime;
					} else {
						if (rb.velocity.magnitude < 6f) {
							// Pulling the finger down since the last frame pushes forward, and
							// pushing it up pushes backward. This only applies below 6 m/s.
							rb.AddRelativeForce (Vector3.forward * 35000 * 100 * (lastTouchPos1.y - Input.GetTouch (0).position.y) / Screen.height * Time.deltaTime);
							frontWheel.motorTorque = ((lastTouchPos1.y) > Input.GetTouch (0).position.y ? -1f : 1f) * Time.deltaTime;
						}

						touchTimerToBrake1 = 0;

						// Animates the shoe on the side of the screen where the finger was.
						if (lastTouchPos1.x < Screen.width / 2f) {
							LeftShoePush ();
						} else {
							RightShoePush ();
						}
					}
				}

				if (touchTimerToBrake1 >= 0.5f) {
					frontWheel.brakeTorque = 50000;
					backWheel.brakeTorque = 50000;

					//if turning too much, don't brake backwards
					if (leanForward) {
						if (Vector3.Angle (new Vector3 (rb.velocity.x, 0, rb.velocity.z), new Vector3 (transform.forward.x, 0, transform.forward.z)) > 135) {
							leanForward = false;
						}
					}

					// Past 0.5, while upright within 20 degrees and moving over 1 m/s, the lean
					// force and torque grow with hold time in the leanForward direction.
					if (touchTimerToBrake1 > 0.5f) {
						if (Vector3.Angle(transform.up, Vector3.up) < 20) {
							if(rb.velocity.magnitude > 1f){
								rb.AddRelativeForce ((leanForward ? 1 : -1) * Vector3.up * touchTimerToBrake1 * 80000 * 2 * Time.deltaTime);
								rb.AddRelativeTorque ((leanForward ? 1 : -1) * Vector3.right * touchTimerToBrake1 * 80000 * 2 * Time.deltaTime);
							}
						}
					}
				}
			}


			if (Input.touchCount == 0) {
				// Lifting all fingers stops braking and resets the lean to forward for the next
				// brake.
				touchTimerToBrake1 = 0;
				leanForward = true;
			}

			if (grounded || (Input.touchCount >= 1 && firstTouchOnHandle)) {
				// On the ground, or while holding the handle, the bar eases toward the steer angle
				// at 120 degrees per second. In the air with no touch it free-spins at
				// steerRotSpeed.
				steeringObj.localRotation = Quaternion.RotateTowards (steeringObj.localRotation, Quaternion.Euler (0, frontWheel.steerAngle, 0), 2 * 60 * Time.deltaTime);
			}
			else if(Input.touchCount == 0){
				steeringObj.Rotate (Vector3.up * steerRotSpeed * Time.deltaTime, Space.Self);
			}

			RaycastHit hit;
			// Probes 0.25 units along the scooter's down axis. finalZ becomes the ground's roll,
			// or stays 0 when nothing is hit.
			Ray ray = new Ray (transform.position, -transform.up);
			finalZ = 0f;
			if (Physics.Raycast (ray, out hit, 0.25f)) {
				Quaternion rot = Quaternion.LookRotation (Vector3.Cross (transform.right, hit.normal), hit.normal);

				finalZ = rot.eulerAngles.z;
			}
			// Eases roll toward the ground roll minus a lean into the turn at 60 degrees per
			// second. Example: 17.5 degrees of steer on ground with zero roll targets -7 degrees.
			Quaternion targetRotation2 = Quaternion.Euler(rb.rotation.eulerAngles.x, rb.rotation.eulerAngles.y, finalZ - frontWheel.steerAngle / 2.5f);
			rb.rotation = Quaternion.RotateTowards (rb.rotation, targetRotation2, 1 * 60 * Time.deltaTime);

			// On the landing frame, the bar spin stops and the handlebar snaps to the body's
			// rotation.
			if (!wasGrounded && grounded) {
				steerRotSpeed = 0;
				steeringObj.rotation = Quaternion.Euler (rb.rotation.eulerAngles.x, rb.rotation.eulerAngles.y, rb.rotation.eulerAngles.z);
			}

			if (grounded) {
				autoCam.m_TurnSpeed = 8;
				autoCam.m_FollowTilt = true;
			}

			if (Input.touchCount > 0) {
				// Updated last, so the next frame's push delta covers exactly one frame.
				lastTouchPos1 = Input.GetTouch (0).position;
			}
		}

		// Runs even when crashed so trick counters are cleared. It must run before wasGrounded is
		// updated, because it compares wasGrounded and grounded to find take-offs and landings.
		TrackTricks ();

		wasGrounded = grounded;

		// Spins each wheel mesh about its X axis at a rate proportional to its collider's rpm.
		frontWheelObj.transform.Rotate (Vector3.right * frontWheel.rpm * 60 * Time.deltaTime, Space.Self);
		backWheelObj.transform.Rotate (Vector3.right * backWheel.rpm * 60 * Time.deltaTime, Space.Self);

		if (grounded && !crashed) {
			// Volume rises with speed and caps at 0.25 from 15 m/s up; pitch is 0.9 + speed/25.
			// Example: 10 m/s gives volume 0.167 and pitch 1.3.
			transform.FindChild ("Audio/Roll").GetComponent<AudioSource> ().volume = Mathf.Min (rb.velocity.magnitude / 15, 1f) * 0.25f;
			transform.FindChild ("Audio/Roll").GetComponent<AudioSource> ().pitch = 0.9f + rb.velocity.magnitude / 25;
		} else {
			transform.FindChild ("Audio/Roll").GetComponent<AudioSource> ().volume = 0;
		}
	}

	public void LeftShoePush(){

		// Skipped while the shoe is still animating, so pushes every frame do not restart the
		// motion.
		if (!LeanTween.isTweening (leftShoe)) {
			RaycastHit hit;
			// Probes 0.25 units straight down from a point a quarter unit to the world-left of the
			// scooter. With no ground hit there is no animation.
			Ray ray = new Ray (transform.position + Vector3.left * 0.25f, Vector3.down);
			if (Physics.Raycast (ray, out hit, 0.25f)) {
				// The start and end points are repeated, so the spline begins and ends at the
				// shoe's current local position. In between it dips to just above the ground hit
				// and then trails back by 0.25.
				Vector3[] path = new Vector3[] {leftShoe.transform.localPosition, leftShoe.transform.localPosition, leftShoe.transform.parent.InverseTransformPoint (hit.point) + Vector3.up * 0.125f, leftShoe.transform.parent.InverseTransformPoint (hit.point) + Vector3.back * 0.25f + Vector3.up * 0.125f, leftShoe.transform.localPosition, leftShoe.transform.localPosition};

				LTSpline baseSpline = new LTSpline (path);
				LeanTween.moveLocal (leftShoe, baseSpline, 0.5f).setEase (LeanTweenType.easeInOutSine);

				Vector3 localRot = new Vector3 (leftShoe.transform.localEulerAngles.x + 30, leftShoe.transform.localEulerAngles.y, 0);
				// Tilts the shoe 30 degrees and back, 0.25 s each way, matching the 0.5 s path.
				LeanTween.rotateLocal (leftShoe, localRot, 0.25f).setLoopPingPong (1);
			}
		}
	}

	public void RightShoePush(){

		// Mirror of LeftShoePush using a probe a quarter unit to the right.
		if (!LeanTween.isTweening (rightShoe)) {
			RaycastHit hit;
			Ray ray = new Ray (transform.position + Vector3.right * 0.25f, Vector3.down);
			if (Physics.Raycast (ray, out hit, 0.25f)) {
				Vector3[] path = new Vector3[] {rightShoe.transform.localPosition, rightShoe.transform.localPosition, rightShoe.transform.parent.InverseTransformPoint (hit.point) + Vector3.up * 0.125f, rightShoe.transform.parent.InverseTransformPoint (hit.point) + Vector3.back * 0.25f + Vector3.up * 0.125f, rightShoe.transform.localPosition, rightShoe.transform.localPosition};

				LTSpline baseSpline = new LTSpline (path);
				LeanTween.moveLocal (rightShoe, baseSpline, 0.5f).setEase (LeanTweenType.easeInOutSine);

				Vector3 localRot = new Vector3 (rightShoe.transform.localEulerAngles.x + 30, rightShoe.transform.localEulerAngles.y, 0);
				LeanTween.rotateLocal (rightShoe, localRot, 0.25f).setLoopPingPong (1);
			}
		}
	}

	void OnCollisionEnter (Collision col) {
		// Grinding starts only when not crashed, the other collider has a GrindBox, the first
		// contact is the "Board" collider and a board touch is held.
		if (!crashed && col.collider.GetComponent<GrindBox> () != null && col.contacts [0].thisCollider.name == "Board" && firstTouchOnBoard && Input.touchCount > 0) {
			grindSpeed = rb.velocity.magnitude;
			grindDirection = col.collider.transform.forward;
			// Rail forward is flipped to whichever sense is closer to the travel direction, so the
			// angle used below is at most 90 degrees.
			if (Vector3.Angle (rb.velocity, grindDirection) > Vector3.Angle (rb.velocity, -grindDirection)) {
				grindDirection = -grindDirection;
			}
			// Speed is scaled by alignment. Example: 5 m/s at 30 degrees to the rail gives
			// 5*(60/90) = 3.33 m/s, all redirected along the rail.
			grindSpeed *= (90f - Vector3.Angle (rb.velocity, grindDirection)) / 90f;
			grindSpeed = Mathf.Max (grindSpeed, 0f);
			rb.angularVelocity = Vector3.zero;
			rb.velocity = grindDirection * grindSpeed;
		} else if (col.relativeVelocity.magnitude > 2.5f && !crashed) {
			if (col.contacts [0].thisCollider.tag == "Hitter" || col.contacts [0].otherCollider.tag == "Hitter") {
				crashed = true;
				// Releases every rotation lock so the scooter tumbles; reset and rewind restore
				// the Z lock.
				rb.freezeRotation = false;
				rb.velocity *= 0.5f;
				rb.angularVelocity *= 0.5f;
				PlaySound ("Land", true, 1f, 1f);
				PlaySound ("Crash", true, 1f, 1f);

				// Shoes become free physics objects thrown along the halved velocity, and their
				// tweens are cancelled so they stop driving the shoe transforms.
				leftShoe.transform.parent = null;
				leftShoe.GetComponent<Rigidbody> ().isKinematic = false;
				leftShoe.GetComponent<BoxCollider> ().enabled = true;
				leftShoe.GetComponent<Rigidbody> ().AddForce (rb.velocity * 25f + Vector3.up * 2.5f);

				LeanTween.cancel (leftShoe);

				rightShoe.transform.parent = null;
				rightShoe.GetComponent<Rigidbody> ().isKinematic = false;
				rightShoe.GetComponent<BoxCollider> ().enabled = true;
				rightShoe.GetComponent<Rigidbody> ().AddForce (rb.velocity * 25f + Vector3.up * 2.5f);

				LeanTween.cancel (rightShoe);

				touch1Indicator.transform.position = Vector3.up * -1000;
				touch2Indicator.transform.position = Vector3.up * -1000;

				mc.ComboText("Crashed! - 50 pts");
				// A crash costs 50 freestyle points.
				cc.freestyleScore -= 50;

				autoCam.m_FollowTilt = false;
			}
		}

		grounded = true;
		if (!crashed) {
			// Landing volume grows with impact speed. Example: 3 m/s gives (2.5*0.15)*0.25 =
			// 0.094. The false overlap flag avoids restarting a landing sound that is already
			// playing.
			PlaySound ("Land", false, Mathf.Min ((col.relativeVelocity.magnitude - 0.5f) * 0.15f, 1f) * 0.25f, 1f);
		}
	}

	void OnCollisionStay (Collision col) {
		if (!crashed && col.collider.GetComponent<GrindBox> () != null && col.contacts [0].thisCollider.name == "Board") {

			// A grindSpeed of zero means no grind has started yet. This retries the entry check
			// from OnCollisionEnter each contact frame, also requiring more than 0.5 m/s.
			if (grindSpeed == 0) {
				if (rb.velocity.magnitude > 0.5f && firstTouchOnBoard && Input.touchCount > 0) {
					grindSpeed = rb.velocity.magnitude;
					grindDirection = col.collider.transform.forward;
					if (Vector3.Angle (rb.velocity, grindDirection) > Vector3.Angle (rb.velocity, -grindDirection)) {
						grindDirection = -grindDirection;
					}
					grindSpeed *= (90f - Vector3.Angle (rb.velocity, grindDirection)) / 90f;
					rb.angularVelocity = Vector3.zero;
					rb.velocity = grindDirection * grindSpeed;
				}
			}

			// While above 0.5 m/s, velocity is pinned to the rail and decays by 0.025 m/s per
			// second. Grind sound volume follows the remaining speed and is refreshed without
			// restarting.
			if (grindSpeed > 0.5f) {
				if(firstTouchOnBoard && Input.touchCount > 0){
					rb.angularVelocity = Vector3.zero;
				}
				rb.velocity = grindDirection * grindSpeed;
				grindSpeed -= Time.deltaTime * 0.025f;
				PlaySound ("Grind", false, Mathf.Min ((grindSpeed - 0.5f) * 0.15f, 1f) * 0.25f, 1f);

			} else {
				StopSound ("Grind");
			}
		}

		// Grind time only counts for board contacts while an active grind is above 0.5 m/s.
		if (!crashed && col.contacts [0].thisCollider.name == "Board") {
			if (grindSpeed > 0.5f) {
				grindTime += Time.deltaTime;
			}	
		}

		grounded = true;
	}

	/// <summary>
	/// Chooses the direction of the brake lean; set true whenever no finger is down.
	/// </summary>
	bool leanForward;

	/// <summary>
	/// Trick timers and flags. Each is reset at the take-off, landing or ground state that starts
	/// or ends its trick.
	/// </summary>
	float airTime;
	float frontWheelTime;
	float rearWheelTime;
	float grindTime;

	Vector3 lastFacing;
	/// <summary>
	/// Sum of per-frame angles between facing vectors during a flight; lastFacing holds the
	/// previous frame's forward.
	/// </summary>
	float spinAngle;
	bool flipped;
	bool barSpin;
	bool noFooter;
	float fakieTime;
	bool fakieBeforeLaunch;
	bool smithGrind;
	bool feebleGrind;
	/// <summary>
	/// Ground roll under the scooter from the last probe, or 0 when nothing was hit.
	/// </summary>
	float finalZ;

	void OnCollisionExit(Collision col){
		// Leaving any collider ends the grind. Grinds over 0.5 s score, with Feeble ranked over
		// Smith and BoardSlide as the fallback; "F1" shows one decimal, so 1.26 s reads 1.3s.
		StopSound ("Grind");
		if (grindTime > 0.5f) {
			if (feebleGrind) {
				mc.RegisterTrick (OldTrick.FeebleGrind, grindTime, "Feeble Grind " + grindTime.ToString ("F1") + "s");
			} else if (smithGrind) {
				mc.RegisterTrick (OldTrick.SmithGrind, grindTime, "Smith Grind " + grindTime.ToString ("F1") + "s");
			} else {
				mc.RegisterTrick (OldTrick.BoardSlide, grindTime, "BoardSlide Grind " + grindTime.ToString ("F1") + "s");
			}
		}
		// Clearing both lets the next rail contact start a fresh grind.
		grindTime = 0f;
		grindSpeed = 0f;
	}

	void ShoeJumps(){

		// Each shoe hops on its own only if it is not already animating: it rises 0.125 and nudges
		// forward, tilting 30 degrees, then returns over another 0.25 s.
		if (!LeanTween.isTweening (leftShoe)) {
			LeanTween.moveLocalY (leftShoe, leftShoe.transform.localPosition.y + 0.125f, 0.25f).setEase (LeanTweenType.easeInOutSine).setLoopPingPong (1);
			LeanTween.moveLocalZ (leftShoe, leftShoe.transform.localPosition.z + 0.0125f, 0.25f).setEase (LeanTweenType.easeInOutSine).setLoopPingPong (1);

			Vector3 localRot = new Vector3 (leftShoe.transform.localEulerAngles.x + 30, leftShoe.transform.localEulerAngles.y, 0);
			LeanTween.rotateLocal (leftShoe, localRot, 0.25f).setLoopPingPong (1);
		}

		if (!LeanTween.isTweening (rightShoe)) {
			LeanTween.moveLocalY (rightShoe, rightShoe.transform.localPosition.y + 0.125f, 0.25f).setEase (LeanTweenType.easeInOutSine).setLoopPingPong (1);				
			LeanTween.moveLocalZ (rightShoe, rightShoe.transform.localPosition.z + 0.0125f, 0.25f).setEase (LeanTweenType.easeInOutSine).setLoopPingPong (1);

			Vector3 localRot = new Vector3 (rightShoe.transform.localEulerAngles.x + 30, rightShoe.transform.localEulerAngles.y, 0);
			LeanTween.rotateLocal (rightShoe, localRot, 0.25f).setLoopPingPong (1);
		}
	}

	public void TwoFootHighJump(){

		// Animates only when both shoes are free, but it always marks No Footer for the next
		// landing.
		if (!LeanTween.isTweening (leftShoe) && !LeanTween.isTweening (rightShoe)) {
			// Random.Range with ints returns 0 or 1, so half the time, and whenever finalZ is 0,
			// the shoes split to opposite sides.
			if (Random.Range (0, 2) == 0 || finalZ == 0) {
				RightShoeOut ();
				LeftShoeOut ();
			} else {
				// Otherwise both shoes swing to the same side, chosen by finalZ.
				LeanTween.moveLocalY (leftShoe, leftShoeOrigPos.y + 0.3f, 0.35f).setEase (LeanTweenType.easeInOutSine).setLoopPingPong (1).setDelay (0.1f);
				LeanTween.moveLocalX (leftShoe, leftShoeOrigPos.x + (finalZ > 0 ? 0.5f : -0.5f), 0.25f).setEase (LeanTweenType.easeInOutSine).setLoopPingPong (1).setDelay (0.2f);

				Vector3 localRot = new Vector3 (leftShoe.transform.localEulerAngles.x + 30, leftShoe.transform.localEulerAngles.y, 0);
				LeanTween.rotateLocal (leftShoe, localRot, 0.25f).setLoopPingPong (1);

				LeanTween.moveLocalY (rightShoe, rightShoeOrigPos.y + 0.3f, 0.35f).setEase (LeanTweenType.easeInOutSine).setLoopPingPong (1).setDelay (0.1f);				
				LeanTween.moveLocalX (rightShoe, rightShoeOrigPos.x + (finalZ > 0 ? 0.5f : -0.5f), 0.25f).setEase (LeanTweenType.easeInOutSine).setLoopPingPong (1).setDelay (0.2f);

				localRot = new Vector3 (rightShoe.transform.localEulerAngles.x + 30, rightShoe.transform.localEulerAngles.y, 0);
				LeanTween.rotateLocal (rightShoe, localRot, 0.25f).setLoopPingPong (1);
			}
		}

		noFooter = true;
	}

	/// <summary>
	/// outTime stretches the sideways and tilt motion; the lift takes 0.1 s longer. TrackTricks
	/// passes 0.4 during long front-wheel rides.
	/// </summary>
	public void RightShoeOut(float outTime = 0.25f){
		if (!LeanTween.isTweening (rightShoe)) {
			LeanTween.moveLocalY (rightShoe, rightShoeOrigPos.y + 0.3f, outTime + 0.1f).setEase (LeanTweenType.easeInOutSine).setLoopPingPong (1).setDelay (0.1f);				
			LeanTween.moveLocalX (rightShoe, rightShoeOrigPos.x + 0.5f, outTime).setEase (LeanTweenType.easeInOutSine).setLoopPingPong (1).setDelay (0.2f);

			Vector3 localRot = new Vector3 (rightShoe.transform.localEulerAngles.x + 30, rightShoe.transform.localEulerAngles.y, 0);
			LeanTween.rotateLocal (rightShoe, localRot, outTime).setLoopPingPong (1);
		}
	}

	/// <summary>
	/// Left counterpart of RightShoeOut with fixed timing, moving 0.5 to the negative X side.
	/// </summary>
	public void LeftShoeOut(){
		if (!LeanTween.isTweening (leftShoe)) {
			LeanTween.moveLocalY (leftShoe, leftShoeOrigPos.y + 0.3f, 0.35f).setEase (LeanTweenType.easeInOutSine).setLoopPingPong (1).setDelay (0.1f);
			LeanTween.moveLocalX (leftShoe, leftShoeOrigPos.x + -0.5f, 0.25f).setEase (LeanTweenType.easeInOutSine).setLoopPingPong (1).setDelay (0.2f);

			Vector3 localRot = new Vector3 (leftShoe.transform.localEulerAngles.x + 30, leftShoe.transform.localEulerAngles.y, 0);
			LeanTween.rotateLocal (leftShoe, localRot, 0.25f).setLoopPingPong (1);
		}
	}

	void TrackTricks() {

		// A crash clears all counters so no trick in progress is scored.
		if (crashed) {
			lastFacing = transform.forward;
			grindTime = 0f;
			airTime = 0f;
			frontWheelTime = 0f;
			rearWheelTime = 0f;
			spinAngle = 0;
			flipped = false;
			barSpin = false;
			noFooter = false;
			fakieTime = 0f;
			fakieBeforeLaunch = false;
			return;
		}

		if (!grounded) {
			// On the take-off frame, spin tracking restarts, and the flight counts as fakie if
			// horizontal travel was more than 170 degrees from facing.
			if (wasGrounded) {
				lastFacing = transform.forward;
				spinAngle = 0;
				flipped = false;
				barSpin = false;
				fakieBeforeLaunch = false;
				if (Vector3.Angle (new Vector3 (rb.velocity.x, 0, rb.velocity.z), new Vector3 (transform.forward.x, 0, transform.forward.z)) > 170) {
					fakieBeforeLaunch = true;
				}
			}

			airTime += Time.deltaTime;

			// Example: a steady full turn over 60 frames adds 6 degrees each frame, 360 in total.
			spinAngle += Vector3.Angle (transform.forward, lastFacing);
			lastFacing = transform.forward;
			// Being upside down within 30 degrees at any point in the flight marks a flip.
			if (Vector3.Angle (transform.up, Vector3.down) < 30) {
				flipped = true;
			}

			// Any nonzero bar spin during the flight counts as a bar spin.
			if (steerRotSpeed != 0) {
				barSpin = true;
			}
		}

		if (!wasGrounded && grounded) {
			if (airTime > 1f) {
				mc.RegisterTrick (OldTrick.Air, airTime, "Wicked Air " + airTime.ToString ("F1") + "s");
			}

			airTime = 0;

			// Rounds to the nearest half turn. Example: 200 gives 180, and 280 gives 360.
			spinAngle = Mathf.RoundToInt (spinAngle / 180f) * 180f;

			if (flipped) {
				if (spinAngle == 180) {
					mc.RegisterTrick (OldTrick.BriFlip, 0, "Bri Flip");
				}
				if (spinAngle == 360) {
					mc.RegisterTrick (OldTrick.Flip360, 0, spinAngle.ToString () + " Flip");
				}
				if (spinAngle == 540) {
					mc.RegisterTrick (OldTrick.Flip540, 0, spinAngle.ToString () + " Flip");
				}
				if (spinAngle == 720) {
					mc.RegisterTrick (OldTrick.Flip720, 0, spinAngle.ToString () + " Flip");
				}
				if (spinAngle == 900) {
					mc.RegisterTrick (OldTrick.Flip900, 0, spinAngle.ToString () + " Flip");
				}
				if (spinAngle == 1080) {
					mc.RegisterTrick (OldTrick.Flip1080, 0, spinAngle.ToString () + " Flip");
				}
			} else if (spinAngle > 0) {
				if (spinAngle == 180) {
					mc.RegisterTrick (OldTrick.Spin180, 0, spinAngle.ToString () + " Spin");
				}
				if (spinAngle == 360) {
					mc.RegisterTrick (OldTrick.Spin360, 0, spinAngle.ToString () + " Spin");
				}
				if (spinAngle == 540) {
					mc.RegisterTrick (OldTrick.Spin540, 0, spinAngle.ToString () + " Spin");
				}
				if (spinAngle == 720) {
					mc.RegisterTrick (OldTrick.Spin720, 0, spinAngle.ToString () + " Spin");
				}
				if (spinAngle == 900) {
					mc.RegisterTrick (OldTrick.Spin900, 0, spinAngle.ToString () + " Spin");
				}
				// Spins of 1080 or more all score as the 1080 spin, while flips only score at
				// exact values up to 1080.
				if (spinAngle >= 1080) {
					mc.RegisterTrick (OldTrick.Spin1080, 0, spinAngle.ToString () + " Spin");
				}
			}

			if (barSpin) {
				mc.RegisterTrick (OldTrick.BarSpin, 0, "Bar Spin");
			}

			if (noFooter) {
				// Cleared only here, so a No Footer from TwoFootHighJump scores on the next
				// landing.
				noFooter = false;
				mc.RegisterTrick (OldTrick.NoFooter, 0, "No Footer");
			}

			// A fakie launch with at least a half turn, landing moving within 45 degrees of
			// facing, is a Half Cab, or a Half Cab Flair when flipped.
			if (spinAngle >= 180 && fakieBeforeLaunch) {
				if (Vector3.Angle (new Vector3 (rb.velocity.x, 0, rb.velocity.z), new Vector3 (transform.forward.x, 0, transform.forward.z)) < 45) {
					if (!flipped) {
						mc.RegisterTrick (OldTrick.HalfCab, 0, "Half Cab");
					} else {
						mc.RegisterTrick (OldTrick.HalfCabFlair, 0, "Half Cab Flair");
					}
				}
			}

			if (flipped && !fakieBeforeLaunch) {
				if (Vector3.Angle (new Vector3 (rb.velocity.x, 0, rb.velocity.z), new Vector3 (transform.forward.x, 0, transform.forward.z)) > 135) {
					mc.RegisterTrick (OldTrick.FlipFakie, 0, "Flip Fakie");
				}
			}
		}

		// Front-only contact times a Hang 5 and, after 1 s, swings the right shoe out, restarting
		// each time the tween ends. Rear-only contact times a Manual.
		if (frontWheel.isGrounded && !backWheel.isGrounded) {
			frontWheelTime += Time.deltaTime;

			if (frontWheelTime > 1f) {
				RightShoeOut (0.4f);
			}
		} else if (!frontWheel.isGrounded && backWheel.isGrounded) {
			rearWheelTime += Time.deltaTime;
		} else {
			// With both or neither wheel down, rides over 1 s score and both timers reset.
			if (frontWheelTime > 1f) {
				mc.RegisterTrick (OldTrick.Hang5, frontWheelTime, "Hang 5 " + frontWheelTime.ToString ("F1") + "s");
			}
			if (rearWheelTime > 1f) {
				mc.RegisterTrick (OldTrick.Manual, rearWheelTime, "Manual " + rearWheelTime.ToString ("F1") + "s");
			}
			frontWheelTime = 0;
			rearWheelTime = 0;
		}

		// Rolling on the ground with travel more than 170 degrees from facing times a Fakie, which
		// scores past 1 s once it ends.
		if (grounded && Vector3.Angle (rb.velocity, transform.forward) > 170) {
			fakieTime += Time.deltaTime;
		} else {
			if (fakieTime > 1f) {
				mc.RegisterTrick (OldTrick.Fakie, fakieTime, "Fakie " + fakieTime.ToString ("F1") + "s");
			}

			fakieTime = 0;
		}

		// Grind type flags latch during a grind and clear once grindTime is back to 0.
		// OnCollisionExit reads them before that happens.
		if (grindTime > 0) {
			if (!frontWheel.isGrounded && backWheel.isGrounded) {
				smithGrind = true;
			}
			if (frontWheel.isGrounded && !backWheel.isGrounded) {
				feebleGrind = true;
			}
		} else {
			smithGrind = false;
			feebleGrind = false;
		}
	}

	public void PlaySound(string soundName, bool overlap = true, float volume = 1f, float pitch = 1f){
		// With overlap true, the sound restarts even if it is playing; otherwise it only starts
		// when silent. Pitch and volume are updated on every call, so repeated calls adjust a
		// playing loop.
		if (overlap || !transform.FindChild ("Audio/" + soundName).GetComponent<AudioSource> ().isPlaying) {
			transform.FindChild ("Audio/" + soundName).GetComponent<AudioSource> ().Play ();
		}
		transform.FindChild ("Audio/" + soundName).GetComponent<AudioSource> ().pitch = pitch;
		transform.FindChild ("Audio/" + soundName).GetComponent<AudioSource> ().volume = volume;
	}

	public void StopSound(string soundName){
		// Looks up the child AudioSource under "Audio/" by name, as PlaySound does.
		transform.FindChild ("Audio/" + soundName).GetComponent<AudioSource> ().Stop ();
	}
}
