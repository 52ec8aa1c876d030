/*
 * Animates a scooter rider by reparenting the shoe, hand, steering and scooter objects and running
 * LeanTween tweens on them. Each frame Update reads state flags from the scene's PlayerControl to
 * lean the bar and deck into turns, count down the trickTime lock, spin the deck in the air from
 * horizontal input and fire a foot push while forward is held on the ground. The trick entry
 * points first call ResetAnim, which cancels tweens and snaps every part back to the local poses
 * captured in Start. They then pick a trick from the buttons and axes, set trickTime, start tweens
 * and register the trick with TrickControl. Crash hands the four limbs to physics, and the reset
 * methods take them back as kinematic children.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerAnimation : MonoBehaviour
{
    /// <summary>
    /// Found by type anywhere in the scene, not on this object; its crashed, balancing, grounded,
    /// grinding, handPlant, bigJump, airTime and turnDirection values steer every branch of Update.
    /// </summary>
    private PlayerControl pc;
    private Rigidbody rb;

    /// <summary>
    /// Parent of the steering at rest and, during most tricks, of both shoes, so tweening it
    /// carries them along; ResetScooter puts it back at zero local position and rotation under this
    /// transform.
    /// </summary>
    public GameObject scooter;
    public GameObject steering;
    public GameObject rightShoe;
    public GameObject leftShoe;

    /// <summary>
    /// Pivot the deck is moved under for heel and tail whips; its local position is also reused as
    /// the steering's rest position in ResetSteering.
    /// </summary>
    public Transform tailWhipRotObj;
    /// <summary>
    /// Pivot that both deck and steering are moved under for the Bri air, so one tween turns them
    /// together.
    /// </summary>
    public Transform briRotObj;

    public GameObject rightHand;
    public GameObject leftHand;

    // Original Local Positions
    private Vector3 leftShoeOrigPos;
    /// <summary>
    /// Captured once in Start relative to each part's parent at that moment; ResetFeet reapplies
    /// them under this transform and ResetHands under steering, so the poses only match if the
    /// scene starts with the same parents.
    /// </summary>
    private Quaternion leftShoeOrigRot;
    private Vector3 rightShoeOrigPos;
    private Quaternion rightShoeOrigRot;
    private Vector3 leftHandOrigPos;
    private Quaternion leftHandOrigRot;
    private Vector3 rightHandOrigPos;
    private Quaternion rightHandOrigRot;

    /// <summary>
    /// Seconds a trick owns the rig; while positive, Update skips the turn lean, air spin and push
    /// and counts it down. Tricks that set it to 0 never start that countdown, so no timed
    /// ResetAnim follows them.
    /// </summary>
    public float trickTime;

    private TrickControl tc;

    // Start is called before the first frame update
    void Start()
    {
        // TrickControl and Rigidbody must sit on this same GameObject; PlayerControl is looked up
        // scene-wide.
        tc = GetComponent<TrickControl>();
        rb = GetComponent<Rigidbody>();
        pc = FindObjectOfType<PlayerControl>();

        // Must run before any Reset method, since those restore these captured values.
        leftShoeOrigPos = leftShoe.transform.localPosition;
        leftShoeOrigRot = leftShoe.transform.localRotation;
        rightShoeOrigPos = rightShoe.transform.localPosition;
        rightShoeOrigRot = rightShoe.transform.localRotation;

        leftHandOrigPos = leftHand.transform.localPosition;
        leftHandOrigRot = leftHand.transform.localRotation;
        rightHandOrigPos = rightHand.transform.localPosition;
        rightHandOrigRot = rightHand.transform.localRotation;
    }

    /// <summary>
    /// Starts at 0, so the first frame that meets the push conditions pushes at once. After that it
    /// counts down only on frames where those conditions still hold. Releasing forward therefore
    /// pauses the countdown rather than clearing it.
    /// </summary>
    private float pushDelay;
    void Update()
    {
        // After a crash the whole method is skipped, so the limbs thrown by Crash are left to
        // physics.
        if(!pc.crashed)
        {
            if(trickTime <= 0)
            {
                if(!pc.balancing)
                {
                    // Bar yaw is 30° per unit of turnDirection, e.g. 1 gives 30° of yaw and -15°
                    // of deck roll. RotateTowards moves at 360° per second, so a full 30° change
                    // takes about 1/12 s.
                    Quaternion targetRot = Quaternion.Euler(0f, pc.turnDirection * 30f, 0f);
                    steering.transform.localRotation = Quaternion.RotateTowards(steering.transform.localRotation, targetRot, 360f * Time.deltaTime);

                    Quaternion rollRot = Quaternion.Euler(0f, 0f, -pc.turnDirection * 15f);
                    // Assigns the whole local rotation, so any pitch or yaw left on the deck is
                    // eased back toward zero while steering.
                    scooter.transform.localRotation = Quaternion.RotateTowards(scooter.transform.localRotation, rollRot, 360f * Time.deltaTime);
                }
            }
            else
            {
                // On the frame this crosses zero the rig is reset. A grind or hand plant is exempt
                // because its pose is meant to hold while that state lasts.
                trickTime -= Time.deltaTime;

                // Reset Scooter and Steering Position
                if(trickTime <= 0 && !pc.grinding && !pc.handPlant)
                    ResetAnim();
            }

            // Air handling starts on a big jump or after more than 0.15 s off the ground, so brief
            // bumps don't trigger it.
            if(pc.bigJump || (!pc.grounded && pc.airTime > 0.15f))
            {
                // Shoes are moved under the deck so they turn with it. Yaw is added at 720° per
                // second times the horizontal axis, e.g. axis 0.5 at 60 fps adds 6° per frame. The
                // deck is rebuilt from its own Euler angles each frame.
                if(trickTime <= 0 && !pc.balancing)
                {
                    // Foot In Air
                    leftShoe.transform.parent = scooter.transform;
                    rightShoe.transform.parent = scooter.transform;

                    // One Axis Rotation
                    scooter.transform.localRotation = Quaternion.Euler(scooter.transform.localRotation.eulerAngles.x, scooter.transform.localRotation.eulerAngles.y + CrossPlatformInputManager.GetAxis("Horizontal") * 720 * Time.deltaTime, scooter.transform.localRotation.eulerAngles.z);
                }
            }


            // Push
            if(pc.grounded && !pc.crashed && trickTime <= 0 && !pc.balancing && CrossPlatformInputManager.GetAxis("Vertical") > 0.3f)
            {
                // One push per 2 seconds of held forward input; RightShoePush itself does nothing
                // if the shoe is already tweening or no ground is found below.
                if(pushDelay <= 0)
                {
                    RightShoePush();
                    pushDelay = 2f;
                }
                else
                {
                    pushDelay -= Time.deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// For each of the four limbs this cancels tweens, detaches it into world space, makes its
    /// Rigidbody dynamic, enables its BoxCollider and pushes it forward along this transform and
    /// upward at 2500 each. Each limb must carry both components. Deck and steering are left as
    /// they are.
    /// </summary>
    public void Crash()
    {
        // Cancelling first stops a running tween from writing the transform after physics has
        // taken it over.
        LeanTween.cancel(leftShoe);
        leftShoe.transform.parent = null;
        leftShoe.GetComponent<Rigidbody>().isKinematic = false;
        leftShoe.GetComponent<BoxCollider>().enabled = true;
        leftShoe.GetComponent<Rigidbody>().AddForce((transform.forward * 2500f) + Vector3.up * 2500f);

        LeanTween.cancel(rightShoe);
        rightShoe.transform.parent = null;
        rightShoe.GetComponent<Rigidbody>().isKinematic = false;
        rightShoe.GetComponent<BoxCollider>().enabled = true;
        rightShoe.GetComponent<Rigidbody>().AddForce((transform.forward * 2500f) + Vector3.up * 2500f);

        LeanTween.cancel(leftHand);
        leftHand.transform.parent = null;
        leftHand.GetComponent<Rigidbody>().isKinematic = false;
        leftHand.GetComponent<BoxCollider>().enabled = true;
        leftHand.GetComponent<Rigidbody>().AddForce((transform.forward * 2500f) + Vector3.up * 2500f);

        LeanTween.cancel(rightHand);
        rightHand.transform.parent = null;
        rightHand.GetComponent<Rigidbody>().isKinematic = false;
        rightHand.GetComponent<BoxCollider>().enabled = true;
        rightHand.GetComponent<Rigidbody>().AddForce((transform.forward * 2500f) + Vector3.up * 2500f);
    }


    #region "RESET"

    // Set Scooter and Steering to Original Position
    public void ResetAnim()
    {
        // Hands are reattached under steering before steering is repositioned, so they follow it
        // to its rest pose. Scooter is reset before steering, which is then parented to it.
        ResetFeet();
        ResetHands();
        ResetScooter();
        ResetSteering();
    }

    // Reset Hand Anim
    public void ResetHands()
    {
        // Cancelling before the pose is set keeps an unfinished tween from overwriting the
        // restored values on the next frame.
        LeanTween.cancel(leftHand);
        LeanTween.cancel(rightHand);

        // Reparenting comes first because the stored local values are only correct relative to
        // steering.
        leftHand.transform.parent = steering.transform;
        leftHand.transform.localPosition = leftHandOrigPos;
        leftHand.transform.localRotation = leftHandOrigRot;
        // Kinematic with collider off undoes what Crash set, so hands ride the bar again.
        leftHand.GetComponent<Rigidbody>().isKinematic = true;
        leftHand.GetComponent<BoxCollider>().enabled = false;

        rightHand.transform.parent = steering.transform;
        rightHand.transform.localPosition = rightHandOrigPos;
        rightHand.transform.localRotation = rightHandOrigRot;
        rightHand.GetComponent<Rigidbody>().isKinematic = true;
        rightHand.GetComponent<BoxCollider>().enabled = false;
    }

    // Reset Foot Anim
    public void ResetFeet()
    {
        LeanTween.cancel(leftShoe);
        LeanTween.cancel(rightShoe);

        // Shoes return under this transform rather than the deck, undoing the foot-in-air
        // parenting used by tricks.
        leftShoe.transform.parent = transform;
        leftShoe.transform.localPosition = leftShoeOrigPos;
        leftShoe.transform.localRotation = leftShoeOrigRot;
        leftShoe.GetComponent<Rigidbody>().isKinematic = true;
        leftShoe.GetComponent<BoxCollider>().enabled = false;

        rightShoe.transform.parent = transform;
        rightShoe.transform.localPosition = rightShoeOrigPos;
        rightShoe.transform.localRotation = rightShoeOrigRot;
        rightShoe.GetComponent<Rigidbody>().isKinematic = true;
        rightShoe.GetComponent<BoxCollider>().enabled = false;
    }

    // Center Scooter
    public void ResetScooter()
    {
        LeanTween.cancel(scooter);

        // Pulls the deck back out of tailWhipRotObj or briRotObj if a whip or Bri air moved it
        // there.
        scooter.transform.parent = transform;
        scooter.transform.localPosition = Vector3.zero;
        scooter.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    // Reset Steering
    public void ResetSteering()
    {
        // Steering may have been moved under this transform or briRotObj by a trick; it goes back
        // under the deck.
        LeanTween.cancel(steering);

        steering.transform.parent = scooter.transform;
        steering.transform.localRotation = Quaternion.Euler(Vector3.zero);
        // Uses the whip pivot's local position value as the bar's local position under the deck.
        steering.transform.localPosition = tailWhipRotObj.localPosition;
    }

    #endregion

    #region "ANIMATIONS"

    // Small Jump Animations
    public void SmallJump()
    {
        // Logged on every call, whatever branch matches.
        Debug.Log("smallJump");
        // Each trick starts from the rest pose with no leftover tweens. Branches are tested in
        // order and the first match wins. For example, Jump with vertical -0.5 and horizontal 0.8
        // gives a Nollie, not a TailWhip. Any axis at exactly ±0.3 with the others inside the
        // deadzone matches nothing.
        ResetAnim();

        // Nollie
        if(CrossPlatformInputManager.GetButton("Jump") && CrossPlatformInputManager.GetAxis("Vertical") < -0.3f)
        {
            // Deck pitches to 45° and rises 0.25 in 0.1 s. The return tweens start at trickTime -
            // 0.1 = 0.3 s, so the deck lands at rest exactly when the 0.4 s lock ends.
            trickTime = 0.4f;

            LeanTween.rotateLocal(scooter, new Vector3(45f, 0f, 0f), 0.1f);
            LeanTween.rotateLocal(scooter, new Vector3(0f, 0f, 0f), 0.1f).setDelay(trickTime - 0.1f);
            LeanTween.moveLocalY(scooter, 0.25f, 0.1f);
            LeanTween.moveLocalY(scooter, 0f, 0.1f).setDelay(trickTime - 0.1f);

            // Foot In Air
            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            // Jump Foot Anim
            FeetJump();

            tc.RegisterTrick(Trick.Nollie);
        }

        // HeelWhip
        else if(CrossPlatformInputManager.GetButton("Jump") && CrossPlatformInputManager.GetAxis("Horizontal") < -0.3f)
        {
            // Steering is pulled out under this transform so only the deck spins. The deck turns
            // with tailWhipRotObj through -360° in 0.4 s, and the pivot ends where it began. The
            // remaining 0.3 s of the 0.7 s lock holds the bar out before ResetAnim reattaches it.
            trickTime = 0.7f;

            // Board Out
            steering.transform.parent = transform;
            scooter.transform.parent = tailWhipRotObj;

            // Rotation
            LeanTween.rotateAroundLocal(tailWhipRotObj.gameObject, Vector3.up, -360f, 0.4f);

            // Jump Foot Anim
            FeetJump();

            tc.RegisterTrick(Trick.HeelWhip);
        }

        // TailWhip
        else if(CrossPlatformInputManager.GetButton("Jump") && CrossPlatformInputManager.GetAxis("Horizontal") > 0.3f)
        {
            // Same as HeelWhip with the pivot turning +360°.
            trickTime = 0.7f;

            // Board Out
            steering.transform.parent = transform;
            scooter.transform.parent = tailWhipRotObj;

            // Rotation
            LeanTween.rotateAroundLocal(tailWhipRotObj.gameObject, Vector3.up, 360f, 0.4f);

            // Jump Foot Anim
            FeetJump();

            tc.RegisterTrick(Trick.TailWhip);
        }

        // Front Flip
        else if(CrossPlatformInputManager.GetButton("Foot") && CrossPlatformInputManager.GetAxis("Vertical") > 0.3f)
        {
            // One full forward rotation over 0.7 s about the deck's local x axis. The lift
            // ping-pongs 0.35 s up to 0.5 and 0.35 s back, so it peaks halfway through the flip.
            trickTime = 0.7f;

            // Foot In Air
            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            // Rotation
            LeanTween.rotateAroundLocal(scooter, Vector3.right, 360f, 0.7f);
            LeanTween.moveLocalY(scooter, 0.5f, 0.35f).setLoopPingPong(1);

            // Jump Foot Anim
            FeetJump();

            tc.RegisterTrick(Trick.FrontFlip);
        }

        // Backflip
        else if(CrossPlatformInputManager.GetButton("Foot") && CrossPlatformInputManager.GetAxis("Vertical") < -0.3f)
        {
            // Mirror of the front flip, turning -360°.
            trickTime = 0.7f;

            // Foot In Air
            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            // Rotation
            LeanTween.rotateAroundLocal(scooter, Vector3.right, -360f, 0.7f);
            LeanTween.moveLocalY(scooter, 0.5f, 0.35f).setLoopPingPong(1);

            // Jump Foot Anim
            FeetJump();

            tc.RegisterTrick(Trick.BackFlip);
        }

        // 360
        else if(CrossPlatformInputManager.GetButton("Foot") && CrossPlatformInputManager.GetAxis("Horizontal") > 0.3f)
        {
            // Full yaw spin of the deck over 0.7 s with the shoes riding on it; the bar spins
            // along because it is the deck's child.
            trickTime = 0.7f;

            // Foot In Air
            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            // Rotation
            LeanTween.rotateAroundLocal(scooter, Vector3.up, 360f, 0.7f);

            // Jump Foot Anim
            FeetJump();

            tc.RegisterTrick(Trick.Right360);
        }

        // 360
        else if(CrossPlatformInputManager.GetButton("Foot") && CrossPlatformInputManager.GetAxis("Horizontal") < -0.3f)
        {
            // Mirror of the right 360, turning -360°.
            trickTime = 0.7f;

            // Foot In Air
            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            // Rotation
            LeanTween.rotateAroundLocal(scooter, Vector3.up, -360f, 0.7f);

            // Jump Foot Anim
            FeetJump();

            tc.RegisterTrick(Trick.Left360);
        }

        // Barspin Left To Right
        else if(CrossPlatformInputManager.GetButton("Hand") && CrossPlatformInputManager.GetAxis("Horizontal") > 0.3f)
        {
            // Only the bar spins, 360° in 0.7 s. Hands are detached under this transform so they
            // don't spin with it.
            trickTime = 0.7f;

            // Foot In Air
            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            // Rotation
            LeanTween.rotateAroundLocal(steering, Vector3.up, 360f, 0.7f);

            // Jump Foot Anim
            FeetJump();

            // Hand Animation
            leftHand.transform.parent = transform;
            rightHand.transform.parent = transform;

            // Read after reparenting, so these offsets are in this transform's space. The hands
            // move 0.2 apart in z, up 0.1 and yaw 45° in 0.1 s, and stay there until ResetAnim at
            // the end of the lock.
            LeanTween.moveLocalZ(leftHand, leftHand.transform.localPosition.z + 0.2f, 0.1f);
            LeanTween.moveLocalY(leftHand, leftHand.transform.localPosition.y + 0.1f, 0.1f);
            LeanTween.rotateLocal(leftHand, new Vector3(0f, 45f, 0f), 0.1f);

            LeanTween.moveLocalZ(rightHand, rightHand.transform.localPosition.z - 0.2f, 0.1f);
            LeanTween.moveLocalY(rightHand, rightHand.transform.localPosition.y + 0.1f, 0.1f);
            LeanTween.rotateLocal(rightHand, new Vector3(0f, 45f, 0f), 0.1f);

            tc.RegisterTrick(Trick.BarSpinRight);
        }

        // Barspin Right To Left
        else if(CrossPlatformInputManager.GetButton("Hand") && CrossPlatformInputManager.GetAxis("Horizontal") < -0.3f)
        {
            // Mirror of the left-to-right barspin with reversed hand offsets and -45° yaw.
            trickTime = 0.7f;

            // Foot In Air
            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            // Rotation
            LeanTween.rotateAroundLocal(steering, Vector3.up, -360f, 0.7f);

            // Jump Foot Anim
            FeetJump();

            // Hand Animation
            leftHand.transform.parent = transform;
            rightHand.transform.parent = transform;

            LeanTween.moveLocalZ(leftHand, leftHand.transform.localPosition.z - 0.2f, 0.1f);
            LeanTween.moveLocalY(leftHand, leftHand.transform.localPosition.y + 0.1f, 0.1f);
            LeanTween.rotateLocal(leftHand, new Vector3(0f, -45f, 0f), 0.1f);

            LeanTween.moveLocalZ(rightHand, rightHand.transform.localPosition.z + 0.2f, 0.1f);
            LeanTween.moveLocalY(rightHand, rightHand.transform.localPosition.y + 0.1f, 0.1f);
            LeanTween.rotateLocal(rightHand, new Vector3(0f, -45f, 0f), 0.1f);

            tc.RegisterTrick(Trick.BarSpinLeft);
        }

        // One Hander
        else if(CrossPlatformInputManager.GetButton("Hand") && CrossPlatformInputManager.GetAxis("Vertical") > 0.3f)
        {
            // No lock and no timed reset. Every tween here ping-pongs 0.35 s out and 0.35 s back,
            // so the parts return by themselves after 0.7 s.
            trickTime = 0f;

            // Foot In Air
            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            // Jump Foot Anim
            FeetJump();

            // Rotation
            LeanTween.rotateAroundLocal(steering, Vector3.up, -60f, 0.35f).setLoopPingPong(1);
            // Rolls the deck 30° while the bar yaws -60°, both out and back.
            LeanTween.rotateAroundLocal(scooter, Vector3.forward, 30f, 0.35f).setLoopPingPong(1);

            // Left Hand Translation
            LeanTween.moveLocalX(scooter, 0.2f, 0.35f).setLoopPingPong(1);

            // Right Hand Grab
            LeanTween.moveLocalX(rightHand, rightHand.transform.localPosition.x + 0.5f, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalZ(rightHand, rightHand.transform.localPosition.z - 0.5f, 0.35f).setLoopPingPong(1);
            // The right hand stays under steering, so its offsets and 90° yaw are relative to the
            // moving bar.
            LeanTween.rotateLocal(rightHand, new Vector3(0f, 90f, 0f), 0.35f).setLoopPingPong(1);

            tc.RegisterTrick(Trick.OneHander);
        }

        // Bri Air
        else if(CrossPlatformInputManager.GetButton("Hand") && CrossPlatformInputManager.GetAxis("Vertical") < -0.3f)
        {
            // Deck and bar both go under briRotObj. The pivot reaches (180, 0, 45) in 0.35 s, and
            // a second tween delayed 0.35 s brings it back to zero by 0.7 s, when the lock ends.
            trickTime = 0.7f;

            // Board Out
            scooter.transform.parent = briRotObj;
            steering.transform.parent = briRotObj;

            // Rotation
            LeanTween.rotateLocal(briRotObj.gameObject, new Vector3(180f, 0f, 45f), 0.35f);
            LeanTween.rotateLocal(briRotObj.gameObject, new Vector3(0f, 0f, 0f), 0.35f).setDelay(0.35f);

            // Sideways shift of 0.1 out and back over the same 0.7 s.
            LeanTween.moveLocalX(briRotObj.gameObject, 0.1f, 0.35f).setLoopPingPong(1);

            // Jump Foot Anim
            FeetJump();

            tc.RegisterTrick(Trick.Bri);
        }

        // Bunnyhop
        else if(CrossPlatformInputManager.GetButton("Jump") && Mathf.Abs(CrossPlatformInputManager.GetAxis("Horizontal")) < 0.3f && Mathf.Abs(CrossPlatformInputManager.GetAxis("Vertical")) < 0.3f)
        {
            // Both axes must be inside the ±0.3 deadzone. Shoes stay under this transform, so only
            // they hop while the deck stays put.
            trickTime = 0f;

            // Jump Foot Anim
            FeetJump();

            tc.RegisterTrick(Trick.BunnyHop);
        }

        // No Footer
        else if(CrossPlatformInputManager.GetButton("Foot") && Mathf.Abs(CrossPlatformInputManager.GetAxis("Horizontal")) < 0.3f && Mathf.Abs(CrossPlatformInputManager.GetAxis("Vertical")) < 0.3f)
        {
            // Both shoe-out calls would skip if their shoe were tweening, but ResetAnim has just
            // cancelled everything, so both run.
            trickTime = 0f;

            // Foot Out
            RightShoeOut(0.25f);
            LeftShoeOut();

            tc.RegisterTrick(Trick.NoFooter);
        }

        // TailGrab
        else if(CrossPlatformInputManager.GetButton("Hand") && Mathf.Abs(CrossPlatformInputManager.GetAxis("Horizontal")) < 0.3f && Mathf.Abs(CrossPlatformInputManager.GetAxis("Vertical")) < 0.3f)
        {
            // Same deck and bar motion as the one hander. Here the right hand is moved under the
            // deck so its absolute targets are points on the deck.
            trickTime = 0f;

            // Feet In Air
            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            // Jump Foot Anim
            FeetJump();

            // Rotation
            LeanTween.rotateAroundLocal(steering, Vector3.up, -60f, 0.35f).setLoopPingPong(1);
            LeanTween.rotateAroundLocal(scooter, Vector3.forward, 30f, 0.35f).setLoopPingPong(1);

            // Left Hand Translation
            LeanTween.moveLocalX(scooter, 0.2f, 0.35f).setLoopPingPong(1);

            // Right Hand Grab
            rightHand.transform.parent = scooter.transform;
            // Left hand remains on the bar and only tilts back 45°, out and back.
            LeanTween.rotateLocal(leftHand, new Vector3(-45f, 0f, 0f), 0.35f).setLoopPingPong(1);

            LeanTween.moveLocalZ(rightHand, -0.27f, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalY(rightHand, 0.1f, 0.35f).setLoopPingPong(1);
            LeanTween.moveLocalX(rightHand, 0f, 0.35f).setLoopPingPong(1);
            LeanTween.rotateLocal(rightHand, new Vector3(0f, 70f, 0f), 0.35f).setLoopPingPong(1);

            tc.RegisterTrick(Trick.TailGrab);
        }
    }

    // Grind Animations
    public void Grind()
    {
        // Lock stays at 0 and Update never resets while grinding, so the pose holds until a later
        // ResetAnim. Order matters: the neutral stick is tested first, then vertical before
        // horizontal, e.g. vertical 0.5 with horizontal 0.5 gives a NoseGrind.
        ResetAnim();
        trickTime = 0f;

        // Boardslide
        if(Mathf.Abs(CrossPlatformInputManager.GetAxis("Horizontal")) < 0.3f && Mathf.Abs(CrossPlatformInputManager.GetAxis("Vertical")) < 0.3f)
        {
            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            // Deck yawed 90° across the rail with 10° of roll; the feet ride on it.
            LeanTween.rotateLocal(scooter, new Vector3(0f, 90f, -10f), 0.1f);

            tc.RegisterTrick(Trick.BoardSlide);
        }

        // Nosegrind Frontside
        else if(CrossPlatformInputManager.GetAxis("Vertical") > 0.3f)
        {
            // Pitches the nose down 45° across the rail and shifts the deck back and up by 0.23
            // each.
            LeanTween.rotateLocal(scooter, new Vector3(45f, 90f, -10f), 0.1f);
            LeanTween.moveLocal(scooter, new Vector3(-0.23f, 0.23f, 0f), 0.1f);

            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            // With outTime 0.7 the shoe rises over 0.8 s and swings out over 0.7 s, then returns
            // the same way.
            RightShoeOut(0.7f);

            tc.RegisterTrick(Trick.NoseGrind);
        }

        // Tailgrind Frontside
        else if(CrossPlatformInputManager.GetAxis("Vertical") < -0.3f)
        {
            // Mirror of the nosegrind: tail down 45°, shifted the other way in x, roll flipped.
            LeanTween.rotateLocal(scooter, new Vector3(-45f, 90f, 10f), 0.1f);
            LeanTween.moveLocal(scooter, new Vector3(0.23f, 0.23f, 0f), 0.1f);

            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            RightShoeOut(0.7f);

            tc.RegisterTrick(Trick.TailGrind);
        }

        // Smithgrind
        else if(CrossPlatformInputManager.GetAxis("Horizontal") > 0.3f)
        {
            // Deck turned 45° and shifted 0.1 back in x; no shoe comes off.
            LeanTween.rotateLocal(scooter, new Vector3(0f, 45f, -10f), 0.1f);
            LeanTween.moveLocal(scooter, new Vector3(-0.1f, 0f, 0f), 0.1f);

            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            tc.RegisterTrick(Trick.SmithGrind);
        }

        // Feeblegrind
        else if(CrossPlatformInputManager.GetAxis("Horizontal") < -0.3f)
        {
            // Mirror of the Smith grind with -45° yaw and opposite roll, same shift.
            LeanTween.rotateLocal(scooter, new Vector3(0f, -45f, 10f), 0.1f);
            LeanTween.moveLocal(scooter, new Vector3(-0.1f, 0f, 0f), 0.1f);

            leftShoe.transform.parent = scooter.transform;
            rightShoe.transform.parent = scooter.transform;

            tc.RegisterTrick(Trick.FeebleGrind);
        }
    }

    // Grab Animations
    public void Grab()
    {

    }

    // Air Animations
    public void AirTime()
    {

    }

    /// <summary>
    /// Registers no trick with TrickControl. The shoe tweens have no ping-pong, so the right shoe
    /// stays out until the next ResetAnim. Targets come from the stored rest pose, not the current
    /// one.
    /// </summary>
    public void FootJam()
    {
        ResetAnim();
        trickTime = 0f;

        LeanTween.rotateLocal(scooter, new Vector3(45f, 0f, 0f), 0.1f);
        LeanTween.moveLocalY(scooter, 0.3f, 0.1f);

        // Foot In Air
        leftShoe.transform.parent = scooter.transform;
        rightShoe.transform.parent = scooter.transform;

        // Right Shoe Out
        LeanTween.moveLocalY(rightShoe, rightShoeOrigPos.y + 0.3f, 0.35f).setEase(LeanTweenType.easeInOutSine).setDelay(0.1f);
        LeanTween.moveLocalX(rightShoe, rightShoeOrigPos.x + 0.5f, 0.25f).setEase(LeanTweenType.easeInOutSine).setDelay(0.2f);
        Vector3 rot = new Vector3(rightShoe.transform.localEulerAngles.x + 30f, rightShoe.transform.localEulerAngles.y, 0f);
        LeanTween.rotateLocal(rightShoe, rot, 0.25f);
    }

    /// <summary>
    /// Same as FootJam with the deck pitched the other way, -45°, and lifted only 0.18.
    /// </summary>
    public void Hang5()
    {
        ResetAnim();
        trickTime = 0f;

        LeanTween.rotateLocal(scooter, new Vector3(-45f, 0f, 0f), 0.1f);
        LeanTween.moveLocalY(scooter, 0.18f, 0.1f);

        // Foot In Air
        leftShoe.transform.parent = scooter.transform;
        rightShoe.transform.parent = scooter.transform;

        // Right Shoe Out
        LeanTween.moveLocalY(rightShoe, rightShoeOrigPos.y + 0.3f, 0.35f).setEase(LeanTweenType.easeInOutSine).setDelay(0.1f);
        LeanTween.moveLocalX(rightShoe, rightShoeOrigPos.x + 0.5f, 0.25f).setEase(LeanTweenType.easeInOutSine).setDelay(0.2f);
        Vector3 rot = new Vector3(rightShoe.transform.localEulerAngles.x + 30f, rightShoe.transform.localEulerAngles.y, 0f);
        LeanTween.rotateLocal(rightShoe, rot, 0.25f);
    }

    // General Jump Animation for the Feet
    private void FeetJump()
    {
        // Left Shoe
        LeanTween.moveLocalY(leftShoe, leftShoe.transform.localPosition.y + 0.125f, 0.25f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
        // FeetJump offsets are taken from each shoe's current local pose under its current parent.
        // Callers that moved the shoes under the deck therefore get a hop relative to the deck.
        // Each shoe rises 0.125 and tilts 30° over 0.25 s and returns over the next 0.25 s. The
        // rotation's z is forced to 0.
        LeanTween.moveLocalZ(leftShoe, leftShoe.transform.localPosition.z + 0.0125f, 0.25f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);

        Vector3 rot = new Vector3(leftShoe.transform.localEulerAngles.x + 30f, leftShoe.transform.localEulerAngles.y, 0f);
        LeanTween.rotateLocal(leftShoe, rot, 0.25f).setLoopPingPong(1);

        // Right Shoe
        LeanTween.moveLocalY(rightShoe, rightShoe.transform.localPosition.y + 0.125f, 0.25f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
        LeanTween.moveLocalZ(rightShoe, rightShoe.transform.localPosition.z + 0.0125f, 0.25f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);

        rot = new Vector3(rightShoe.transform.localEulerAngles.x + 30f, rightShoe.transform.localEulerAngles.y, 0f);
        LeanTween.rotateLocal(rightShoe, rot, 0.25f).setLoopPingPong(1);
    }

    public void TwoFootHighJump()
    {

    }

    /// <summary>
    /// Skips entirely if any tween is running on the right shoe, so calls can't stack. Targets are
    /// 0.3 up and 0.5 out from the rest pose. With the default 0.25, the rise runs 0.35 s out and
    /// 0.35 s back starting at 0.1 s, ending at 0.8 s. The swing ends at 0.2 + 0.5 = 0.7 s.
    /// </summary>
    public void RightShoeOut(float outTime = 0.25f)
    {
        if(!LeanTween.isTweening(rightShoe))
        {
            LeanTween.moveLocalY(rightShoe, rightShoeOrigPos.y + 0.3f, outTime + 0.1f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setDelay(0.1f);
            LeanTween.moveLocalX(rightShoe, rightShoeOrigPos.x + 0.5f, outTime).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setDelay(0.2f);
            Vector3 rot = new Vector3(rightShoe.transform.localEulerAngles.x + 30f, rightShoe.transform.localEulerAngles.y, 0f);
            LeanTween.rotateLocal(rightShoe, rot, outTime).setLoopPingPong(1);
        }
    }

    /// <summary>
    /// Mirror of RightShoeOut toward -x, with fixed 0.35 s and 0.25 s legs.
    /// </summary>
    public void LeftShoeOut()
    {
        if(!LeanTween.isTweening(leftShoe))
        {
            LeanTween.moveLocalY(leftShoe, leftShoeOrigPos.y + 0.3f, 0.35f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setDelay(0.1f);
            LeanTween.moveLocalX(leftShoe, leftShoeOrigPos.x + -0.5f, 0.25f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setDelay(0.2f);
            Vector3 rot = new Vector3(leftShoe.transform.localEulerAngles.x + 30f, leftShoe.transform.localEulerAngles.y, 0f);
            LeanTween.rotateLocal(leftShoe, rot, 0.25f).setLoopPingPong(1);
        }
    }

    /// <summary>
    /// Deck yawed 90°, rolled -45° and raised 1 unit in 0.2 s. With no return tween it holds until
    /// a reset, and Update holds off its reset while handPlant is set.
    /// </summary>
    public void HandPlantRight()
    {
        ResetAnim();
        trickTime = 0f;

        LeanTween.rotateLocal(scooter, new Vector3(0f, 90f, -45f), 0.2f);
        LeanTween.moveLocalY(scooter, 1f, 0.2f);

        // Foot In Air
        leftShoe.transform.parent = scooter.transform;
        rightShoe.transform.parent = scooter.transform;

        tc.RegisterTrick(Trick.HandPlant);
    }

    /// <summary>
    /// Mirror of HandPlantRight; registers EggPlant instead of HandPlant.
    /// </summary>
    public void HandPlantLeft()
    {
        ResetAnim();
        trickTime = 0f;

        LeanTween.rotateLocal(scooter, new Vector3(0f, -90f, 45f), 0.2f);
        LeanTween.moveLocalY(scooter, 1f, 0.2f);

        // Foot In Air
        leftShoe.transform.parent = scooter.transform;
        rightShoe.transform.parent = scooter.transform;

        tc.RegisterTrick(Trick.EggPlant);
    }

    /// <summary>
    /// Probes 0.25 straight down from a point 0.25 along world -x from this object; with no hit, no
    /// push happens. The hit is converted into the shoe's parent space so the path points share the
    /// space of localPosition. The repeated first and last points act as the spline's end controls,
    /// so the curve starts and ends at the shoe's current position.
    /// </summary>
    public void LeftShoePush()
    {
        if(!LeanTween.isTweening(leftShoe))
        {
            RaycastHit hit;
            Ray ray = new Ray(transform.position + (Vector3.left * 0.25f), Vector3.down);

            if(Physics.Raycast(ray, out hit, 0.25f))
            {
                Vector3[] path =
                {
                    leftShoe.transform.localPosition,
                    leftShoe.transform.localPosition,
                    leftShoe.transform.parent.InverseTransformPoint(hit.point) + (Vector3.up * 0.125f),
                    leftShoe.transform.parent.InverseTransformPoint(hit.point) + (Vector3.back * 0.25f) + (Vector3.up * 0.125f),
                    leftShoe.transform.localPosition,
                    leftShoe.transform.localPosition
                };

                LTSpline tweenPath = new LTSpline(path);

                // The shoe dips to 0.125 above the ground, drags 0.25 back, then returns over 0.5
                // s.
                LeanTween.moveLocal(leftShoe, tweenPath, 0.5f).setEase(LeanTweenType.easeInOutSine);

                Vector3 rot = new Vector3(leftShoe.transform.localEulerAngles.x + 30f, leftShoe.transform.localEulerAngles.y, 0f);
                LeanTween.rotateLocal(leftShoe, rot, 0.25f).setLoopPingPong(1);
            }
        }
    }

    /// <summary>
    /// Mirror of LeftShoePush on the world +x side; this is the push Update triggers every 2
    /// seconds while forward is held.
    /// </summary>
    public void RightShoePush()
    { 
        if(!LeanTween.isTweening(rightShoe))
        {
            RaycastHit hit;
            Ray ray = new Ray(transform.position + (Vector3.right * 0.25f), Vector3.down);

            if(Physics.Raycast(ray, out hit, 0.25f))
            {
                Vector3[] path =
                {
                    rightShoe.transform.localPosition,
                    rightShoe.transform.localPosition,
                    rightShoe.transform.parent.InverseTransformPoint(hit.point) + (Vector3.up * 0.125f),
                    rightShoe.transform.parent.InverseTransformPoint(hit.point) + (Vector3.back * 0.25f) + (Vector3.up * 0.125f),
                    rightShoe.transform.localPosition,
                    rightShoe.transform.localPosition
                };

                LTSpline tweenPath = new LTSpline(path);

                LeanTween.moveLocal(rightShoe, tweenPath, 0.5f).setEase(LeanTweenType.easeInOutSine);

                // The 30° tilt goes out over 0.25 s and back over 0.25 s, so it matches the 0.5 s
                // stroke.
                Vector3 rot = new Vector3(rightShoe.transform.localEulerAngles.x + 30f, rightShoe.transform.localEulerAngles.y, 0f);
                LeanTween.rotateLocal(rightShoe, rot, 0.25f).setLoopPingPong(1);
            }
        }
    }

    #endregion
}
