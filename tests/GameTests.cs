// The game scene's jobs (JOBS.md G1..G13, AdsControl), each started as the host starts it: the example's
// Scenes.Game(), Engine.Step, the input stand-ins and the scripts' public methods; then the rules they rest on.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests
{
    /// <summary>
    /// Looked up again by every Start after the scene is rebuilt, so a test that starts again must
    /// use these fields afresh rather than references it kept.
    /// </summary>
    GameControl gc;
    PlayerControl pc;
    PlayerAnimation pa;
    TrickControl tc;

    // Builds the scene as the host does and runs its first frame; keepPrefs makes it a second start.
    void Start(bool keepPrefs = false)
    {
        // The invariant culture makes Color.ToString and formatted texts such as "240.0s" come out
        // the same on every machine, which the string comparisons below rely on.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Saved prefs are wiped unless keepPrefs is set, so only a deliberate second start sees
        // the looks chosen in the first.
        if (!keepPrefs) PlayerPrefs.DeleteAll();
        Engine.Clear();
        Scenes.Game();
        // One frame is stepped before the look-ups, so the scene's first-frame setup has run
        // before any test reads it.
        Engine.Step(1);
        gc = Object.FindObjectOfType<GameControl>();
        pc = Object.FindObjectOfType<PlayerControl>();
        pa = pc.GetComponent<PlayerAnimation>();
        tc = pc.GetComponent<TrickControl>();
    }

    /// <summary>
    /// Every riding test starts here, so prefs are always wiped; the two extra frames put freestyle
    /// play under way before any input is given.
    /// </summary>
    void Play()
    {
        Start();
        gc.StartNewGameFreeStyle();
        Engine.Step(2);
    }

    static void Stick(float h, float v)
    {
        CrossPlatformInputManager.SetAxis("Horizontal", h);
        CrossPlatformInputManager.SetAxis("Vertical", v);
    }

    /// <summary>
    /// The button is down for exactly one stepped frame and released before returning, so the press
    /// reaches GetButtonDown once and later steps see the button up.
    /// </summary>
    static void Press(string button)
    {
        CrossPlatformInputManager.SetButtonDown(button);
        Engine.Step(1);
        CrossPlatformInputManager.SetButtonUp(button);
    }

    // One tap of Move with the stick pushed, as a double tap is made of.
    static void Tap(float h, float v)
    {
        Stick(h, v);
        Press("Move");
        // Centring the stick afterwards keeps it still between taps, so each call is one separate
        // tap.
        Stick(0, 0);
    }

    /// <summary>
    /// Checks done before each step, so it never steps once done holds; it returns done's final
    /// value, so false means the frame limit ran out first, and a limit of 0 only checks.
    /// </summary>
    static bool StepUntil(Func<bool> done, int frames)
    {
        for (int i = 0; i < frames && !done(); i++) Engine.Step(1);
        return done();
    }

    /// <summary>
    /// Reads the text of the UI Text at a slash-separated path under the panel, such as
    /// "LineMode/LineText".
    /// </summary>
    static string Text(GameObject panel, string path)
    {
        return panel.transform.FindChild(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// The game UI's combo text, where mode messages and trick names appear.
    /// </summary>
    string Combo { get { return Text(gc.GameUI, "ComboText"); } }

    // The one style shown on a foot, or -1 when not exactly one is.
    static int Shown(GameObject shoe)
    {
        int shown = -1, count = 0;
        for (int i = 0; i < shoe.transform.childCount; i++)
        {
            if (shoe.transform.GetChild(i).gameObject.activeSelf)
            {
                shown = i;
                count++;
            }
        }
        // For example, with children 0 and 2 both active, count is 2 and the result is -1,
        // whichever was seen last.
        return count == 1 ? shown : -1;
    }

    /// <summary>
    /// The distance must be strictly below within; the default allows 0.01.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b, float within = 0.01f)
    {
        return Vector3.Distance(a, b) < within;
    }

    // Rides from the start with forward and Grind held; the stick (h, v) is set as the board meets the rail.
    void RideToRail(float h, float v)
    {
        Play();
        Stick(0, 1);
        // Grind is never released here, so it stays held until a caller calls SetButtonUp, as G7
        // does.
        CrossPlatformInputManager.SetButtonDown("Grind");
        // The stick is changed only once the board is just past z 25.35, at the rail; 400 frames
        // is only a cap.
        StepUntil(() => pc.transform.position.z > 25.35f, 400);
        Stick(h, v);
        // The result is dropped; callers assert grinding themselves.
        StepUntil(() => pc.grinding, 3);
    }

    // Turns to the ramp, 8 to the right of the start, and rides at it with the stick at v.
    void RideAtRamp(float v)
    {
        Stick(1, 0);
        // At 50 frames a second, the same frame count the other tests assume, 25 frames of full
        // side stick give the 90-degree turn G4 measures.
        Engine.Step(25);
        Stick(0, v);
    }

    // A double tap to one side, then a ride up the ramp into the jump box on its lip.
    void HandPlant(float side)
    {
        Play();
        // Two taps at 0.2 to one side make the double tap; G8 passes -1, which gives EggPlant, and
        // 1, which gives HandPlant.
        Tap(side * 0.2f, 0);
        Tap(side * 0.2f, 0);
        RideAtRamp(1);
        StepUntil(() => pc.handPlant, 200);
    }

    [Fact]
    public void G1_StartShowsMenuAloneDemoCamOnArea2AndASecondStartRestoresTheSavedLooks()
    {
        Start();
        Assert.True(gc.MenuGUI.activeSelf);
        foreach (GameObject panel in new[] { gc.GameUI, gc.ModeGUI, gc.CustomRideGUI, gc.EndGameGUI, gc.TrickGUI }) Assert.False(panel.activeSelf);
        Assert.Equal("Area 2", Text(gc.ModeGUI, "MapText"));
        DemoCam dc = gc.demoCamera.GetComponent<DemoCam>();
        Assert.True(gc.demoCamera.activeSelf);
        // maps[1] is Area 2, the map the mode screen shows at start.
        Assert.Same(gc.maps[1].transform.FindChild("DemoPath").GetComponent<LeanTweenPath>(), dc.ltp);
        // the path's three legs are about as long, so the 60 s trip is at its second point after 20 s
        Vector3[] points = dc.ltp.vec3;
        Assert.True(Near(points[1], dc.transform.position, 0.05f));
        // 1 + 999 = 1000 frames, the 20 s counted above at 50 frames a second.
        Engine.Step(999);
        Assert.True(Near(points[2], dc.transform.position, 0.25f));
        // nothing saved: the default colour, no sticker, the first shoe
        Assert.Equal(new Color(31f / 255, 0, 54f / 255), gc.scooterMat.color);
        Assert.Null(gc.deckMat.mainTexture);
        Assert.Equal(0, Shown(pa.leftShoe));

        // One NextColor, one NextSticker and two NextShoe: the second start then expects
        // deckTextures[1] and shoe 2 on both feet.
        gc.ShowColorMenu();
        gc.NextColor();
        gc.NextSticker();
        gc.NextShoe();
        gc.NextShoe();
        Color chosen = gc.scooterMat.color;
        Start(true);
        // Colours are compared as text, because the colour is saved as its ToString (see G10), so
        // only the printed digits must survive.
        Assert.Equal(chosen.ToString(), gc.scooterMat.color.ToString());
        Assert.Same(gc.deckTextures[1], gc.deckMat.mainTexture);
        Assert.Equal(2, Shown(pa.leftShoe));
        Assert.Equal(2, Shown(pa.rightShoe));
    }

    [Fact]
    public void G2_ModeScreenShowsBestScoreOrNAAndCompletedLines()
    {
        Start();
        gc.ShowModeGUI();
        Assert.True(gc.ModeGUI.activeSelf);
        Assert.False(gc.MenuGUI.activeSelf);
        Assert.Equal("Best: N/A", Text(gc.ModeGUI, "FreestylePlayButton/FreestyleScoreText"));
        // Nothing is saved yet, so no lines of the current map are complete.
        Assert.Equal("0 / 2 completed", Text(gc.ModeGUI, "LineMode/LineText"));
        // Map1 keys belong to Area 2, the current map, while Map0Line0 belongs to Area 1; it must
        // not count, so only Map1Line1 gives 1 / 2.
        PlayerPrefs.SetInt("Map1FreestyleScore", 120);
        PlayerPrefs.SetFloat("Map1Line1", 14.5f);
        PlayerPrefs.SetFloat("Map0Line0", 9f);
        // Called again so the screen re-reads the prefs just set.
        gc.ShowModeGUI();
        Assert.Equal("Best: 120 pts", Text(gc.ModeGUI, "FreestylePlayButton/FreestyleScoreText"));
        Assert.Equal("1 / 2 completed", Text(gc.ModeGUI, "LineMode/LineText"));
    }

    [Fact]
    public void G3_FreestyleShowsGameUiAtTheStartFadesItsTextAndEndsAfter240sWithResultsMenuStillUsable()
    {
        Start();
        gc.ShowModeGUI();
        gc.StartNewGameFreeStyle();
        Assert.True(gc.GameUI.activeSelf && gc.playCamera.activeSelf);
        Assert.False(gc.ModeGUI.activeSelf || gc.demoCamera.activeSelf);
        Assert.True(Near(gc.maps[1].transform.FindChild("StartingPos").position, pc.transform.position, 1e-4f));
        Assert.Equal("Freestyle mode\nScore big on tricks!\n", Combo);
        // After 90 frames the text is partly faded but still set; it is still there at 108 frames
        // and gone by 111.
        Engine.Step(90);
        Assert.InRange(gc.GameUI.transform.FindChild("ComboText").GetComponent<Text>().color.a, 0.05f, 0.5f);
        Engine.Step(18);
        Assert.Equal("Freestyle mode\nScore big on tricks!\n", Combo);
        Engine.Step(3);
        Assert.Equal(string.Empty, Combo);

        // One jump, worth 10 points as G5 checks, so the results can show one trick.
        Press("Jump");
        // 90 + 18 + 3 + 1 + 11880 = 11992 frames since the start, about 239.8 s, so play must
        // still be on; the end is expected within 20 more frames, at 12000 frames, which is 240 s.
        Engine.Step(11880);
        Assert.True(gc.GameUI.activeSelf);
        Assert.True(StepUntil(() => gc.EndGameGUI.activeSelf, 20));
        Assert.Equal("Freestyle Time:  240.0s\nTricks Performed:  1\nPoints Scored:  10", Text(gc.EndGameGUI, "ResultsText"));
        Assert.False(gc.GameUI.activeSelf);
        gc.ShowModeGUI();
        // 100 frames after leaving the results, the mode screen must still be up and the results
        // still hidden.
        Engine.Step(100);
        Assert.True(gc.ModeGUI.activeSelf);
        Assert.False(gc.EndGameGUI.activeSelf);
    }

    [Fact]
    public void G4_ForwardTakesSpeedFromHalfToMaxAndMovesAlongFacing()
    {
        Play();
        AudioSource roll = pc.transform.FindChild("Audio/Roll").GetComponent<AudioSource>();
        // The roll sound plays from the start, even at rest.
        Assert.True(roll.isPlaying);
        Stick(0, 1);
        Engine.Step(1);
        // Precision 1 compares to one decimal place: the first frame of forward sets half of
        // maxSpeed and the second sets all of it.
        Assert.Equal(pc.maxSpeed / 2, pc.targetSpeed, 1);
        Engine.Step(1);
        Assert.Equal(pc.maxSpeed, pc.targetSpeed, 1);
        // the push: the right foot steps down beside the deck to just above the ground, and back
        float low = 1;
        for (int i = 0; i < 48; i++)
        {
            Engine.Step(1);
            low = Mathf.Min(low, pa.rightShoe.transform.position.y);
        }
        // Over these 48 frames the right shoe's lowest world height must fall between 0.1 and
        // 0.15; afterwards it must be back at its local rest position.
        Assert.InRange(low, 0.1f, 0.15f);
        Assert.True(Near(new Vector3(0.1f, 0.15f, -0.2f), pa.rightShoe.transform.localPosition));
        // 2 + 48 = 50 frames of forward, one second at 50 frames a second, give a speed of 2.
        Assert.Equal(2f, pc.speed, 2);
        Engine.Step(150);
        Assert.InRange(pc.speed, pc.maxSpeed - 0.1f, pc.maxSpeed);
        // Volume and pitch follow speed as a fraction of maxSpeed; at full speed they are 0.25 and
        // 0.9 + 0.3 = 1.2.
        Assert.Equal(pc.speed / pc.maxSpeed * 0.25f, roll.volume, 3);
        Assert.Equal(0.9f + pc.speed / pc.maxSpeed * 0.3f, roll.pitch, 3);
        Vector3 from = pc.transform.position;
        Engine.Step(10);
        Assert.True(Vector3.Angle(pc.transform.position - from, Vector3.forward) < 0.5f);

        float yaw = pc.transform.rotation.eulerAngles.y;
        Stick(1, 1);
        Engine.Step(25);
        // DeltaAngle gives the signed shortest difference, so a wrap such as 350 to 80 still reads
        // 90.
        Assert.Equal(90f, Mathf.DeltaAngle(yaw, pc.transform.rotation.eulerAngles.y), 0);
        Stick(0, 1);
        from = pc.transform.position;
        Engine.Step(10);
        Assert.True(Vector3.Angle(pc.transform.position - from, pc.transform.forward) < 0.5f);

        // Full back stick brakes to a stop within 80 frames; the next 10 frames must neither move
        // the rider nor leave the roll sound audible.
        Stick(0, -1);
        Engine.Step(80);
        from = pc.transform.position;
        Engine.Step(10);
        Assert.Equal(0f, pc.speed);
        Assert.True(Near(from, pc.transform.position, 1e-4f));
        Assert.Equal(0f, roll.volume);
    }

    [Fact]
    public void G5_JumpFootOrHandWithTheStickGivesEachTrickForTenPointsAndLifts()
    {
        // Each row is the button, stick h and v, and the trick expected; a centred stick gives the
        // last three.
        var tricks = new (string button, float h, float v, Trick trick)[]
        {
            ("Jump", 0, -1, Trick.Nollie), ("Jump", -1, 0, Trick.HeelWhip), ("Jump", 1, 0, Trick.TailWhip),
            ("Foot", 0, 1, Trick.FrontFlip), ("Foot", 0, -1, Trick.BackFlip), ("Foot", 1, 0, Trick.Right360),
            ("Foot", -1, 0, Trick.Left360), ("Hand", 1, 0, Trick.BarSpinRight), ("Hand", -1, 0, Trick.BarSpinLeft),
            ("Hand", 0, 1, Trick.OneHander), ("Hand", 0, -1, Trick.Bri), ("Jump", 0, 0, Trick.BunnyHop),
            ("Foot", 0, 0, Trick.NoFooter), ("Hand", 0, 0, Trick.TailGrab)
        };
        foreach (var t in tricks)
        {
            // A fresh Play for every row, so points and trick count are those of a single trick,
            // not a sum.
            Play();
            Stick(t.h, t.v);
            Press(t.button);
            Assert.Equal(10, tc.currentPoints);
            Assert.Equal(1, tc.trickCount);
            // The trick's enum name ends the combo text.
            Assert.EndsWith(t.trick + "\n", Combo);
            Engine.Step(10);
            Assert.True(pc.transform.position.y > 0.3f, t.trick + " lifts the rider");
        }
    }

    [Fact]
    public void G6_GrindHeldIntoTheRailFollowsItsPathWithTheBalanceBarToItsEnd()
    {
        RideToRail(0, 1);
        Assert.True(pc.grinding);
        Assert.EndsWith("NoseGrind\n", Combo);
        Transform bar = gc.GameUI.transform.FindChild("BalanceBar");
        Engine.Step(10);
        Vector3 p = pc.transform.position;
        // The expected grind path lies at x 0, height 0.4, and between z 26 and 32.
        Assert.True(Mathf.Abs(p.x) < 0.01f && Mathf.Abs(p.y - 0.4f) < 0.01f && p.z > 26 && p.z < 32);
        Assert.True(bar.gameObject.activeSelf);
        // The balance bar's indicator sits at balancingDirection along x, compared to 3 decimal
        // places.
        Assert.Equal(pc.balancingDirection, bar.FindChild("Indicator").localPosition.x, 3);
        // The grind must run until past z 31.5; the bar goes only one frame after it ends.
        Assert.True(StepUntil(() => !pc.grinding, 100));
        Assert.True(pc.transform.position.z > 31.5f);
        Engine.Step(1);
        Assert.False(bar.gameObject.activeSelf);

        // a new session started mid-grind begins at rest at the start, the grind over
        RideToRail(0, 0);
        // Leaving for the menu and starting again mid-grind must end the grind and put the rider
        // at originalPos.
        gc.ShowMenu();
        gc.StartNewGameFreeStyle();
        Engine.Step(10);
        Assert.False(pc.grinding || pc.balancing);
        Assert.True(Near(pc.originalPos, pc.transform.position));

        // Each pairs the stick held at the rail with the grind trick expected.
        foreach (var (h, v, trick) in new[] { (0f, 0f, Trick.BoardSlide), (0f, -1f, Trick.TailGrind), (1f, 0f, Trick.SmithGrind), (-1f, 0f, Trick.FeebleGrind) })
        {
            RideToRail(h, v);
            Assert.True(pc.grinding);
            Assert.EndsWith(trick + "\n", Combo);
        }
    }

    [Fact]
    public void G7_BalanceDriftsHorizontalPullsItBackAndPast100TheRiderCrashesFor3s()
    {
        // Coasting slows 1 a second, so let go 16.5 before the rail: a slow grind (1.6) outlasts the balance.
        Play();
        Stick(0, 1);
        CrossPlatformInputManager.SetButtonDown("Grind");
        // The stick is let go at z 9 and the rider coasts the rest of the way to the rail with
        // Grind still held.
        StepUntil(() => pc.transform.position.z > 9f, 300);
        Stick(0, 0);
        Assert.True(StepUntil(() => pc.grinding, 400));
        // 1.55 to 1.8 is the slow grind the comment above counts on.
        Assert.InRange(pc.speed, 1.55f, 1.8f);
        Engine.Step(10);
        // After 10 frames of grinding, the balance must have drifted more than 5 either way; the
        // stick is then pushed against it.
        float drift = pc.balancingDirection;
        Assert.True(Mathf.Abs(drift) > 5);
        Stick(drift > 0 ? -1 : 1, 0);
        Engine.Step(5);
        // Five frames of counter-stick must pull the balance back by more than 2.
        Assert.True(Mathf.Abs(pc.balancingDirection) < Mathf.Abs(drift) - 2);
        Stick(0, 0);
        Assert.True(StepUntil(() => pc.crashed, 200));
        // The crash comes once the balance passes 100, before the rail's end at z 32.
        Assert.True(Mathf.Abs(pc.balancingDirection) > 100 && pc.transform.position.z < 32);
        Assert.True(pc.transform.FindChild("Audio/Crash").GetComponent<AudioSource>().isPlaying);
        // landed off the rail by now, the limbs still loose
        Engine.Step(30);
        Assert.True(pc.grounded);
        // While crashed, each limb must be unparented, under physics and able to collide.
        foreach (GameObject limb in new[] { pa.leftShoe, pa.rightShoe, pa.leftHand, pa.rightHand })
        {
            Assert.Null(limb.transform.parent);
            Assert.False(limb.GetComponent<Rigidbody>().isKinematic);
            Assert.True(limb.GetComponent<BoxCollider>().enabled);
        }
        CrossPlatformInputManager.SetButtonUp("Grind");
        Stick(0, 1);
        // About 30 + 115 = 145 frames after the crash, under 3 s at 50 frames a second, the rider
        // is still down with speed 0 despite the forward stick; 10 frames later, past 150, control
        // is back.
        Engine.Step(115);
        Assert.True(pc.crashed);
        Assert.Equal(0f, pc.speed);
        Engine.Step(10);
        Assert.False(pc.crashed);
        // Recovery must put the limbs back on the rider, kinematic again, and the held forward
        // stick makes it move.
        Assert.Same(pc.transform, pa.leftShoe.transform.parent);
        Assert.True(pa.rightHand.GetComponent<Rigidbody>().isKinematic);
        Assert.True(pc.speed > 0);
    }

    [Fact]
    public void G8_JumpBoxLaunchesABigJumpThatFallsNoseDown_DoubleTapsGiveHandPlantsFootJamAndHang5()
    {
        Play();
        // Turning left for 25 frames and riding forward leads to a jump box.
        Stick(-1, 0);
        Engine.Step(25);
        Stick(0, 1);
        Assert.True(StepUntil(() => pc.bigJump, 200));
        float speed = pc.speed, top = 0;
        // At launch the rider points straight up.
        Assert.True(Vector3.Angle(pc.transform.forward, Vector3.up) < 1);
        for (int i = 0; i < 100 && pc.bigJump; i++)
        {
            Engine.Step(1);
            top = Mathf.Max(top, pc.transform.position.y);
        }
        // The peak, less 0.1, must be 0.4 times the launch speed to one decimal place; for
        // example, a launch at 5 peaks near 2.1.
        Assert.Equal(speed * 0.4f, top - 0.1f, 1);
        Assert.True(Vector3.Angle(pc.transform.forward, Vector3.down) < 1);
        float y = pc.transform.position.y;
        Engine.Step(5);
        // The rider must come down nose first, losing more than 0.05 height in 5 frames.
        Assert.True(pc.transform.position.y < y - 0.05f);

        // up the ramp, the stick let go before the lip: the pitch follows the slope, then its jump box launches one too
        Play();
        RideAtRamp(1);
        float climb = 0, drop = 0;
        for (int i = 0; i < 200 && !pc.bigJump; i++)
        {
            if (i == 120) Stick(0, 0);
            // In Unity, a nose-up pitch shows as a negative x angle, such as 310, and
            // DeltaAngle(0, 310) is -50, so it is negated to give a climb of 50.
            climb = Mathf.Max(climb, -Mathf.DeltaAngle(0, pc.transform.rotation.eulerAngles.x));
            float target = pc.targetSpeed;
            Engine.Step(1);
            // After the stick is let go at i 120, this records the largest one-frame fall in
            // targetSpeed.
            if (i > 120) drop = Mathf.Max(drop, target - pc.targetSpeed);
        }
        Assert.True(pc.bigJump);
        Assert.InRange(climb, 40, 52);
        // coasting up the 50° slope slows the rider by the natural brake and 50/360 of it more
        Assert.Equal((1 + 50f / 360) * 0.02f, drop, 4);

        HandPlant(-1);
        Assert.True(pc.handPlant && pc.balancing);
        Assert.EndsWith("EggPlant\n", Combo);
        Assert.True(StepUntil(() => pc.crashed, 80));
        // The EggPlant ends in a crash on the ramp, which lies 8 to the right of the start.
        Assert.InRange(pc.transform.position.x, 8, 9.5f);
        // control back, it lies facing down the slope and rolls down it
        Assert.True(StepUntil(() => pc.transform.position.x < 7, 250));
        HandPlant(1);
        Assert.True(pc.handPlant);
        Assert.EndsWith("HandPlant\n", Combo);
        // A jump out of the plant must clear the plant, the balance and any crash together.
        Press("Jump");
        Assert.False(pc.handPlant || pc.balancing || pc.crashed);
        // customising mid-plant puts the rider back at the start, the plant over
        HandPlant(1);
        // Opening the customise screen mid-plant must end the plant, free the rigidbody and return
        // the rider to originalPos.
        gc.ShowColorMenu();
        Engine.Step(5);
        Assert.False(pc.handPlant || pc.balancing || pc.GetComponent<Rigidbody>().isKinematic);
        Assert.True(Near(pc.originalPos, pc.transform.position));

        // Each pairs the stick direction of the double tap with the scooter's expected local
        // pitch; 315 is 45 the other way.
        foreach (var (v, pitch) in new[] { (1f, 45f), (-1f, 315f) })
        {
            Play();
            Press("Jump");
            Tap(0, v);
            Tap(0, v);
            Assert.True(StepUntil(() => pc.balancing, 60));
            Engine.Step(10);
            Assert.Equal(pitch, pa.scooter.transform.localEulerAngles.x, 0);
            // By 10 + 145 = 155 frames after the balance began, it must be over.
            Engine.Step(145);
            Assert.False(pc.balancing);
        }
    }

    void AssertPage(int page)
    {
        // Exactly the requested page of the four is active.
        for (int i = 1; i <= 4; i++) Assert.Equal(i == page, gc.TrickGUI.transform.FindChild("Page" + i).gameObject.activeSelf);
        Assert.Equal("Trick Book " + page + "/4", Text(gc.TrickGUI, "Title"));
    }

    [Fact]
    public void G9_TrickBookShowsPage1AndWrapsBothWays()
    {
        Start();
        gc.ShowTrickBook();
        Assert.True(gc.TrickGUI.activeSelf);
        Assert.False(gc.MenuGUI.activeSelf);
        AssertPage(1);
        gc.PrevTrickPage();
        AssertPage(4);
        gc.NextTrickPage();
        AssertPage(1);
        gc.NextTrickPage();
        AssertPage(2);
        // Reopening the book goes back to page 1, whatever page was last shown.
        gc.ShowTrickBook();
        AssertPage(1);
    }

    [Fact]
    public void G10_CustomiseCyclesColourStickerAndShoeBothWaysAndSavesThem()
    {
        Start();
        gc.ShowColorMenu();
        Assert.True(gc.CustomRideGUI.activeSelf && gc.customCamera.activeSelf);
        Assert.False(gc.MenuGUI.activeSelf || gc.playCamera.activeSelf || gc.demoCamera.activeSelf);
        Color first = gc.scooterMat.color;
        // Each change is saved at once under FrameColor as the colour's text, and Prev followed by
        // Next returns to the first colour.
        gc.PrevColor();
        Assert.NotEqual(first, gc.scooterMat.color);
        Assert.Equal(gc.scooterMat.color.ToString(), PlayerPrefs.GetString("FrameColor"));
        gc.NextColor();
        Assert.Equal(first, gc.scooterMat.color);
        Assert.Equal(first.ToString(), PlayerPrefs.GetString("FrameColor"));

        // From the start, PrevSticker wraps to index 2 and NextSticker comes back to 0, each saved
        // under StickerInt.
        gc.PrevSticker();
        Assert.Same(gc.deckTextures[2], gc.deckMat.mainTexture);
        Assert.Equal(2, PlayerPrefs.GetInt("StickerInt"));
        gc.NextSticker();
        Assert.Same(gc.deckTextures[0], gc.deckMat.mainTexture);
        Assert.Equal(0, PlayerPrefs.GetInt("StickerInt"));

        // Shoes wrap the same way, both feet showing the same index, saved under ShoeInt.
        gc.PrevShoe();
        Assert.True(Shown(pa.leftShoe) == 2 && Shown(pa.rightShoe) == 2);
        Assert.Equal(2, PlayerPrefs.GetInt("ShoeInt"));
        gc.NextShoe();
        Assert.True(Shown(pa.leftShoe) == 0 && Shown(pa.rightShoe) == 0);
        Assert.Equal(0, PlayerPrefs.GetInt("ShoeInt"));
    }

    void AssertMap(int map, Transform start)
    {
        Assert.True(gc.maps[map].activeSelf);
        // With only two maps, 1 - map is the other one, which must be hidden.
        Assert.False(gc.maps[1 - map].activeSelf);
        Assert.Equal("Area " + (map + 1), Text(gc.ModeGUI, "MapText"));
        Assert.Same(gc.maps[map].transform.FindChild("DemoPath").GetComponent<LeanTweenPath>(), gc.demoCamera.GetComponent<DemoCam>().ltp);
        // The rider's originalPos must follow the shown map's own StartingPos.
        Assert.True(Near(start.position, pc.originalPos, 1e-4f));
    }

    [Fact]
    public void G11_MapsWrapAndShowOnlyTheCurrentMapWithItsDemoPathAndStart()
    {
        Start();
        Transform start0 = gc.maps[0].transform.FindChild("StartingPos"), start1 = gc.maps[1].transform.FindChild("StartingPos");
        // Moving map 0's start away from map 1's makes the originalPos checks tell the two apart.
        start0.position = new Vector3(4, 0.1f, 2);
        // From Area 2, index 1, NextMap wraps to index 0; PrevMap from 0 wraps back to 1.
        gc.NextMap();
        AssertMap(0, start0);
        gc.PrevMap();
        AssertMap(1, start1);
        gc.PrevMap();
        AssertMap(0, start0);
        gc.StartNewGameFreeStyle();
        Assert.True(Near(start0.position, pc.transform.position, 1e-4f));
    }

    [Fact]
    public void G12_ToggleMusicPausesItAndPlaysItAgain()
    {
        Start();
        AudioSource music = GameObject.Find("Audio/Music").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        gc.ToggleMusic();
        Assert.False(music.isPlaying);
        gc.ToggleMusic();
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void G13_ExitAfterMoreThan240sOfPlayShowsAnInterstitialAndClosingItLoadsTheNext()
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        // Console output is captured because the interstitial is reported there as "Interstitial
        // shown".
        Console.SetOut(log);
        try
        {
            Start();
            gc.StartNewGameFreeStyle();
            // 10000 frames is 200 s at 50 frames a second, under 240, so leaving shows no ad.
            Engine.Step(10000);
            gc.ShowMenu();
            Assert.DoesNotContain("shown", log.ToString());
            gc.StartNewGameFreeStyle();
            // 2100 more frames make 12100 in all, over 12000, so time is counted across sessions;
            // the ad resets playTimeToAd to 0.
            Engine.Step(2100);
            gc.ShowMenu();
            Assert.Single(log.ToString().Split('\n'), l => l.Trim() == "Interstitial shown");
            Assert.Equal(0f, gc.playTimeToAd);
            gc.StartNewGameFreeStyle();
            // 12100 frames in one session, 242 s, is enough on its own for the second ad.
            Engine.Step(12100);
            gc.ShowMenu();
            Assert.Equal(2, Array.FindAll(log.ToString().Split('\n'), l => l.Trim() == "Interstitial shown").Length);
            Assert.DoesNotContain("Chartboost", log.ToString());
        }
        finally
        {
            // The console is restored even when an assertion fails, so later tests keep their
            // output.
            Console.SetOut(console);
        }
    }

    [Fact]
    public void Jump_NotAgainInTheAirButAgainOnceLanded()
    {
        Play();
        Press("Jump");
        // 15 frames after the first jump the rider is still airborne, so the second press must add
        // no trick.
        Engine.Step(15);
        Press("Jump");
        Assert.Equal(1, tc.trickCount);
        Assert.True(StepUntil(() => pc.grounded, 60));
        // One frame after landing, the third press must count.
        Engine.Step(1);
        Press("Jump");
        Assert.Equal(2, tc.trickCount);
    }

    [Fact]
    public void Grind_NeedsGrindHeldAndOverAQuarterOfMaxSpeed_FromTheFarEndItRunsBackwards()
    {
        Play();
        Stick(0, 1);
        // Without Grind held, 400 frames of forward end between z 25 and 25.6 with no grind and no
        // trick.
        Engine.Step(400);
        Assert.False(pc.grinding);
        Assert.InRange(pc.transform.position.z, 25f, 25.6f);
        Assert.Equal(0, tc.trickCount);

        Play();
        // Starting 0.35 short of the rail leaves too little run-up to pass a quarter of maxSpeed.
        pc.transform.position = new Vector3(0, 0.1f, 25.1f);
        Stick(0, 1);
        CrossPlatformInputManager.SetButtonDown("Grind");
        StepUntil(() => pc.transform.position.z > 25.45f, 30);
        Assert.True(pc.speed < pc.maxSpeed / 4);
        Stick(0, -1);
        Engine.Step(50);
        Assert.False(pc.grinding);
        // Pulling back must neither start a grind nor push the rider back off the rail's edge
        // below z 25.48.
        Assert.True(pc.transform.position.z > 25.48f);

        Play();
        // From z 38 facing 180°, the grind must run towards decreasing z, with the rider facing
        // back.
        pc.transform.position = new Vector3(0, 0.1f, 38);
        pc.transform.rotation = Quaternion.Euler(0, 180, 0);
        Stick(0, 1);
        CrossPlatformInputManager.SetButtonDown("Grind");
        Assert.True(StepUntil(() => pc.grinding, 300));
        float z = pc.transform.position.z;
        Engine.Step(10);
        Assert.True(pc.transform.position.z < z - 0.5f);
        Assert.True(Vector3.Angle(pc.transform.forward, Vector3.back) < 1);
    }

    [Fact]
    public void Hitter_OnTheGroundHalvesSpeedAndTurnsAway_AirborneAboveTwoThirdsOfMaxCrashes()
    {
        Play();
        Stick(1, 0);
        // 42 frames of right turn and then forward lead to a hitter near z -6.5; on the ground,
        // speed must halve within 10 frames, with no crash, and the rider turned away.
        Engine.Step(42);
        Stick(0, 1);
        StepUntil(() => pc.transform.position.z < -6.5f, 300);
        float speed = pc.speed;
        Assert.True(StepUntil(() => pc.speed < speed / 2 + 0.2f, 10));
        Assert.False(pc.crashed);
        Assert.True(pc.transform.forward.z > -0.2f);

        Play();
        Stick(1, 0);
        // A longer turn of 50 frames reaches the hitter faster than two thirds of maxSpeed, so a
        // jump into it must crash.
        Engine.Step(50);
        Stick(0, 1);
        StepUntil(() => pc.transform.position.z < -4.5f, 300);
        Assert.True(pc.speed > pc.maxSpeed * 2 / 3);
        Press("Jump");
        Assert.True(StepUntil(() => pc.crashed, 60));
        // crashed against the wall, it drops to the ground
        Assert.True(StepUntil(() => pc.transform.position.y < 0.15f, 35));
    }

    [Fact]
    public void Taps_DroppedAfterIdleTimeOrByAJumpButton()
    {
        Play();
        Tap(-0.2f, 0);
        // A single tap is dropped within 35 frames, while two taps still count 2 after 35 frames
        // and are gone by 80.
        Engine.Step(35);
        Assert.Equal(0, pc.LeftTapCount);
        Tap(-0.2f, 0);
        Tap(-0.2f, 0);
        Engine.Step(35);
        Assert.Equal(2, pc.LeftTapCount);
        Engine.Step(45);
        Assert.Equal(0, pc.LeftTapCount);
        Tap(0.2f, 0);
        Tap(0.2f, 0);
        // Pressing Hand must drop the pending right taps at once.
        Press("Hand");
        Assert.Equal(0, pc.RightTapCount);
    }

    [Fact]
    public void AdsControl_KeepsOneInstanceAndASecondDestroysItself()
    {
        Start();
        AdsControl first = AdsControl.Instance;
        Assert.NotNull(first);
        GameObject second = new GameObject("AdsControl2", typeof(AdsControl));
        Engine.Step(1);
        // A destroyed UnityEngine.Object compares equal to null through its overloaded ==, though
        // the reference itself is not null, so Assert.Null would not do.
        Assert.True(second == null);
        Assert.Same(first, AdsControl.Instance);
        Assert.Single(Object.FindObjectsOfType<AdsControl>());
    }
}
