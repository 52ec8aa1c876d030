// The old scene's jobs (JOBS.md O1..O13), each started as the host starts it: Scenes.Old(), frames,
// touches and the scripts' public methods; then the rules and branches those jobs rest on.
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the old scene through the entry points the host uses and checks what its scripts show,
/// save and do to the rider. Each test calls Start to clear or keep PlayerPrefs, build the scene
/// and put the menu, player and challenge scripts into the shared fields. Tests that ride then call
/// Play to skip the tutorial and wait out the start hold. The touch helpers turn presses, drags and
/// releases into stepped frames; O13 shows that 50 frames add one second of play time, so frame
/// counts here read as time. Assertions read UI texts by child path, PlayerPrefs keys and physics
/// state, and Log captures console output to see when an interstitial is shown.
/// </summary>
public class OldTests
{
    /// <summary>
    /// Shared by the helpers and the tests; each Start overwrites all three, so a second Start in
    /// one test makes the later assertions read the new scene's scripts.
    /// </summary>
    OldMenuControl mc;
    OldPlayerControl pc;
    ChallengeControl cc;

    // A start of the old scene; keep = true keeps what the last start saved (a second start).
    void Start(bool keep = false)
    {
        // The invariant culture makes ToString("F1") and Color.ToString use a '.' decimal point,
        // which the expected texts such as "Time: 0.0s" and "2.5s" depend on.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Wiping PlayerPrefs clears saved looks, best scores, trick counts and the FirstPlay flag,
        // so a plain start shows the tutorial and every count begins at zero.
        if (!keep) PlayerPrefs.DeleteAll();
        Engine.Clear();
        Scenes.Old();
        // One frame is stepped before the scripts are looked up, so the state the tests read right
        // after Start, such as which screens are shown, is already in place.
        Engine.Step(1);
        mc = Object.FindObjectOfType<OldMenuControl>();
        pc = Object.FindObjectOfType<OldPlayerControl>();
        cc = Object.FindObjectOfType<ChallengeControl>();
    }

    // A freestyle round past the tutorial, once the restart's one second hold is over.
    void Play()
    {
        // With FirstPlay set, the freestyle round starts at once instead of running the tutorial,
        // as O2 shows happens without it.
        PlayerPrefs.SetInt("FirstPlay", 1);
        mc.StartNewGameFreeStyle();
        // At 50 frames a second, 55 frames are 1.1 s, just past the restart's one-second hold, so
        // input sent next is acted on.
        Engine.Step(55);
    }

    // One finger from (x0, y0) to (x1, y1) in the given number of moves, a frame each, then lifted.
    static void Swipe(float x0, float y0, float x1, float y1, int moves = 1)
    {
        // A swipe takes moves + 2 frames: one for the press, one per drag and one for the release;
        // Tap passes 0 moves, so it is a press and release at one point over two frames.
        Input.Press(new Vector2(x0, y0));
        Engine.Step(1);
        for (int i = 1; i <= moves; i++)
        {
            // Each drag is a straight-line step toward the end point: a swipe from y 600 to y 400
            // in 2 moves drags to y 500, then to y 400.
            Input.Drag(new Vector2(x0 + (x1 - x0) * i / moves, y0 + (y1 - y0) * i / moves));
            Engine.Step(1);
        }
        Input.Release();
        Engine.Step(1);
    }

    static void Tap(float x, float y)
    {
        Swipe(x, y, x, y, 0);
    }

