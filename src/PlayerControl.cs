/*
 * Drives a rigidbody rider. FixedUpdate moves speed toward targetSpeed, aligns to the ground from
 * a short downward raycast and steers. Collisions set grounded and can start special states:
 * grinding along a spline, a big jump, a hand plant or a crash. These states are flags shared by
 * every method, and each one switches off normal movement while it lasts. Balancing runs alongside
 * grinds, hand plants and trick landings: a tilt drifts away from zero, the player must counter
 * it, and a crash follows if it passes ±100. Update handles jump input and double-tap counting,
 * and sounds are child AudioSources under "Audio/".
 */
using UnityEngine;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerControl : MonoBehaviour
{
    /// <summary>
    /// Speed gained per second while below targetSpeed; speed falls at twice this rate when above
    /// it.
    /// </summary>
    public float acceleration = 2f;
    public float turnSpeed = 180f;
    public float maxSpeed = 6f;
    public float jumpPower = 50000f;
    /// <summary>
    /// targetSpeed lost per second while grounded and steering normally, so speed drifts down
    /// without input.
    /// </summary>
    public float naturalBrake = 1f;
    /// <summary>
    /// Per-second rate at which balancingDirection grows away from zero, multiplied by 2.3 during a
    /// hand plant; Horizontal input counters at up to twice this rate.
    /// </summary>
    public float balanceTiltSpeed = 30f;

    [HideInInspector]
    public float speed;
    /// <summary>
    /// The value speed is pulled toward each physics step; it is raised by forward input and
    /// downhill slope, and lowered by braking and uphill slope.
    /// </summary>
    public float targetSpeed;
    public float turnDirection;
    Rigidbody rb;
    PlayerAnimation pa;
    [HideInInspector]
    public bool grounded;
    /// <summary>
    /// grounded as it was at the end of the previous FixedUpdate, compared with the current value
    /// to detect the landing step.
    /// </summary>
    public bool wasGrounded;
    public bool crashed;
    public bool grinding;
    public float grindTime;
    /// <summary>
    /// Position along the grind spline, 0 to 1, where the grind began; travel is added to it, or
    /// subtracted from it for a backward grind.
    /// </summary>
    public float initialRatioOnGrindPath;
    public bool balancing;
    public float balancingTime;
    /// <summary>
    /// Pitch and roll of the ground below as euler angles in 0 to 360, taken from the latest
    /// raycast, or 0 when nothing is within reach.
    /// </summary>
    float finalZ;
    float finalX;
    public bool bigJump;
    /// <summary>
    /// Seconds spent off the ground; reset on landing, and read for the short jump grace, landing
    /// volume and trick landings.
    /// </summary>
    public float airTime;
    LTSpline grindSpline;
    public bool grindSplineForward;
    /// <summary>
    /// Signed tilt while balancing: it starts near zero and grows in the direction of its own sign.
    /// </summary>
    public float balancingDirection;

    /// <summary>
    /// Set to LateUpdate while a tween or hand plant moves the transform directly, and back to
    /// FixedUpdate afterwards.
    /// </summary>
    public AutoCam autoCam;

    /// <summary>
    /// Counts of Move presses per direction, read as double taps for tricks and cleared by
    /// DetectDoubleTaps.
    /// </summary>
    public int LeftTapCount;
    public int RightTapCount;
    public int UpTapCount;
    public int DownTapCount;
    public float noTapTime;

    public bool handPlant;

    /// <summary>
    /// Pose that ResetScooter restores.
    /// </summary>
    public Vector3 originalPos;
    public Quaternion originalRot;

    // Use this for initialization
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        pa = GetComponent<PlayerAnimation>();
    }
	
    // Update is called once per frame
    void Update()
    {
        if (!crashed)
        {
            DetectDoubleTaps();

            // A jump is allowed on the ground, while grinding or hand planting, or within 0.15 s
            // of leaving the ground outside a big jump.
            if (grounded || grinding || handPlant || (!bigJump && airTime < 0.15f))
            {

                if (CrossPlatformInputManager.GetButtonDown("Jump") || CrossPlatformInputManager.GetButtonDown("Hand") || CrossPlatformInputManager.GetButtonDown("Foot"))
                {

                    // finalX is a raw 0–360 angle, so above half maxSpeed a jump is ignored unless
                    // finalX lies between 0 and 70; for example 350 blocks it and 10 allows it.
                    if ((finalX > 70) && (speed > maxSpeed / 2))
                        return;
                    else
                        SmallJump();

                }
            }
        }
    }

    void FixedUpdate()
    {
        if (!crashed)
        {
            if (grounded)
            {
                // Forward input lifts a positive target below max straight to maxSpeed, and a zero
                // target to half of it. Example: maxSpeed 6 and targetSpeed 0 gives 3 on this
                // step, then 6 on the next while the input holds.
                if (CrossPlatformInputManager.GetAxis("Vertical") > 0)
                {
                    if ((targetSpeed < maxSpeed) && (targetSpeed > 0))
                        targetSpeed = maxSpeed;

                    if (targetSpeed <= 0)
                        targetSpeed = maxSpeed / 2f;
                }

                if (CrossPlatformInputManager.GetAxis("Vertical") < -0.5f)
                    targetSpeed = 0;

                // Speed rises at acceleration and falls at twice that rate; with acceleration 2
                // that is +2 or −4 per second.
                if (targetSpeed > speed)
                {
                    speed += acceleration * Time.deltaTime;
                }
                if (targetSpeed < speed)
                {
                    speed -= acceleration * Time.deltaTime * 2;
                }
                if (speed < 0)
                    speed = 0;

                // targetSpeed can exceed maxSpeed from slope gain, but speed itself stays within 0
                // to maxSpeed.
                if (speed > maxSpeed)
                    speed = maxSpeed;
            }
            else
            {
                airTime += Time.deltaTime;
            }

            if (!grinding && !bigJump && !handPlant)
            {
                // Skipped while a spline, tween or hand plant owns the position.
                rb.MovePosition(rb.position + speed * transform.forward * Time.deltaTime);
            }

            RaycastHit hit;
            Ray updateNormalRay = new Ray(transform.position, -transform.up);

            // Cleared first so that, with no ground within 1.25 units, the target orientation is
            // level.
            finalZ = 0;
            finalX = 0;

            if (Physics.Raycast(updateNormalRay, out hit, 1.25f))
            {

                // Up is the ground normal and forward runs along the slope under the rider's right
                // axis; only the pitch and roll of this are kept.
                Quaternion newRotation = Quaternion.LookRotation(Vector3.Cross(transform.right, hit.normal), hit.normal);

                finalZ = newRotation.eulerAngles.z;
                finalX = newRotation.eulerAngles.x;

            }


            Quaternion updateTargetRotation = Quaternion.Euler(finalX, rb.rotation.eulerAngles.y, finalZ);

            if (!bigJump && grounded && !balancing)
            {
                // Turns at most 120 degrees per second toward the ground; skipped in the air and
                // while balancing, so those poses are not overridden.
                rb.rotation = Quaternion.RotateTowards(rb.rotation, updateTargetRotation, 120 * Time.deltaTime);
            }

            if (grounded && !grinding && !bigJump && !handPlant)
            {
                float h = CrossPlatformInputManager.GetAxis("Horizontal");
                // Squares the stick and keeps its sign for finer control near centre: 0.5 gives
                // 0.25 and −0.5 gives −0.25.
                turnDirection = (h < 0 ? -1 : 1) * h * h;
                // Roll adds its own turn: DeltaAngle(finalZ, 0)/90 is ±1 at 90° of roll. With
                // turnSpeed 180, no input and finalZ 10, the yaw change is −10/90 × 180 = −20
                // degrees per second.
                rb.rotation = Quaternion.Euler(rb.rotation.eulerAngles + Vector3.up * turnSpeed * Time.deltaTime * (turnDirection + Mathf.DeltaAngle(finalZ, 0) / 90));

                if (targetSpeed > 0)
                    targetSpeed -= naturalBrake * Time.deltaTime;

                // The ground's pitch, from -180 to 180 and negative nose down: downhill adds
                // 4 × angle / 90 a second, uphill takes angle / 360. Example: 45° down adds 2 a
                // second, 45° up takes 0.125.
                float slope = Mathf.DeltaAngle(finalX, 0);
                if (slope < 0)
                {
                    targetSpeed += (-slope) * 4 * Time.deltaTime / 90;
                }
                else
                {
                    targetSpeed += (-slope) / 4 * Time.deltaTime / 90;
                }
            }

            if (grinding)
            {
                grindTime += Time.deltaTime;
                // Travel is grindTime over the seconds needed for the whole spline (distance /
                // speed). Example: length 10, speed 5, start 0.2; after 1 s the ratio is 0.2 + 1/2
                // = 0.7.
                float ratioOnGrindPath = initialRatioOnGrindPath + grindTime / (grindSpline.distance / speed);
                if (!grindSplineForward)
                {
                    ratioOnGrindPath = initialRatioOnGrindPath - grindTime / (grindSpline.distance / speed);
                }

                // Passing either end of the spline ends the grind.
                if (ratioOnGrindPath >= 1 || ratioOnGrindPath <= 0)
                {
                    StopGrind();
                }
                else
                {
                    grindSpline.place(transform, ratioOnGrindPath);

                    if (!grindSplineForward)
                    {
                        // Turns the placed pose around so a backward grind faces the way it moves.
                        transform.Rotate(Vector3.up, 180, Space.Self);
                    }

                    // Non-overlapping, so the loop keeps playing while its volume follows speed,
                    // up to 0.5.
                    PlaySound("Grind", false, (speed / maxSpeed) * 0.5f, 1);
                }
            }

            if (balancing)
            {
                balancingTime += Time.deltaTime;

                // With no input the tilt only grows. Starting at 0.05 with balanceTiltSpeed 30, it
                // passes 100 in about 3.3 s, or in about 1.45 s during a hand plant at 69 per
                // second.
                if (balancingDirection > 0)
                {
                    balancingDirection += ((handPlant) ? 2.3f : 1) * balanceTiltSpeed * Time.deltaTime;
                }
                else
                {
                    balancingDirection -= ((handPlant) ? 2.3f : 1) * balanceTiltSpeed * Time.deltaTime;
                }

                if (balancingDirection > 100 || balancingDirection < -100)
                {
                    Crash();
                    // Leaving here skips the landing and roll-audio steps for this physics step.
                    return;
                }


                CheckBalanceControls();

                // Plain balances end by themselves after 3 s; grinds last until the spline ends,
                // and hand plants until a jump or crash ends the balance.
                if (balancingTime > 3 && !grinding)
                {
                    if (!handPlant)
                    {
                        StopBalancing();
                    }
                }
            }
        }

        if (!wasGrounded && grounded)
        {
            // Volume is 0.1 per second of air time, capped at 1; for example, 4 s in the air gives
            // 0.4.
            PlaySound("Land", false, Mathf.Min(0.1f * airTime, 1), 1);

            if (pa.trickTime <= 0 && !balancing && !crashed)
            {
                pa.ResetAnim();
            }

            // Double-tapping up (or down, just below) while more than 0.3 s in the air lands into
            // a balance trick, unless a trick animation is still running.
            if (pa.trickTime <= 0 && UpTapCount == 2 && airTime > 0.3f)
            {
                pa.FootJam();
                StartBalancing();
            }
            if (pa.trickTime <= 0 && DownTapCount == 2 && airTime > 0.3f)
            {
                pa.Hang5();
                StartBalancing();
            }


            // Cleared only after the checks above have read it.
            airTime = 0;
        }

        if (grounded && !crashed)
        {
            // Roll volume rises to 0.25 and pitch from 0.9 to 1.2 as speed reaches maxSpeed.
            transform.FindChild("Audio/Roll").GetComponent<AudioSource>().volume = (speed / maxSpeed) * 0.25f;
            transform.FindChild("Audio/Roll").GetComponent<AudioSource>().pitch = 0.9f + (speed / maxSpeed) * 0.3f;
        }
        else if (crashed || airTime > 0.1f)
        {
            transform.FindChild("Audio/Roll").GetComponent<AudioSource>().volume = 0;
        }

        // Saved for the next step's landing check.
        wasGrounded = grounded;
    }

    void OnCollisionEnter(Collision col)
    {
        if (!grinding && !bigJump && !handPlant)
        {
            // A grind needs a GrindBox, the Grind button held, and more than a quarter of
            // maxSpeed.
            if (col.collider.GetComponent<GrindBox>() != null && CrossPlatformInputManager.GetButton("Grind") && speed > maxSpeed / 4)
            {
                StartGrind(col.collider.GetComponent<GrindBox>().LTPath, col);
            }
            else if (col.contacts[0].thisCollider.CompareTag("Hitter") && Vector3.Angle(transform.forward, -Vector3.up) > 30)
            {
                // Above two-thirds of maxSpeed in the air this crashes; otherwise both speeds are
                // halved.
                if (speed > maxSpeed * 2 / 3 && !grounded)
                {
                    Crash();
                    return;
                }

                targetSpeed *= 0.5f;
                speed *= 0.5f;

                RaycastHit hit;
                Ray updateNormalRay = new Ray(transform.position, transform.forward);

                if (Physics.Raycast(updateNormalRay, out hit, 1.25f))
                {
                    // turnAngle is how far the wall normal is from pointing straight back, and it
                    // is negated when the normal is nearer the rider's left. Example: a normal
                    // 150° from forward gives 30, and the heading turns by 60 degrees.
                    float hitAngle = Vector3.Angle(hit.normal, transform.forward);
                    float turnAngle = Mathf.DeltaAngle(hitAngle, 180);
                    if (Vector3.Angle(hit.normal, transform.right) > Vector3.Angle(hit.normal, -transform.right))
                    {
                        turnAngle = -turnAngle;
                    }
                    rb.rotation = Quaternion.Euler(rb.rotation.eulerAngles + Vector3.up * turnAngle * 2);
                }
            }
            else
            {
                // Any other contact snaps pitch and roll to the last ground reading and counts as
                // ground.
                rb.rotation = Quaternion.Euler(finalX, rb.rotation.eulerAngles.y, finalZ);
                grounded = true;
            }

            if (!grinding && !handPlant)
            {
                if (col.collider.GetComponent<JumpBox>() != null && !handPlant)
                {
                    // A double tap left or right into a JumpBox starts a hand plant instead of a
                    // jump.
                    if (LeftTapCount >= 2 || RightTapCount >= 2)
                    {
                        StartHandPlant(col.contacts[0].point);
                    }
                    else
                    {
                        if (col.collider.GetComponent<JumpBox>().mandatory)
                        {
                            BigJump();
                        }
                        else if (CrossPlatformInputManager.GetAxis("Vertical") < 0.3f && Mathf.DeltaAngle(finalX, -90) > -50 && speed > maxSpeed / 2)
                        {
                            BigJump();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps grounded true while touching, and lets a grind start on a rail that was already being
    /// touched when Grind is pressed.
    /// </summary>
    void OnCollisionStay(Collision col)
    {
        if (!grinding && !handPlant)
        {

            grounded = true;
        }



        if (col.collider.GetComponent<GrindBox>() != null && !grinding && !handPlant && CrossPlatformInputManager.GetButton("Grind") && speed > maxSpeed / 4)
        {
            StartGrind(col.collider.GetComponent<GrindBox>().LTPath, col);
        }
    }

    /// <summary>
    /// Only on a steep enough ramp, checked the same way as for a big jump.
    /// </summary>
    void StartHandPlant(Vector3 handPlantPos)
    {
        if (Mathf.DeltaAngle(finalX, -90) > -50)
        {

            StartBalancing();

            // Points forward straight up, with the up axis horizontal and facing back from the old
            // heading.
            rb.rotation = Quaternion.LookRotation(Vector3.up, Vector3.Cross(transform.right, Vector3.down));
            rb.isKinematic = true;

            handPlant = true;

            grounded = false;

            rb.angularVelocity = Vector3.zero;
            rb.velocity = Vector3.zero;

            // Pinned 0.1 above the contact point while kinematic; the balance drifts 2.3 times
            // faster here.
            transform.position = handPlantPos + Vector3.up * 0.1f;

            autoCam.m_UpdateType = AutoCam.UpdateType.LateUpdate;

            if (LeftTapCount >= 2)
            {
                pa.HandPlantLeft();
            }
            else
            {
                pa.HandPlantRight();
            }

        }
    }

    /// <summary>
    /// Lifts 0.2 along local up, returns to physics facing down, and restores camera timing and
    /// animation.
    /// </summary>
    void StopHandPlant()
    {

        transform.position += transform.up * 0.2f;
        rb.isKinematic = false;
        rb.rotation = Quaternion.LookRotation(Vector3.down, transform.up);
        handPlant = false;
        autoCam.m_UpdateType = AutoCam.UpdateType.FixedUpdate;
        pa.ResetAnim();

    }

    /// <summary>
    /// Tweens the kinematic body straight up by 0.4 × speed over speed/maxSpeed seconds; speed 6
    /// with maxSpeed 6 rises 2.4 units in 1 s.
    /// </summary>
    void BigJump()
    {
        rb.rotation = Quaternion.LookRotation(Vector3.up, Vector3.Cross(transform.right, Vector3.down));
        rb.isKinematic = true;
        bigJump = true;
        grounded = false;
        rb.angularVelocity = Vector3.zero;
        rb.velocity = Vector3.up * rb.velocity.magnitude;
        rb.MovePosition(rb.position + transform.up * 0.2f);
        autoCam.m_UpdateType = AutoCam.UpdateType.LateUpdate;

		LeanTween.move(rb.gameObject, transform.position + Vector3.up * speed * 0.4f, speed / maxSpeed).setEase(LeanTweenType.easeOutSine).setOnComplete((object success) => {

			rb.isKinematic = false;
			rb.rotation = Quaternion.LookRotation(Vector3.down, transform.up);
			bigJump = false;
			autoCam.m_UpdateType = AutoCam.UpdateType.FixedUpdate;
			pa.ResetAnim();

        });

        PlaySound("Jump", false, 0.3f, 1f);

        if (balancing)
        {
            StopBalancing();
        }
    }

    void StopGrind()
    {
        // The guard makes repeat calls do nothing, so Crash and ResetScooter can call this freely.
        if (grinding)
        {
            grinding = false;

            StopSound("Grind");
            rb.isKinematic = false;
            rb.MovePosition(rb.position + Vector3.up * 0.1f);

            pa.ResetAnim();
            StopBalancing();
        }

    }

    void StartGrind(LeanTweenPath ltp, Collision col)
    {
        if (!grinding)
        {
            grindSplineForward = true;
            grindSpline = new LTSpline(ltp.vec3);
            // The grind runs toward whichever end of the rail's forward axis the rider faces more.
            if (Vector3.Angle(transform.forward, col.collider.transform.forward) > Vector3.Angle(transform.forward, -col.collider.transform.forward))
            {
                grindSplineForward = false;
            }
            initialRatioOnGrindPath = grindSpline.ratioAtPoint(col.contacts[0].point);
            // At least 10% of the rail must lie ahead, so a forward contact at ratio 0.95 starts
            // no grind.
            if ((initialRatioOnGrindPath < 0.9f && grindSplineForward) || (!grindSplineForward && initialRatioOnGrindPath > 0.1f))
            {
                grounded = false;
                grinding = true;
                rb.isKinematic = true;
                grindTime = 0;
                pa.Grind();
                StartBalancing();
            }
        }
    }

    void StartBalancing()
    {
        // Its sign decides which way the tilt will grow.
        balancingDirection = Random.Range(-0.1f, 0.1f);
        balancing = true;
        balancingTime = 0;
    }

    void StopBalancing()
    {
        balancing = false;
        pa.ResetAnim();
        // Ending a balance also ends a hand plant.
        if (handPlant)
        {
            StopHandPlant();
        }
    }

    void OnCollisionExit(Collision col)
    {
        // Clears grounded on any exit; OnCollisionStay sets it again while other contacts remain.
        grounded = false;
    }

    void Crash()
    {
        StopGrind();
        StopBalancing();

        crashed = true;
        speed = 0;
        targetSpeed = 0;
        balancing = false;
        grinding = false;

        PlaySound("Land", true, 1f, 1f);
        PlaySound("Crash", true, 1f, 1f);
        pa.Crash();

        // Control returns after 3 s, with the rider left where it crashed.
        LeanTween.delayedCall(3, () =>
        {
            crashed = false;
            pa.ResetAnim();
        });

    }

    void CheckBalanceControls()
    {
        if (CrossPlatformInputManager.GetAxis("Horizontal") != 0)
        {
            // Input pushes at twice balanceTiltSpeed. Full opposite stick gives 60 against a drift
            // of 30, which wins; during a hand plant the drift of 69 outweighs it.
            balancingDirection += CrossPlatformInputManager.GetAxis("Horizontal") * balanceTiltSpeed * 2 * Time.deltaTime;
        }
    }

    void SmallJump()
    {
        if (grinding)
            StopGrind();
        if (balancing)
            StopBalancing();

        // No jump force is added while a trick animation is running, though the grind and balance
        // have already ended.
        if (pa.trickTime <= 0)
        {
            pa.SmallJump();
            rb.AddForce(Vector3.up * jumpPower);
            PlaySound("Jump", false, 0.2f, 1f);
        }
    }

    public void PlaySound(string soundName, bool overlap = true, float volume = 1, float pitch = 1)
    {
        // With overlap false, a clip that is already playing keeps running, but its pitch and
        // volume are still updated.
        if (overlap || !transform.FindChild("Audio/" + soundName).GetComponent<AudioSource>().isPlaying)
        {
            transform.FindChild("Audio/" + soundName).GetComponent<AudioSource>().Play();
        }

        transform.FindChild("Audio/" + soundName).GetComponent<AudioSource>().pitch = pitch;
        transform.FindChild("Audio/" + soundName).GetComponent<AudioSource>().volume = volume;
    }

    public void StopSound(string soundName)
    {
        transform.FindChild("Audio/" + soundName).GetComponent<AudioSource>().Stop();
    }

    public void DetectDoubleTaps()
    {

        // With the stick idle, a lone single tap expires after 0.6 s and any count after 1.5 s; a
        // second tap within that gap makes a double tap.
        if (CrossPlatformInputManager.GetAxis("Vertical") == 0 && CrossPlatformInputManager.GetAxis("Horizontal") == 0)
        {
            noTapTime += Time.deltaTime;

            if (noTapTime > 0.6f)
            {
                if (UpTapCount == 1 || DownTapCount == 1 || RightTapCount == 1 || LeftTapCount == 1)
                {
                    UpTapCount = 0;
                    DownTapCount = 0;
                    RightTapCount = 0;
                    LeftTapCount = 0;
                    noTapTime = 0;
                }

            }

            if (noTapTime > 1.5f)
            {
                UpTapCount = 0;
                DownTapCount = 0;
                RightTapCount = 0;
                LeftTapCount = 0;
                noTapTime = 0;
            }

        }

        if (CrossPlatformInputManager.GetAxis("Vertical") > 0.3f && CrossPlatformInputManager.GetButtonDown("Move"))
        {

            UpTapCount++;
            noTapTime = 0;
        }

        // A down tap clears the other directions' counts.
        if (CrossPlatformInputManager.GetAxis("Vertical") < -0.3f && CrossPlatformInputManager.GetButtonDown("Move"))
        {

            DownTapCount++;
            noTapTime = 0;
            UpTapCount = 0;
            RightTapCount = 0;
            LeftTapCount = 0;
        }

        if (CrossPlatformInputManager.GetAxis("Horizontal") > 0.1f && CrossPlatformInputManager.GetButtonDown("Move"))
        {

            RightTapCount++;
            noTapTime = 0;
        }

        if (CrossPlatformInputManager.GetAxis("Horizontal") < -0.1f && CrossPlatformInputManager.GetButtonDown("Move"))
        {

            LeftTapCount++;
            noTapTime = 0;
        }

        // Holding any jump button clears all counts.
        if (CrossPlatformInputManager.GetButton("Jump") || CrossPlatformInputManager.GetButton("Hand") || CrossPlatformInputManager.GetButton("Foot"))
        {

            LeftTapCount = 0;
            noTapTime = 0;
            UpTapCount = 0;
            DownTapCount = 0;
            RightTapCount = 0;
        }
    }

    /// <summary>
    /// Restores the saved pose and stops all motion; crashed and airTime keep their values.
    /// </summary>
    public void ResetScooter()
    {
        StopGrind();
        StopBalancing();
        speed = 0;
        targetSpeed = 0;

        transform.position = originalPos;
        transform.rotation = originalRot;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        pa.ResetAnim();
    }
}
