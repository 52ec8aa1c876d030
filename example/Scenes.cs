// Builds the two scenes in code, as Unity's player would load them: the objects, components and
// Inspector values the scripts look up. Plain values; missing art (meshes, textures, sounds) is blank.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;

public static class Scenes
{
    // The rider's root object (PlayerControl or OldPlayerControl with its Rigidbody).
    public static GameObject Rider { get; private set; }

    static GameObject Make(string name, Transform parent, Vector3 localPosition, params Type[] components)
    {
        // A RectTransform in the list goes to the constructor and is skipped by the loop below, so
        // a UI object gets it exactly once.
        GameObject go = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // The parent is set before the position and rotation, so those end up local to the parent
        // rather than being shifted to keep a world position.
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = localPosition;
        go.transform.localRotation = Quaternion.identity;
        foreach (Type type in components)
        {
            if (type != typeof(RectTransform)) go.AddComponent(type);
        }
        return go;
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        // Places the object at its parent's origin, or at the world origin for a root.
        return Make(name, parent, Vector3.zero, components);
    }

    static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        // RectTransform is put first, so every UI object is built with one whatever else it
        // carries.
        Type[] types = new Type[components.Length + 1];
        types[0] = typeof(RectTransform);
        components.CopyTo(types, 1);
        return Make(name, parent, types);
    }

    static GameObject Box(string name, Transform parent, Vector3 localPosition, Vector3 size)
    {
        // The collider takes the given size around the object's own position.
        GameObject go = Make(name, parent, localPosition, typeof(BoxCollider));
        go.GetComponent<BoxCollider>().size = size;
        return go;
    }

    static LeanTweenPath Path(GameObject go, params Vector3[] points)
    {
        LeanTweenPath path = go.AddComponent<LeanTweenPath>();
        path.vec3 = points;
        return path;
    }

    // One map: ground, start, demo path, the drawn line, two line paths, a rail, a jump box, a wall and a ramp.
    // Along +z from the start: line 0's coins (z 2..22), then the rail (z 26..32); the jump box is
    // 8 to the left, the wall 8 behind, the ramp 8 to the right.
    static GameObject Map(string name)
    {
        // Each map is a root at the world origin, and both flows build Map1 and Map2 from this
        // same layout.
        GameObject map = Make(name, null);
        // The ground spans x -30..30 and z -30..70, and its top face lies at y 0 (centre -0.5,
        // height 1).
        GameObject ground = Box("Ground", map.transform, new Vector3(0, -0.5f, 20), new Vector3(60, 1, 100));
        // Only the ground is given layer 8 here.
        ground.layer = 8;
        ground.AddComponent<MeshRenderer>();
        // StartingPos is 0.1 up, the same height RiderBase gives the rider.
        Make("StartingPos", map.transform, new Vector3(0, 0.1f, 0));
        // The demo path's last point repeats its first, so the route closes on itself.
        Path(Make("DemoPath", map.transform), new Vector3(-10, 3, -12), new Vector3(-10, 3, 0), new Vector3(0, 3, 10), new Vector3(10, 3, 0), new Vector3(0, 3, -10), new Vector3(-10, 3, -12));
        // The drawn line is given 1000 positions up front.
        Make("Line", map.transform, typeof(LineRenderer)).GetComponent<LineRenderer>().positionCount = 1000;
        GameObject lines = Make("Lines", map.transform);
        Path(Make("0", lines.transform), new Vector3(0, 0, 0), new Vector3(0, 0, 2), new Vector3(0, 0, 22), new Vector3(0, 0, 24));
        Path(Make("1", lines.transform), new Vector3(3, 0, 0), new Vector3(3, 0, 2), new Vector3(3, 0, 42), new Vector3(3, 0, 44));
        // The rail box spans z 26..32 and 0..0.3 in height.
        GameObject rail = Box("Rail", map.transform, new Vector3(0, 0.15f, 29), new Vector3(0.2f, 0.3f, 6));
        // The grind path's points sit at 0.4, above the rail's top. The same LeanTweenPath is
        // added to the rail and handed to its GrindBox.
        rail.AddComponent<GrindBox>().LTPath = Path(rail, new Vector3(0, 0.4f, 25), new Vector3(0, 0.4f, 26), new Vector3(0, 0.4f, 32), new Vector3(0, 0.4f, 33));
        // Only this flat jump box is marked mandatory; the ramp's jump box keeps the default.
        Box("JumpBox", map.transform, new Vector3(-8, 0.15f, 0), new Vector3(1, 0.3f, 3)).AddComponent<JumpBox>().mandatory = true;
        // The wall spans x -5..5 and stands 2 high. Its Hitter tag is shared with the game rider's
        // Front box.
        Box("Wall", map.transform, new Vector3(0, 1, -8), new Vector3(10, 2, 0.5f)).tag = "Hitter";
        // The ramp: a slab pitched 50°, rising away from the start; its top face meets the ground 7 to the right (a
        // metre of it lies below) and climbs 2.3 to the top lip, where a thin jump box lies flush with it.
        GameObject ramp = Box("Ramp", map.transform, new Vector3(7.796f, 0.637f, 0), new Vector3(4, 0.4f, 3));
        // Turning 50° about z tips the slab's length (local x) upward toward +x. With the centre
        // at (7.796, 0.637), the top face (0.2 out from it) meets y 0 at x 7 and reaches y 2.3 at
        // the far end.
        ramp.transform.localRotation = Quaternion.Euler(0, 0, 50);
        // 1.975 is 2 minus 0.025: half the slab's length 4 less half this box's width 0.05. Its
        // outer face is therefore the slab's end, and as a child it shares the 50° pitch.
        Box("RampJumpBox", ramp.transform, new Vector3(1.975f, 0, 0), new Vector3(0.05f, 0.4f, 3)).AddComponent<JumpBox>();
        return map;
    }

    // The parts both riders share: the Board box holding the origin, the sounds and two shoes with three styles each.
    static GameObject RiderBase(string name, float mass, out GameObject leftShoe, out GameObject rightShoe)
    {
        // The root sits 0.1 up like StartingPos and holds the Rigidbody that Program.Show reads.
        // Its mass is 250 in Game and 100 in Old.
        GameObject rider = Make(name, null, new Vector3(0, 0.1f, 0), typeof(Rigidbody));
        rider.GetComponent<Rigidbody>().mass = mass;
        // Board is a box 0.4 wide, 0.2 high and 1 long at the rider's origin.
        Box("Board", rider.transform, Vector3.zero, new Vector3(0.4f, 0.2f, 1));
        GameObject audio = Make("Audio", rider.transform);
        // The order of this list is the order of Audio's children, so Roll becomes child 0, which
        // the next step relies on.
        foreach (string sound in new[] { "Roll", "Grind", "Land", "Jump", "Crash", "Cheer" }) Make(sound, audio.transform, typeof(AudioSource));
        // Roll is a looping sound that plays from the start; the scripts set only its volume and pitch.
        audio.transform.GetChild(0).GetComponent<AudioSource>().Play();
        // Both shoes are 0.15 up, 0.1 either side of centre, with the right one 0.2 further back.
        leftShoe = Limb("LeftShoe", rider.transform, new Vector3(-0.1f, 0.15f, 0), 3);
        rightShoe = Limb("RightShoe", rider.transform, new Vector3(0.1f, 0.15f, -0.2f), 3);
        // A later call overwrites Rider, so it holds the rider built last.
        Rider = rider;
        return rider;
    }

    // A shoe or hand: a kinematic body with a disabled box, thrown loose on a crash; style children, the first shown.
    static GameObject Limb(string name, Transform parent, Vector3 localPosition, int styles)
    {
        GameObject limb = Make(name, parent, localPosition, typeof(Rigidbody), typeof(BoxCollider));
        limb.GetComponent<Rigidbody>().isKinematic = true;
        // The box is 0.1 by 0.1 by 0.25.
        limb.GetComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.25f);
        limb.GetComponent<BoxCollider>().enabled = false;
        // Children are named Style0, Style1 and so on, and only Style0 starts active. A count of
        // 0, as the hands use, makes none.
        for (int i = 0; i < styles; i++) Make("Style" + i, limb.transform).SetActive(i == 0);
        return limb;
    }

    static Material[] Materials()
    {
        // Index 0 is the scooter material and 1 the deck; both flows assign them by these
        // positions.
        return new[] { new Material { name = "Scooter" }, new Material { name = "Deck" } };
    }

    static Texture[] DeckTextures()
    {
        return new[] { new Texture { name = "Deck0" }, new Texture { name = "Deck1" }, new Texture { name = "Deck2" } };
    }

    static GameObject[] Cameras(out AutoCam autoCam)
    {
        // The play camera is a parent carrying AutoCam, with the actual Camera 2 up and 4 back as
        // its child.
        GameObject play = Make("PlayCamera", null, typeof(AutoCam));
        Make("Camera", play.transform, new Vector3(0, 2, -4), typeof(Camera));
        autoCam = play.GetComponent<AutoCam>();
        // Game and Old rely on this order, assigning cameras[0], [1] and [2] to playCamera,
        // customCamera and demoCamera.
        return new[] { play, Make("CustomCamera", null, new Vector3(2, 1, 2), typeof(Camera)), Make("DemoCamera", null, typeof(Camera), typeof(DemoCam)) };
    }

    // The mode screen both flows fill in: the map's name, the best freestyle score and the lines completed.
    static GameObject ModeGui(Transform canvas)
    {
        GameObject modeGUI = Ui("ModeGUI", canvas);
        Ui("MapText", modeGUI.transform, typeof(Text));
        // The score and line texts sit under their button objects, e.g.
        // Canvas/ModeGUI/FreestylePlayButton/FreestyleScoreText, which is the path Program's show
        // prints.
        Ui("FreestyleScoreText", Ui("FreestylePlayButton", modeGUI.transform).transform, typeof(Text));
        Ui("LineText", Ui("LineMode", modeGUI.transform).transform, typeof(Text));
        return modeGUI;
    }

    static void Shared()
    {
        // The music source sits under a root named Audio, separate from the rider's own Audio
        // child, and plays from the start.
        Make("Music", Make("Audio", null).transform, typeof(AudioSource)).GetComponent<AudioSource>().Play();
        Make("AdsControl", null, typeof(AdsControl));
    }

    // The new flow: GameControl, PlayerControl, PlayerAnimation, TrickControl.
    public static void Game()
    {
        // The maps, cameras and materials are made before the rider and UI, and the controller is
        // made last, once everything it receives exists.
        Shared();
        GameObject[] maps = { Map("Map1"), Map("Map2") };
        AutoCam autoCam;
        GameObject[] cameras = Cameras(out autoCam);
        Material[] materials = Materials();

        GameObject leftShoe, rightShoe;
        GameObject rider = RiderBase("Player", 250, out leftShoe, out rightShoe);
        // Front is a box 0.6 ahead and 0.5 up, tagged Hitter like the wall; only the game rider
        // has one.
        Box("Front", rider.transform, new Vector3(0, 0.5f, 0.6f), new Vector3(0.3f, 0.4f, 0.2f)).tag = "Hitter";
        GameObject scooter = Make("Scooter", rider.transform);
        GameObject tailWhip = Make("TailWhipPivot", rider.transform, new Vector3(0, 0.1f, 0.4f));
        // Steering is parented to Scooter but copies the tail-whip pivot's local position. Scooter
        // sits at the rider's origin, so both end up 0.1 up and 0.4 forward.
        GameObject steering = Make("Steering", scooter.transform, tailWhip.transform.localPosition);
        // The AutoCam comes from Cameras, so PlayerControl gets the same instance the play camera
        // carries.
        rider.AddComponent<PlayerControl>().autoCam = autoCam;
        PlayerAnimation pa = rider.AddComponent<PlayerAnimation>();
        rider.AddComponent<TrickControl>();
        pa.scooter = scooter;
        pa.steering = steering;
        pa.leftShoe = leftShoe;
        pa.rightShoe = rightShoe;
        pa.tailWhipRotObj = tailWhip.transform;
        pa.briRotObj = Make("BriPivot", rider.transform, new Vector3(0, 0.3f, 0)).transform;
        // The hands ride on the steering object, 0.9 above it and 0.25 either side, with no style
        // children.
        pa.leftHand = Limb("LeftHand", steering.transform, new Vector3(-0.25f, 0.9f, 0), 0);
        pa.rightHand = Limb("RightHand", steering.transform, new Vector3(0.25f, 0.9f, 0), 0);

        Transform canvas = Ui("Canvas", null).transform;
        GameObject gameUI = Ui("GameUI", canvas);
        GameObject balanceBar = Ui("BalanceBar", gameUI.transform);
        Ui("Indicator", balanceBar.transform);
        Ui("ComboText", gameUI.transform, typeof(Text));
        GameObject modeGUI = ModeGui(canvas);
        GameObject endGameGUI = Ui("EndGameGUI", canvas);
        Ui("ResultsText", endGameGUI.transform, typeof(Text));
        GameObject trickGUI = Ui("TrickGUI", canvas);
        // Page1 to Page4 are created before Title, so they are TrickGUI's first four children.
        for (int i = 1; i <= 4; i++) Ui("Page" + i, trickGUI.transform);
        Ui("Title", trickGUI.transform, typeof(Text));

        // GameControl gets its objects as references assigned here; the only lookup is
        // GetComponent on the new object itself.
        GameControl gc = Make("GameControl", null, typeof(GameControl)).GetComponent<GameControl>();
        gc.GameUI = gameUI;
        gc.MenuGUI = Ui("MenuGUI", canvas);
        gc.ModeGUI = modeGUI;
        gc.CustomRideGUI = Ui("CustomRideGUI", canvas);
        gc.EndGameGUI = endGameGUI;
        gc.TrickGUI = trickGUI;
        gc.scooterMat = materials[0];
        gc.deckMat = materials[1];
        gc.deckTextures = DeckTextures();
        gc.maps = maps;
        gc.playCamera = cameras[0];
        gc.customCamera = cameras[1];
        gc.demoCamera = cameras[2];
    }

    // The old flow: OldMenuControl, OldPlayerControl, ChallengeControl, CoinControl.
    public static void Old()
    {
        Shared();
        GameObject[] maps = { Map("Map1"), Map("Map2") };
        AutoCam autoCam;
        GameObject[] cameras = Cameras(out autoCam);
        Material[] materials = Materials();

        GameObject prefabs = Make("Prefabs", null);
        // Deactivating Prefabs keeps the coin, pickup effect and line bar templates under it out
        // of the running scene. OldMenuControl receives them as coinPrefab and lineBarPrefab.
        prefabs.SetActive(false);
        GameObject coin = Make("Coin", prefabs.transform, typeof(BoxCollider));
        // The coin's box keeps its default size but only triggers, so nothing collides with it.
        coin.GetComponent<BoxCollider>().isTrigger = true;
        coin.AddComponent<CoinControl>().pickupEffect = Make("PickupEffect", prefabs.transform);
        GameObject lineBar = Ui("LineBar", prefabs.transform);
        Ui("Status", lineBar.transform, typeof(Text));
        Ui("LineNumber", lineBar.transform, typeof(Text));
        Ui("LinePlayButton", lineBar.transform, typeof(Button));

        GameObject leftShoe, rightShoe;
        // The old rider is lighter (100) and has no Front box.
        GameObject rider = RiderBase("Player", 100, out leftShoe, out rightShoe);
        OldPlayerControl pc = rider.AddComponent<OldPlayerControl>();
        rider.AddComponent<ChallengeControl>();
        pc.rb = rider.GetComponent<Rigidbody>();
        // The wheel colliders sit 0.4 ahead of and behind the centre, each with a separate model
        // object at the same spot.
        pc.frontWheel = Make("FrontWheel", rider.transform, new Vector3(0, 0, 0.4f), typeof(WheelCollider)).GetComponent<WheelCollider>();
        pc.backWheel = Make("BackWheel", rider.transform, new Vector3(0, 0, -0.4f), typeof(WheelCollider)).GetComponent<WheelCollider>();
        // The chained assignment gives both wheels a radius of 0.15.
        pc.frontWheel.radius = pc.backWheel.radius = 0.15f;
        pc.frontWheelObj = Make("FrontWheelModel", rider.transform, new Vector3(0, 0, 0.4f));
        pc.backWheelObj = Make("BackWheelModel", rider.transform, new Vector3(0, 0, -0.4f));
        pc.steeringObj = Make("Steering", rider.transform, new Vector3(0, 0.1f, 0.4f)).transform;
        pc.leftShoe = leftShoe;
        pc.rightShoe = rightShoe;
        // The touch indicators and UICamera are root objects, not part of the rider.
        pc.touch1Indicator = Make("Touch1Indicator", null).transform;
        pc.touch2Indicator = Make("Touch2Indicator", null).transform;
        pc.UICamera = Make("UICamera", null, typeof(Camera)).GetComponent<Camera>();
        pc.autoCam = autoCam;

        Transform canvas = Ui("Canvas", null).transform;
        GameObject gameGUI = Ui("GameGUI", canvas);
        Ui("LineText", gameGUI.transform, typeof(Text));
        Ui("ComboText", gameGUI.transform, typeof(Text));
        // DimEffect starts as fully transparent black (alpha 0).
        Ui("DimEffect", gameGUI.transform, typeof(Image)).GetComponent<Image>().color = new Color(0, 0, 0, 0);
        GameObject tutorialGUI = Ui("TutorialGUI", canvas);
        Ui("Finger", tutorialGUI.transform, typeof(Image));
        Ui("Next", tutorialGUI.transform, typeof(Button));
        Ui("Previous", tutorialGUI.transform, typeof(Button));
        Ui("TutorialText", tutorialGUI.transform, typeof(Text));
        GameObject trickGUI = Ui("TrickGUI", canvas);
        Ui("TrickText", trickGUI.transform, typeof(Text));
        GameObject challengeGUI = Ui("ChallengeGUI", canvas);
        Ui("ChallengeText", challengeGUI.transform, typeof(Text));
        GameObject modeGUI = ModeGui(canvas);
        GameObject lineGUI = Ui("LineGUI", canvas);
        Ui("ButtonPanel", lineGUI.transform);

        OldMenuControl mc = Make("MenuControl", null, typeof(AudioSource), typeof(OldMenuControl)).GetComponent<OldMenuControl>();
        // MenuControl carries its own AudioSource, started here like Roll and Music.
        mc.GetComponent<AudioSource>().Play();
        mc.GameGUI = gameGUI;
        mc.MenuGUI = Ui("MenuGUI", canvas);
        mc.CustomRideGUI = Ui("CustomRideGUI", canvas);
        mc.TutorialGUI = tutorialGUI;
        mc.TrickGUI = trickGUI;
        mc.GameTopLeftGUI = Ui("GameTopLeftGUI", canvas);
        mc.ChallengeGUI = challengeGUI;
        mc.ModeGUI = modeGUI;
        mc.LineGUI = lineGUI;
        mc.scooterMat = materials[0];
        mc.deckMat = materials[1];
        mc.deckTextures = DeckTextures();
        mc.maps = maps;
        mc.playCamera = cameras[0];
        mc.customCamera = cameras[1];
        mc.demoCamera = cameras[2];
        mc.coinPrefab = coin;
        mc.lineBarPrefab = lineBar;
    }
}