    static string Text(Transform t, string path)
    {
        return t.FindChild(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// The game screen's combo text gathers status and trick lines, each ending in "\n", so tests
    /// check its start, end or a contained line.
    /// </summary>
    string Combo { get { return Text(mc.GameGUI.transform, "ComboText"); } }

    static bool[] Styles(GameObject foot)
    {
        // One flag per child of the shoe, in child order; the chosen style is the only active
        // child, so style 2 of three reads { false, false, true }.
        return Enumerable.Range(0, foot.transform.childCount).Select(i => foot.transform.GetChild(i).gameObject.activeSelf).ToArray();
    }

    // Runs the action with standard output caught, as the ad stand-ins log there.
    static string Log(System.Action action)
    {
        TextWriter was = System.Console.Out;
        StringWriter log = new StringWriter();
        System.Console.SetOut(log);
        // The console writer is restored in finally, so output is captured only while the action
        // runs, even if it throws.
        try { action(); }
        finally { System.Console.SetOut(was); }
        return log.ToString();
    }

    [Fact]
    public void O1_StartUpShowsTheMenuAndRestoresTheSavedLooks()
    {
        Start();
        Assert.True(mc.MenuGUI.activeSelf);
        Assert.All(new[] { mc.GameGUI, mc.CustomRideGUI, mc.TutorialGUI, mc.TrickGUI, mc.GameTopLeftGUI, mc.ChallengeGUI, mc.ModeGUI, mc.LineGUI }, g => Assert.False(g.activeSelf));
        // With nothing saved, the scene opens on maps[1], shown as "Area 2", and the demo camera
        // follows that map's DemoPath.
        Assert.Equal("Area 2", Text(mc.ModeGUI.transform, "MapText"));
        DemoCam dc = Object.FindObjectOfType<DemoCam>();
        Assert.True(mc.demoCamera.activeSelf && !mc.playCamera.activeSelf);
        Assert.Same(mc.maps[1].transform.FindChild("DemoPath").GetComponent<LeanTweenPath>(), dc.ltp);
        // the path's three legs are about as long, so the 60 s trip is at its second point after 20 s
        Vector3[] points = dc.ltp.vec3;
        Assert.True(Vector3.Distance(points[1], dc.transform.position) < 0.05f);
        // 999 more frames are about 20 s, one leg of the trip, so the camera moves on from
        // points[1] to points[2]; the bound is looser because the legs are only about the same
        // length.
        Engine.Step(999);
        Assert.True(Vector3.Distance(points[2], dc.transform.position) < 0.25f);

        // From the first style, one NextSticker gives deckTextures[1] and two NextShoe calls step
        // the shoes 0 to 1 to 2; the second start must bring all of these back from PlayerPrefs.
        mc.NextColor();
        mc.NextSticker();
        mc.NextShoe();
        mc.NextShoe();
        // The colour is compared as text because it is saved as its ToString form under
        // FrameColor, as O12 checks.
        string color = mc.scooterMat.color.ToString();
        Start(true);
        Assert.Equal(color, mc.scooterMat.color.ToString());
        Assert.Same(mc.deckTextures[1], mc.deckMat.mainTexture);
        Assert.Equal(new[] { false, false, true }, Styles(pc.leftShoe));
        Assert.Equal(new[] { false, false, true }, Styles(pc.rightShoe));
    }

    [Fact]
    public void O2_FirstModeScreenRunsTheElevenTutorialStepsThenTheMenu()
    {
        Start();
        // With FirstPlay unset, asking for the mode screen starts the tutorial instead: game
        // screen on, maps[0] shown and the state set to Play.
        mc.ShowModeGUI();
        Transform tutorial = mc.TutorialGUI.transform;
        Assert.True(mc.TutorialGUI.activeSelf && mc.GameGUI.activeSelf && !mc.ModeGUI.activeSelf);
        Assert.True(mc.maps[0].activeSelf && !mc.maps[1].activeSelf);
        Assert.Equal(OldGameState.Play, mc.gameState);
        Assert.Equal("Welcome, let's learn to ride!\nTap next to continue.", Text(tutorial, "TutorialText"));
        Assert.False(tutorial.FindChild("Previous").gameObject.activeSelf);
        // Step 0 is the welcome and steps 1 to 10 follow, eleven texts in all; every one of them
        // must differ, and Previous shows from step 1 on.
        string[] texts = new string[11];
        texts[0] = Text(tutorial, "TutorialText");
        for (int step = 1; step <= 10; step++)
        {
            mc.NextTutorialStep();
            texts[step] = Text(tutorial, "TutorialText");
            Assert.True(tutorial.FindChild("Previous").gameObject.activeSelf);
        }
        Assert.Equal(11, texts.Distinct().Count());
        Assert.Equal("To push forward swipe down\non either side of the screen.\nTry it out now!", texts[1]);
        Assert.Equal("Try other swipes and\ncombinations to produce\nnew tricks. Have fun!", texts[10]);
        // Going back from step 10 shows step 9's text again, and two Next calls then move to step
        // 10 and past it, which ends the tutorial.
        mc.PreviousTutorialStep();
        Assert.Equal(texts[9], Text(tutorial, "TutorialText"));
        mc.NextTutorialStep();
        mc.NextTutorialStep();
        Assert.True(mc.MenuGUI.activeSelf && !mc.TutorialGUI.activeSelf && !mc.GameGUI.activeSelf);
        // Ending the tutorial restores maps[1] and the menu state, and a second ShowModeGUI then
        // opens the mode screen, so the tutorial runs only the first time.
        Assert.True(mc.maps[1].activeSelf && !mc.maps[0].activeSelf);
        Assert.Equal(OldGameState.Menu, mc.gameState);
        mc.ShowModeGUI();
        Assert.True(mc.ModeGUI.activeSelf && !mc.TutorialGUI.activeSelf);
    }

    [Fact]
    public void O2_PreviousAtStepZeroStaysOnTheWelcome()
    {
        Start();
        mc.ShowModeGUI();
        // Previous at step 0 is held at 0, so the next Next still lands on step 1 and not step 2.
        mc.PreviousTutorialStep();
        Assert.StartsWith("Welcome", Text(mc.TutorialGUI.transform, "TutorialText"));
        Assert.False(mc.TutorialGUI.transform.FindChild("Previous").gameObject.activeSelf);
        mc.NextTutorialStep();
        Assert.StartsWith("To push forward", Text(mc.TutorialGUI.transform, "TutorialText"));
    }

    [Fact]
    public void O3_ModeScreenShowsTheBestScoreAndTheCompletedLines()
    {
        Start();
        PlayerPrefs.SetInt("FirstPlay", 1);
        mc.ShowModeGUI();
        Transform mode = mc.ModeGUI.transform;
        Assert.True(mc.ModeGUI.activeSelf && !mc.MenuGUI.activeSelf && !mc.TutorialGUI.activeSelf);
        // Saved scores use keys per map: MapNFreestyleScore for the best score and MapNLineL for a
        // line's best time, here with map 1 shown.
        Assert.Equal("Best: N/A", Text(mode, "FreestylePlayButton/FreestyleScoreText"));
        Assert.Equal("0 / 2 completed", Text(mode, "LineMode/LineText"));
        PlayerPrefs.SetInt("Map1FreestyleScore", 120);
        PlayerPrefs.SetFloat("Map1Line1", 9.5f);
        // Map0Line0 belongs to the other map, so map 1 counts only Map1Line1 and shows "1 / 2
        // completed".
        PlayerPrefs.SetFloat("Map0Line0", 5f);
        // The mode screen reads PlayerPrefs again when it is reopened, so the new values show only
        // after going to the menu and back.
        mc.ShowMenu();
        mc.ShowModeGUI();
        Assert.Equal("Best: 120 pts", Text(mode, "FreestylePlayButton/FreestyleScoreText"));
        Assert.Equal("1 / 2 completed", Text(mode, "LineMode/LineText"));
    }

    // Opens the line list and presses line 1's play button, as the host's press command does.
    void StartLineOne()
    {
        PlayerPrefs.SetInt("FirstPlay", 1);
        mc.ShowModeGUI();
        mc.ShowLineGUI();
        Engine.Step(1);
        mc.LineGUI.transform.FindChild("ButtonPanel").GetChild(0).FindChild("LinePlayButton").GetComponent<Button>().onClick.Invoke();
    }

    // Each line's number and status, as the line list shows them.
    string[] LineList()
    {
        // Buttons are listed in child order and each adds its number and then its status, so two
        // lines give four strings.
        return mc.LineGUI.transform.FindChild("ButtonPanel").Cast<Transform>().SelectMany(b => new[] { Text(b, "LineNumber"), Text(b, "Status") }).ToArray();
    }

    [Fact]
    public void O4_LineModeCollectsTheCoinsAndSavesTheBestTime()
    {
        Start();
        PlayerPrefs.SetInt("FirstPlay", 1);
        mc.ShowModeGUI();
        mc.ShowLineGUI();
        Engine.Step(1);
        Assert.Equal(new[] { "Line 1", "Incomplete", "Line 2", "Incomplete" }, LineList());
        StartLineOne();
        Engine.Step(1);
        LineRenderer line = mc.maps[1].transform.FindChild("Line").GetComponent<LineRenderer>();
        Assert.True(line.gameObject.activeSelf);
        // Point 500 of the drawn line sits at (0, 0, 12), so the line to follow runs ahead of the
        // start along z.
        Assert.True(Vector3.Distance(new Vector3(0, 0, 12), line.GetPosition(500)) < 0.05f);
        Assert.Equal(3, Object.FindObjectsOfType<CoinControl>().Length);
        Assert.Equal(3, cc.coinTotal);
        Assert.StartsWith("Follow the line!\nCollect all coins!\n", Combo);
        Assert.Equal("Coins: 0/3  Time: 0.0s", Text(mc.GameGUI.transform, "LineText"));
        // 1 + 54 frames pass the one-second hold, then a downward swipe on the left side pushes
        // the rider along the line.
        Engine.Step(54);
        Swipe(200, 600, 200, 400, 2);
        Engine.Step(20);
        Assert.Equal(1, cc.coinCount);
        Assert.Contains("2 coins to go!", Combo);
        Assert.StartsWith("Coins: 1/3  Time: ", Text(mc.GameGUI.transform, "LineText"));
        // 200 frames are 4 s; the line's time must end up between 4 and 6 s and is saved under
        // Map1Line0, map 1's line at index 0.
        Engine.Step(200);
        float best = PlayerPrefs.GetFloat("Map1Line0");
        Assert.InRange(best, 4f, 6f);
        // With no time saved before, the completion adds "New best time!" and the time written
        // with one decimal.
        Assert.Equal("Line completed!\nNew best time! " + best.ToString("F1") + "s\n", Combo);
        Engine.Step(150);
        Assert.True(mc.LineGUI.activeSelf && !mc.GameGUI.activeSelf);
        Assert.Equal(new[] { "Line 1", best.ToString("F1") + "s", "Line 2", "Incomplete" }, LineList());
    }

    [Fact]
    public void O4_ASlowerLineTimeKeepsTheBest()
    {
        Start();
        // A saved 1.5 s is lower than any time this run can reach, and a lower time counts as
        // better, so it is kept and the message has no best-time line.
        PlayerPrefs.SetFloat("Map1Line0", 1.5f);
        StartLineOne();
        Engine.Step(55);
        Swipe(200, 600, 200, 400, 2);
        Engine.Step(220);
        Assert.Equal(3, cc.coinCount);
        Assert.Equal("Line completed!\n", Combo);
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("Map1Line0"));
        Engine.Step(150);
        Assert.Equal("1.5s", LineList()[1]);
    }

    [Fact]
    public void O5_FreestyleRoundRunsNinetySecondsAndSavesTheBestScore()
    {
        Start();
        PlayerPrefs.SetInt("FirstPlay", 1);
        mc.ShowModeGUI();
        mc.StartNewGameFreeStyle();
        Engine.Step(1);
        // The freestyle clock counts down from 90 s, and the score starts at 0.
        Assert.Equal("Score: 0  Time: 90.0s", Text(mc.GameGUI.transform, "LineText"));
        Assert.StartsWith("Freestyle mode\nScore big on tricks!", Combo);
        Engine.Step(54);
        // A tap low in the middle of the screen is a bunny hop worth 10 pts, as O7 shows.
        Tap(640, 100);
        Assert.StartsWith("Score: 10  Time: 88.", Text(mc.GameGUI.transform, "LineText"));
        // 55 + 2 + 4445 frames make 4502 frames, just over the 90 s of a round at 50 frames a
        // second.
        Engine.Step(4500 - 55);
        // The summary gives the number of tricks and the points, and adds "New best score!"
        // because nothing was saved for map 1.
        Assert.Equal("Time is up!\n1 tricks performed\n10 pts scored\nNew best score! \n", Combo);
        Assert.Equal("", Text(mc.GameGUI.transform, "LineText"));
        Assert.Equal(10, PlayerPrefs.GetInt("Map1FreestyleScore"));
        Assert.True(pc.transform.FindChild("Audio/Cheer").GetComponent<AudioSource>().isPlaying);
        // 150 frames, 3 s, after the end of the round the mode screen is back with the new best
        // score.
        Engine.Step(150);
        Assert.True(mc.ModeGUI.activeSelf && !mc.GameGUI.activeSelf);
        Assert.Equal("Best: 10 pts", Text(mc.ModeGUI.transform, "FreestylePlayButton/FreestyleScoreText"));
    }

    [Fact]
    public void O5_ALowerFreestyleScoreKeepsTheBest()
    {
        Start();
        PlayerPrefs.SetInt("Map1FreestyleScore", 500);
        Play();
        Tap(640, 100);
        // Setting freestyleTime to 0.5 s leaves half a second, so 30 frames, 0.6 s, end the round;
        // 10 pts under the saved 500 leaves the best and drops the best-score line.
        cc.freestyleTime = 0.5f;
        Engine.Step(30);
        Assert.Equal("Time is up!\n1 tricks performed\n10 pts scored\n", Combo);
        Assert.Equal(500, PlayerPrefs.GetInt("Map1FreestyleScore"));
    }

    [Fact]
    public void O6_TouchPushesBrakesAndSteers()
    {
        Start();
        Play();
        Input.Press(new Vector2(640, 300));
        Engine.Step(8);
        Assert.InRange(pc.rb.velocity.z, 1f, 1.5f);
        // Dragging 320 pixels right of the press steers 17.5 degrees, and the same drag left
        // steers -17.5.
        Input.Drag(new Vector2(960, 300));
        Engine.Step(1);
        Assert.Equal(17.5f, pc.frontWheel.steerAngle, 3);
        // the rider turns right and goes where it faces
        Engine.Step(30);
        Assert.InRange(pc.transform.rotation.eulerAngles.y, 10f, 30f);
        Assert.True(Vector3.Angle(pc.rb.velocity, pc.transform.forward) < 10);
        Input.Drag(new Vector2(320, 300));
        Engine.Step(1);
        Assert.Equal(-17.5f, pc.frontWheel.steerAngle, 3);
        Input.Release();
        Engine.Step(2);
        Assert.Equal(0f, pc.frontWheel.steerAngle);
        Swipe(200, 600, 200, 400, 2);
        Assert.InRange(pc.rb.velocity.z, 4.5f, 5.5f);
        // A still touch is held 14 frames with no brake; on the 15th frame both wheels get 50000
        // brake torque.
        Input.Press(new Vector2(200, 100));
        Engine.Step(14);
        Assert.Equal(0f, pc.frontWheel.brakeTorque);
        Engine.Step(1);
        Assert.Equal(50000f, pc.frontWheel.brakeTorque);
        Assert.Equal(50000f, pc.backWheel.brakeTorque);
        // the brake stops the rider; let go, the lean ends and it tips back onto both wheels, level, so a hop is no Hang 5
        Engine.Step(55);
        Assert.True(new Vector3(pc.rb.velocity.x, 0, pc.rb.velocity.z).magnitude < 0.1f);
        // Letting go clears the brake within two frames.
        Input.Release();
        Engine.Step(2);
        Assert.Equal(0f, pc.frontWheel.brakeTorque);
        Engine.Step(48);
        Assert.True(pc.frontWheel.isGrounded && pc.backWheel.isGrounded);
        Assert.True(Vector3.Angle(pc.transform.up, Vector3.up) < 3);
        Tap(640, 100);
        Engine.Step(30);
        Assert.EndsWith("Bunny Hop - 10 pts\n", Combo);
        Assert.Equal(0, PlayerPrefs.GetInt("Hang5"));
        // a longer hold leans it harder, and it still ends back on both wheels, level
        Start();
        Play();
        Swipe(200, 600, 200, 400, 2);
        // the push: the left foot steps down beside the deck to just above the ground, and back
        float low = 1;
        // The lowest height of the left shoe over the 30 frames after the push is kept; it must
        // come within 0.1 to 0.15 of the ground.
        for (int i = 0; i < 30; i++)
        {
            Engine.Step(1);
            low = Mathf.Min(low, pc.leftShoe.transform.position.y);
        }
        Assert.InRange(low, 0.1f, 0.15f);
        Assert.Equal(new Vector3(-0.1f, 0.15f, 0), pc.leftShoe.transform.localPosition);
        // The brake is held 150 frames, 3 s, before it is let go, three times as long as the hold
        // above.
        Input.Press(new Vector2(200, 100));
        Engine.Step(150);
        Input.Release();
        Engine.Step(100);
        Assert.True(pc.frontWheel.isGrounded && pc.backWheel.isGrounded);
        Assert.True(Vector3.Angle(pc.transform.up, Vector3.up) < 3);
    }

    [Fact]
    public void O7_TouchTricksScoreIntoTheirCountsAndTheFreestyleScore()
    {
        Start();
        Play();
        Tap(640, 100);
        Assert.Equal(1, PlayerPrefs.GetInt("BunnyHop"));
        Assert.Equal(10, cc.freestyleScore);
        Assert.EndsWith("Bunny Hop - 10 pts\n", Combo);
        Engine.Step(40);
        // One fast swipe from the bottom middle up and to the right is a jump with a spin; ten
        // frames later the rider is more than 0.5 up.
        Swipe(640, 100, 1040, 400);
        Engine.Step(10);
        Assert.True(pc.transform.position.y > 0.5f);
        Engine.Step(60);
        // Air scores 10 pts a second, 1.2 s giving 12, so the round holds 10 + 12 + 100 + 50 = 172
        // pts over 4 tricks.
        Assert.EndsWith("Bunny Hop - 10 pts\nWicked Air 1.2s - 12 pts\n360 Spin - 100 pts\nNo Footer - 50 pts\n", Combo);
        Assert.Equal(new[] { 1, 1, 1 }, new[] { "Air", "Spin360", "NoFooter" }.Select(PlayerPrefs.GetInt));
        Assert.InRange(PlayerPrefs.GetFloat("AirTime"), 1.15f, 1.25f);
        Assert.Equal(172, cc.freestyleScore);
        Assert.Equal(4, cc.freestyleStuntCount);
        // landed, the spin stops
        float yaw = pc.transform.rotation.eulerAngles.y;
        Engine.Step(10);
        Assert.Equal(yaw, pc.transform.rotation.eulerAngles.y, 1);
    }

    // Rides at the rail, hops at it, touches the front of the deck a given number of frames after
    // the hop and holds for some frames, then hops off the rail before its end.
    void GrindTheRail(int touchAfter, int hold)
    {
        Start();
        Play();
        Swipe(200, 600, 200, 400, 2);
        Engine.Step(303);
        Tap(640, 100);
        Engine.Step(touchAfter);
        Input.Press(new Vector2(640, 300));
        Engine.Step(hold);
        Input.Release();
        // The two hops are always 75 frames, 1.5 s, apart, whatever the touch timing, so only when
        // and how long the deck is touched decides the grind.
        Engine.Step(75 - touchAfter - hold);
        Tap(640, 100);
        Engine.Step(40);
    }

    [Fact]
    public void O7_AGrindIsFeebleSmithOrBoardSlideByTheWheelsOnTheRail()
    {
        // Each GrindTheRail starts afresh with PlayerPrefs wiped, so only the grind of that run
        // counts 1.
        GrindTheRail(29, 1);
        Assert.Equal(new[] { 1, 0, 0 }, new[] { "FeebleGrind", "SmithGrind", "BoardSlide" }.Select(PlayerPrefs.GetInt));
        float time = PlayerPrefs.GetFloat("FeebleGrindTime");
        // Grinds score 75 pts a second, rounded, so for example 0.8 s gives 60 pts.
        Assert.Contains("Feeble Grind " + time.ToString("F1") + "s - " + Mathf.RoundToInt(75 * time) + " pts", Combo);
        GrindTheRail(20, 15);
        Assert.Equal(new[] { 0, 1, 0 }, new[] { "FeebleGrind", "SmithGrind", "BoardSlide" }.Select(PlayerPrefs.GetInt));
        GrindTheRail(34, 1);
        Assert.Equal(new[] { 0, 0, 1 }, new[] { "FeebleGrind", "SmithGrind", "BoardSlide" }.Select(PlayerPrefs.GetInt));
        Assert.InRange(PlayerPrefs.GetFloat("BoardSlideTime"), 0.5f, 1.2f);
        // riding on after the grind, and a hop, score no other
        Swipe(200, 600, 200, 400, 2);
        Engine.Step(60);
        Tap(640, 100);
        Engine.Step(40);
        Assert.Equal(new[] { 0, 0, 1 }, new[] { "FeebleGrind", "SmithGrind", "BoardSlide" }.Select(PlayerPrefs.GetInt));
    }

    [Fact]
    public void O7_HandleSwipesSpinTheBarsOrFlip()
    {
        Start();
        Play();
        // a jump, then one swipe up on the bars in the air
        Swipe(640, 100, 640, 300);
        Engine.Step(3);
        Swipe(640, 450, 640, 650);
        Engine.Step(60);
        Assert.EndsWith("360 Flip - 100 pts\n", Combo);
        Assert.Equal(1, PlayerPrefs.GetInt("Flip360"));
        // A sideways swipe over the bars on the ground gives a bunny hop and then a Bar Spin.
        Swipe(640, 500, 840, 500);
        Engine.Step(50);
        Assert.EndsWith("Bunny Hop - 10 pts\nBar Spin - 50 pts\n", Combo);
        Assert.Equal(1, PlayerPrefs.GetInt("BarSpin"));
    }

    [Fact]
    public void O7_RollingBackwardsGivesFakieOrHalfCab()
    {
        Start();
        Play();
        // A short upward swipe on the left side rolls the rider backwards.
        Swipe(200, 400, 200, 500);
        Engine.Step(10);
        // A jump swipe a little over 200 pixels to the side while rolling backwards gives a 180
        // Spin and a Half Cab, and no Fakie is counted.
        Swipe(640, 100, 846, 400);
        Engine.Step(60);
        Assert.Contains("180 Spin - 50 pts", Combo);
        Assert.EndsWith("Half Cab - 75 pts\n", Combo);
        Assert.Equal(0, PlayerPrefs.GetInt("Fakie"));
        Start();
        Play();
        Swipe(200, 400, 200, 500);
        Engine.Step(220);
        // Fakie scores 10 pts a second: 3.7 s gives 37 pts.
        Assert.Equal("Fakie 3.7s - 37 pts\n", Combo);
        Assert.Equal(37, cc.freestyleScore);
        Assert.InRange(PlayerPrefs.GetFloat("FakieTime"), 3.6f, 3.8f);
    }

    [Fact]
    public void O7_AWheelieOverOneSecondScoresAndOnlyALongerOneIsTheBest()
    {
        Start();
        Play();
        // rolling backwards, a held still touch brakes and its lean lifts the front wheel until let go
        Swipe(200, 400, 200, 500);
        Engine.Step(6);
        Input.Press(new Vector2(200, 100));
        Engine.Step(60);
        Assert.True(!pc.frontWheel.isGrounded && pc.backWheel.isGrounded);
        Input.Release();
        Engine.Step(20);
        // Manual scores 20 pts a second: 1.1 s gives 22.
        Assert.EndsWith("Manual 1.1s - 22 pts\n", Combo);
        float best = PlayerPrefs.GetFloat("ManualTime");
        // 1.02 s scores 20 pts and adds to the count but is not longer than the saved time, so the
        // best is kept; 3 s then replaces it and adds 60 pts, 102 pts in all.
        mc.RegisterTrick(OldTrick.Manual, 1.02f);
        Assert.EndsWith("Manual 1.0s - 20 pts\n", Combo);
        Assert.Equal(2, PlayerPrefs.GetInt("Manual"));
        Assert.Equal(best, PlayerPrefs.GetFloat("ManualTime"));
        mc.RegisterTrick(OldTrick.Manual, 3f);
        Assert.Equal(3f, PlayerPrefs.GetFloat("ManualTime"));
        Assert.Equal(22 + 20 + 60, cc.freestyleScore);
        // rolling forwards, the brake's lean holds the nose down on the front wheel
        Swipe(200, 600, 200, 400, 2);
        Input.Press(new Vector2(200, 100));
        Engine.Step(100);
        // Rolling forwards, the same held brake lifts the back wheel instead, and 1.5 s of it
        // scores as Hang 5.
        Assert.True(pc.frontWheel.isGrounded && !pc.backWheel.isGrounded);
        Input.Release();
        Engine.Step(20);
        Assert.EndsWith("Hang 5 1.5s - 31 pts\n", Combo);
        Assert.Equal(1, PlayerPrefs.GetInt("Hang5"));
    }

    [Fact]
    public void O8_TrickScreenListsEveryTrickWithCountsAndBestTimes()
    {
        Start();
        PlayerPrefs.SetInt("BunnyHop", 3);
        PlayerPrefs.SetInt("Fakie", 1);
        PlayerPrefs.SetFloat("FakieTime", 2.54f);
        // The trick screen opened from the top-left menu hides that menu.
        mc.ShowTopLeftGUI();
        mc.ShowTrickGUI();
        Assert.True(mc.TrickGUI.activeSelf && !mc.GameTopLeftGUI.activeSelf);
        string[] lines = Text(mc.TrickGUI.transform, "TrickText").Split('\n');
        // The text ends in "\n", so splitting it gives one line per OldTrick value plus an empty
        // last entry.
        Assert.Equal(System.Enum.GetValues(typeof(OldTrick)).Length + 1, lines.Length);
        // Each line is the points, then the trick's name with "s" and its count; Fakie is the last
        // trick and adds its best time with one decimal, 2.54 showing as 2.5s.
        Assert.Equal("10 pts  -  Nones: 0", lines[0]);
        Assert.Equal("175 pts  -  HalfCabFlairs: 0", lines[3]);
        Assert.Contains("10 pts  -  BunnyHops: 3", lines);
        Assert.Equal("10 pts  -  Fakies: 1 - 2.5s", lines[lines.Length - 2]);
        mc.HideTrickGUI();
        Assert.False(mc.TrickGUI.activeSelf);
    }

    [Fact]
    public void O9_RewindWalksBackASecondAndRestartGoesToTheStartUnlessAnAdIsDue()
    {
        Start();
        Play();
        Swipe(200, 600, 200, 400, 2);
        Engine.Step(150);
        float z = pc.transform.position.z;
        // A rewind goes back at most 4 units along z, freezes the body as kinematic with zero
        // velocity, and a second rewind goes back 3.8 to 4 units more.
        pc.RewindOneStep();
        Assert.EndsWith("Rewinding 1s...\n", Combo);
        float back1 = pc.transform.position.z;
        Assert.InRange(z - back1, 0f, 4f);
        Assert.True(pc.rb.isKinematic);
        Assert.Equal(Vector3.zero, pc.rb.velocity);
        pc.RewindOneStep();
        Assert.InRange(back1 - pc.transform.position.z, 3.8f, 4f);
        // After 55 frames the body is back under physics.
        Engine.Step(55);
        Assert.False(pc.rb.isKinematic);
        pc.ResetScooter();
        // A restart puts the rider back at the map's starting point.
        Assert.Equal(new Vector3(0, 0.1f, 0), pc.transform.position);
        Assert.EndsWith("Restarting...\n", Combo);
        Engine.Step(60);
        Swipe(200, 600, 200, 400, 2);
        Engine.Step(60);
        Vector3 at = pc.transform.position;
        // playTimeToAd counts seconds of play; above 360 a rewind or restart shows an
        // interstitial, sets the counter to 0 and leaves the rider where it is.
        mc.playTimeToAd = 361;
        Assert.Equal("Interstitial shown\n", Log(pc.RewindOneStep));
        Assert.Equal(0f, mc.playTimeToAd);
        mc.playTimeToAd = 361;
        Assert.Equal("Interstitial shown\n", Log(pc.ResetScooter));
        Assert.Equal(at, pc.transform.position);
        Assert.DoesNotContain("Rewinding", Combo);
    }

    [Fact]
    public void O9_RewindWithNoSnapshotDoesNothing()
    {
        Start();
        Play();
        Vector3 at = pc.transform.position;
        // Right after a round starts, a rewind leaves the position and physics as they are and
        // adds no message.
        pc.RewindOneStep();
        Assert.Equal(at, pc.transform.position);
        Assert.False(pc.rb.isKinematic);
        Assert.DoesNotContain("Rewinding", Combo);
    }

    [Fact]
    public void O10_AHardHitOnTheHitterWallCrashes()
    {
        Start();
        Play();
        // A longer backward swipe than in the next test sends the rider fast enough into the
        // Hitter wall to crash, costing 50 pts.
        Swipe(200, 400, 200, 600);
        Engine.Step(120);
        Assert.Equal("Crashed! - 50 pts\n", Combo);
        Assert.Equal(-50, cc.freestyleScore);
        Assert.True(pc.transform.FindChild("Audio/Crash").GetComponent<AudioSource>().isPlaying);
        // On a crash both shoes are taken off the rider and fall as loose physics bodies with
        // their colliders on.
        foreach (GameObject shoe in new[] { pc.leftShoe, pc.rightShoe })
        {
            Assert.Null(shoe.transform.parent);
            Assert.False(shoe.GetComponent<Rigidbody>().isKinematic);
            Assert.True(shoe.GetComponent<BoxCollider>().enabled);
        }
    }

    [Fact]
    public void O10_ASoftHitOrAHitOnAnotherBoxDoesNotCrash()
    {
        Start();
        Play();
        Swipe(200, 400, 200, 500);
        Engine.Step(220);
        // Backwards into the Hitter wall at 1.94, then forwards into the rail's end at 3.89.
        Assert.Equal(-7.25f, pc.transform.position.z, 2);
        // After the fakie from the backward roll the rider is pushed forwards into the rail's end;
        // the score stays at the fakie's 37 pts and the shoes stay on the rider.
        Swipe(200, 600, 200, 400, 2);
        Engine.Step(500);
        Assert.Equal(25.5f, pc.transform.position.z, 1);
        Assert.Equal(37, cc.freestyleScore);
        Assert.DoesNotContain("Crashed", Combo);
        Assert.Same(pc.transform, pc.leftShoe.transform.parent);
    }

    [Fact]
    public void O11_TopLeftMenuTogglesAndHidesAndTheChallengeScreenShows()
    {
        Start();
        Play();
        mc.ShowTopLeftGUI();
        Assert.True(mc.GameTopLeftGUI.activeSelf);
        // Each call toggles the top-left menu; shown once more, it hides by itself between frames
        // 245 and 255 later, about 5 s.
        mc.ShowTopLeftGUI();
        Assert.False(mc.GameTopLeftGUI.activeSelf);
        mc.ShowTopLeftGUI();
        Engine.Step(245);
        Assert.True(mc.GameTopLeftGUI.activeSelf);
        Engine.Step(10);
        Assert.False(mc.GameTopLeftGUI.activeSelf);
        mc.ShowTopLeftGUI();
        // The text is set to "stale" first, so the empty result proves that showing the challenge
        // screen writes the text itself.
        mc.ChallengeGUI.transform.FindChild("ChallengeText").GetComponent<Text>().text = "stale";
        mc.ShowChallengeGUI();
        Assert.True(mc.ChallengeGUI.activeSelf && !mc.GameTopLeftGUI.activeSelf);
        // the challenge text for a map is empty in the scripts
        Assert.Equal("", Text(mc.ChallengeGUI.transform, "ChallengeText"));
        mc.HideChallengeGUI();
        Assert.False(mc.ChallengeGUI.activeSelf);
    }

    [Fact]
    public void O12_CustomisingMapsAndDimming()
    {
        Start();
        // Moving the rider first shows that opening the customise screen puts it back at (0, 0.1,
        // 0).
        pc.transform.position = new Vector3(5, 0.1f, 5);
        mc.ShowColorMenu();
        Assert.True(mc.CustomRideGUI.activeSelf && !mc.MenuGUI.activeSelf);
        Assert.True(mc.customCamera.activeSelf && !mc.demoCamera.activeSelf && !mc.playCamera.activeSelf);
        Assert.Equal(new Vector3(0, 0.1f, 0), pc.transform.position);
        Color first = mc.scooterMat.color;
        // Colours wrap both ways: Prev then Next returns to the first colour, and each change is
        // saved as text under FrameColor.
        mc.PrevColor();
        Assert.NotEqual(first, mc.scooterMat.color);
        Assert.Equal(mc.scooterMat.color.ToString(), PlayerPrefs.GetString("FrameColor"));
        mc.NextColor();
        Assert.Equal(first, mc.scooterMat.color);
        Assert.Equal(first.ToString(), PlayerPrefs.GetString("FrameColor"));
        // With three stickers and three shoe styles, Prev from 0 wraps to 2 and Next from 2 wraps
        // to 0, each saved as an index.
        mc.PrevSticker();
        Assert.Same(mc.deckTextures[2], mc.deckMat.mainTexture);
        Assert.Equal(2, PlayerPrefs.GetInt("StickerInt"));
        mc.NextSticker();
        Assert.Same(mc.deckTextures[0], mc.deckMat.mainTexture);
        mc.PrevShoe();
        Assert.Equal(new[] { false, false, true }, Styles(pc.leftShoe));
        Assert.Equal(new[] { false, false, true }, Styles(pc.rightShoe));
        Assert.Equal(2, PlayerPrefs.GetInt("ShoeInt"));
        mc.NextShoe();
        Assert.Equal(new[] { true, false, false }, Styles(pc.rightShoe));
        Assert.Equal(0, PlayerPrefs.GetInt("ShoeInt"));

        PlayerPrefs.SetInt("FirstPlay", 1);
        mc.ShowMenu();
        mc.ShowModeGUI();
        DemoCam dc = Object.FindObjectOfType<DemoCam>();
        // Next from maps[1] wraps to maps[0] ("Area 1"), moving the demo camera's path and the
        // rider's start point to that map; Prev goes back.
        mc.NextMap();
        Assert.True(mc.maps[0].activeSelf && !mc.maps[1].activeSelf);
        Assert.Equal("Area 1", Text(mc.ModeGUI.transform, "MapText"));
        Assert.Same(mc.maps[0].transform.FindChild("DemoPath").GetComponent<LeanTweenPath>(), dc.ltp);
        Assert.Equal(mc.maps[0].transform.FindChild("StartingPos").position, pc.originalPos);
        mc.PrevMap();
        Assert.True(mc.maps[1].activeSelf && !mc.maps[0].activeSelf);
        Assert.Equal("Area 2", Text(mc.ModeGUI.transform, "MapText"));

        Image dim = mc.GameGUI.transform.FindChild("DimEffect").GetComponent<Image>();
        // 40 frames, 0.8 s, are enough for the dim to reach an alpha of 0.7 or fall back to 0.
        mc.DimGame();
        Engine.Step(40);
        Assert.Equal(0.7f, dim.color.a, 3);
        mc.NoDimGame();
        Engine.Step(40);
        Assert.Equal(0f, dim.color.a, 3);
        // Dimming for 1 s holds the 0.7 alpha at 0.8 s and has faded back to 0 by 1.8 s.
        mc.DimGameForSeconds(1f);
        Engine.Step(40);
        Assert.Equal(0.7f, dim.color.a, 3);
        Engine.Step(50);
        Assert.Equal(0f, dim.color.a, 3);
    }

    [Fact]
    public void O13_PastSixMinutesOfPlayTimeExitShowsAnInterstitial()
    {
        Start();
        float before = mc.playTimeToAd;
        Engine.Step(50);
        // 50 frames add one second of play time.
        Assert.Equal(before + 1f, mc.playTimeToAd, 3);
        // At exactly 360 s no ad is shown; only above it does exiting show one and set the counter
        // back to 0.
        mc.playTimeToAd = 360;
        Assert.Equal("", Log(mc.ExitGame));
        mc.playTimeToAd = 361;
        Assert.Equal("Interstitial shown\n", Log(mc.ExitGame));
        Assert.Equal(0f, mc.playTimeToAd);
    }
}
