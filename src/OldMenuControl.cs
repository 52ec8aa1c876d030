/*
 * Drives the menu and in-game interface of a scooter game: it switches UI panels and cameras
 * between the menu and play, keeps exactly one map active, and starts line, freestyle or tutorial
 * runs. Frame color, deck texture and shoe model are cycled by index and saved to PlayerPrefs, and
 * Start restores those saved choices. Trick counts, best timed-trick durations, freestyle best
 * scores and line times are read from PlayerPrefs keys built from trick names and map and line
 * indices. Run counters and scores live on a ChallengeControl, and start poses and shoe models on
 * an OldPlayerControl, both looked up in Start. Combo and tutorial text are animated with
 * LeanTween.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// Menu is set by Start, ExitGame and ShowMenu; Play is set by StartNewGame and StartTutorial.
/// </summary>
public enum OldGameState { Menu, Play }

/// <summary>
/// Set by each start method; Update uses it to choose which top-right readout to show.
/// </summary>
public enum OldGameMode { Line, Freestyle, Tutorial }

public class OldMenuControl : MonoBehaviour {

	//UI
	public GameObject GameGUI,MenuGUI,CustomRideGUI,TutorialGUI,TrickGUI,GameTopLeftGUI,ChallengeGUI,ModeGUI,LineGUI;
	public OldGameState gameState;
	public Material scooterMat,deckMat;
	public Texture[] deckTextures;
	/// <summary>
	/// Index 0 holds the default color, index 1 the saved color when one exists, then 32 random
	/// colors that are regenerated on every Start; colorInt indexes this list.
	/// </summary>
	private List<Color> colors;
	private int colorInt;
	public GameObject[] maps;
	private OldPlayerControl pc;
	private ChallengeControl cc;
	private int TutorialStep,ShoeInt,StickerInt;
	/// <summary>
	/// Seconds accumulated in Update, in menus as well as in play; ExitGame shows an ad and resets
	/// it once it passes 360.
	/// </summary>
	public float playTimeToAd;
	public GameObject playCamera,customCamera,demoCamera;
	/// <summary>
	/// currentMapInt indexes maps; currentLineInt names a child under the active map's "Lines"
	/// object.
	/// </summary>
	public int currentMapInt,currentLineInt;
	public GameObject coinPrefab,lineBarPrefab;
	private Text lineText;
	public OldGameMode gameMode;

	void Start () {
		cc = FindObjectOfType<ChallengeControl>();
		pc = FindObjectOfType<OldPlayerControl>();
		MenuGUI.SetActive(true);
		GameGUI.SetActive(false);
		CustomRideGUI.SetActive(false);
		TutorialGUI.SetActive(false);
		TrickGUI.SetActive(false);
		GameTopLeftGUI.SetActive(false);
		ChallengeGUI.SetActive(false);
		ModeGUI.SetActive(false);
		LineGUI.SetActive(false);
		gameState = OldGameState.Menu;
		// Map 1 is the default for the menu, while the tutorial forces map 0.
		currentMapInt = 1;

		// Must come after pc is assigned above, because SetupCurrentMap writes the start pose onto
		// the player.
		SetupCurrentMap();

		//colors
		colors = new List<Color>();
		//add the default color
		colors.Add(new Color(31f/255f,0f,54f/255f));
		//add custom saved color
		if (PlayerPrefs.HasKey("FrameColor"))
		{
			// The value is written by Color.ToString in NextColor/PrevColor, e.g. "RGBA(0.122,
			// 0.000, 0.212, 1.000)"; stripping the prefix and the bracket and splitting on commas
			// gives four parts, parsed in order into r, g, b and a.
			string ToBeConverted = PlayerPrefs.GetString("FrameColor");
			ToBeConverted = ToBeConverted.Replace("RGBA(", "");
			ToBeConverted = ToBeConverted.Replace(")", "");
			string[] col = ToBeConverted.Split(',');
			Color SavedColor = Color.black;
			for(int i = 0; i < 4; i++)
			{
				SavedColor[i] = float.Parse(col[i]);
			}
			colors.Add(SavedColor);
			// Pointing at index 1 selects the restored color, so NextColor and PrevColor cycle
			// onward from it.
			colorInt = 1;
			scooterMat.color = colors[colorInt];
		}
		else
		{
			colorInt = 0;
			scooterMat.color = colors[colorInt];
		}
		//add some to put in between
		for(int i = 0; i < 32; i++)
		{
			// Each channel is drawn from 0..255 and divided by 255, giving 0..1; alpha is left at
			// its default of 1.
			colors.Add(new Color(UnityEngine.Random.Range(0f,255f)/255f,UnityEngine.Random.Range(0f,255f)/255f,UnityEngine.Random.Range(0f,255f)/255f));
		}

		//shoe int
		if (PlayerPrefs.GetInt("ShoeInt")!=0)
		{
			// NextShoe hides the shown shoe and shows the next, so stepping from child 0, which the
			// setup shows, up to the saved index leaves only that shoe shown, and re-saves it. A
			// stored 0 skips this block.
			for(int i = PlayerPrefs.GetInt("ShoeInt"); i > 0; i--)
			{
				NextShoe();
			}
		}
		//sticker int
		if (PlayerPrefs.GetInt("StickerInt")!=0)
		{
			// The saved index is stepped back by one, so NextSticker sets the deck texture and
			// re-saves the index. A stored 0 leaves the material's current texture unchanged.
			StickerInt = PlayerPrefs.GetInt("StickerInt")-1;
			NextSticker();
		}

		playCamera.SetActive(false);
		customCamera.SetActive(false);
		// The menu is shown through the demo camera, which follows the map's demo path.
		demoCamera.SetActive(true);
		// Cached once; Update rewrites this text every frame, so GameGUI needs a child named
		// "LineText".
		lineText = GameGUI.transform.FindChild("LineText").GetComponent<Text>();
	}

	/// <summary>
	/// Activates only the map at currentMapInt, copies its StartingPos pose onto the player, hands
	/// its DemoPath to the demo camera, hides its Line renderer and shows a one-based label, e.g.
	/// index 1 gives "Area 2".
	/// </summary>
	private void SetupCurrentMap()
	{
		//activate current
		for(int i = 0; i < maps.Length; i++)
		{
			maps[i].SetActive(i == currentMapInt);
			if (i == currentMapInt) //set start pos
			{
				pc.originalPos = maps[i].transform.FindChild("StartingPos").position;
				pc.originalRot = maps[i].transform.FindChild("StartingPos").rotation;
			}
		}
		//new demo spline
		FindObjectOfType<DemoCam>().NewSpline(maps[currentMapInt].transform.FindChild("DemoPath").GetComponent<LeanTweenPath>());
		maps[currentMapInt].transform.FindChild("Line").gameObject.SetActive(false);
		//setup mode area stuff
		ModeGUI.transform.FindChild("MapText").GetComponent<Text>().text = "Area "+(currentMapInt+1);
	}
	//tricks
	public void ShowTrickGUI()
	{
		HideTopLeftGUI();
		TrickGUI.SetActive(true);
		string textToShow = string.Empty;
		// Builds one line per OldTrick value; e.g. a trick worth 10 points, done 3 times, with a
		// best time of 2.46 gives "10 pts  -  <Name>s: 3 - 2.5s".
		foreach(OldTrick trick in Enum.GetValues(typeof(OldTrick)))
		{
			//add point values
			textToShow += cc.PointsPerTrick(trick) + " pts  -  ";
			textToShow += trick.ToString()+"s: "+PlayerPrefs.GetInt(trick.ToString());

			//aggregate the time based tricks
			if (PlayerPrefs.GetFloat(trick.ToString()+"Time")>0)
				textToShow += " - "+PlayerPrefs.GetFloat(trick.ToString()+"Time").ToString("F1")+"s";
			textToShow+="\n";
		}
		TrickGUI.transform.FindChild("TrickText").GetComponent<Text>().text = textToShow;
	}
	public void HideTrickGUI()
	{
		TrickGUI.SetActive(false);
	}
	//exit
	public void ExitGame() //called from pc
	{
		// Every panel is hidden, MenuGUI included, so a caller that wants a visible menu has to
		// reactivate it, as ShowMenu does.
		MenuGUI.SetActive(false);
		GameGUI.SetActive(false);
		CustomRideGUI.SetActive(false);
		TutorialGUI.SetActive(false);
		TrickGUI.SetActive(false);
		GameTopLeftGUI.SetActive(false);
		ChallengeGUI.SetActive(false);
		ModeGUI.SetActive(false);
		LineGUI.SetActive(false);
		gameState = OldGameState.Menu;
		//hide virtual touch indicators
		pc.touch1Indicator.transform.position = Vector3.up*-1000f;
		pc.touch2Indicator.transform.position = Vector3.up*-1000f;
		//play music
		if (!this.GetComponent<AudioSource>().isPlaying)
			this.GetComponent<AudioSource>().Play();
		playCamera.SetActive(false);
		customCamera.SetActive(false);
		demoCamera.SetActive(true);
		//ADS
		if (FindObjectOfType<OldMenuControl>().playTimeToAd > 360)
		{
			FindObjectOfType<OldMenuControl>().playTimeToAd = 0;
			AdsControl.Instance.showAds();
		}
		maps[currentMapInt].transform.FindChild("Line").gameObject.SetActive(false);
		//remove all coins
		foreach(CoinControl coin in FindObjectsOfType<CoinControl>())
		{
			Destroy(coin.gameObject);
		}
	}
	//show main menu
	public void ShowMenu()
	{
		// Reuses ExitGame's cleanup of cameras, audio and coins, then turns the menu panel back
		// on.
		ExitGame();
		MenuGUI.SetActive(true);
		GameGUI.SetActive(false);
		CustomRideGUI.SetActive(false);
		TutorialGUI.SetActive(false);
		TrickGUI.SetActive(false);
		GameTopLeftGUI.SetActive(false);
		ChallengeGUI.SetActive(false);
		ModeGUI.SetActive(false);
		LineGUI.SetActive(false);
		gameState = OldGameState.Menu;
	}
	public void ShowModeGUI()
	{
		//first run
		if (PlayerPrefs.GetInt("FirstPlay")==0)
		{
			StartTutorial();
			PlayerPrefs.SetInt("FirstPlay",1);
			return;
		}
		MenuGUI.SetActive(false);
		ModeGUI.SetActive(true);
		LineGUI.SetActive(false);

		//freestyle stuff
		int fsScore = PlayerPrefs.GetInt("Map"+currentMapInt+"FreestyleScore");
		ModeGUI.transform.FindChild("FreestylePlayButton/FreestyleScoreText").GetComponent<Text>().text = "Best: "+fsScore+" pts";
		if (fsScore == 0)
			ModeGUI.transform.FindChild("FreestylePlayButton/FreestyleScoreText").GetComponent<Text>().text = "Best: N/A";

		//line stuff
		int lineCount = maps[currentMapInt].transform.FindChild("Lines").childCount;
		int completeCount = 0;
		for(int i = 0; i < lineCount; i++)
		{
			if (PlayerPrefs.GetFloat("Map"+currentMapInt+"Line"+i) > 0)
				completeCount+=1;

		}
		ModeGUI.transform.FindChild("LineMode/LineText").GetComponent<Text>().text = completeCount+" / "+lineCount+" completed";
	}
	public void ShowLineGUI()
	{
		LineGUI.SetActive(true);
		ModeGUI.SetActive(false);
		//remove old ones
		foreach (Transform item in LineGUI.transform.FindChild("ButtonPanel"))
		{
			Destroy(item.gameObject);
		}
		//add buttons
		int lineCount = maps[currentMapInt].transform.FindChild("Lines").childCount;
		for(int i = 0; i < lineCount; i++)
		{
			GameObject obj = Instantiate(lineBarPrefab,LineGUI.transform.FindChild("ButtonPanel")) as GameObject;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			//status
			obj.transform.FindChild("Status").GetComponent<Text>().text = PlayerPrefs.GetFloat("Map"+currentMapInt+"Line"+i) == 0 ? "Incomplete" : PlayerPrefs.GetFloat("Map"+currentMapInt+"Line"+i).ToString("F1")+"s";
			obj.transform.FindChild("LineNumber").GetComponent<Text>().text  = "Line "+(i+1);
			//map play button
			int lineInt = i;
			obj.transform.FindChild("LinePlayButton").GetComponent<Button>().onClick.AddListener(()=> {StartNewGameLine(lineInt);});

		}
	}
	//customs
	public void ShowColorMenu()
	{
		MenuGUI.SetActive(false);
		GameGUI.SetActive(false);
		CustomRideGUI.SetActive(true);
		TutorialGUI.SetActive(false);
		//call ResetScooter to set it in place
		pc.ResetScooter();
		playCamera.SetActive(false);
		customCamera.SetActive(true);
		demoCamera.SetActive(false);
	}
	public void StartNewGameLine(int lineInt)
	{
		// Mode and line index are set first; StartNewGame then calls SetupCurrentMap, which hides
		// the Line renderer, so the path is enabled afterwards.
		gameMode = OldGameMode.Line;
		currentLineInt = lineInt;
		StartNewGame();
		//show path
		LineRenderer lr = maps[currentMapInt].transform.FindChild("Line").GetComponent<LineRenderer>();
		// The path is found by the line index as a child name, e.g. "Lines/0".
		LTSpline path = new LTSpline(maps[currentMapInt].transform.FindChild("Lines/"+currentLineInt).GetComponent<LeanTweenPath>().vec3);
		lr.gameObject.SetActive(true);
		// Allows 30 coins per 200 units of path length, e.g. 400 units gives 60; a path shorter
		// than about 3.4 units gives 0 coins and no coin readout.
		int coinCount = Mathf.RoundToInt(path.distance/200f*30);
		// Samples the spline at t = i/1000 for 1000 renderer positions, so the last sample is at t
		// = 0.999.
		for(int i = 0; i < 1000;i++) //Draw Path
		{		
			lr.SetPosition(i,path.point(i/1000f));
		}
		//spawn coins
		for(int i = 0; i < coinCount; i++)
		{
			// Coins sit at evenly spaced t values starting at 0 and are lifted 0.5 units; the last
			// one is at (n-1)/n, so none is placed at the path's end.
			Instantiate(coinPrefab,path.point((float)i/coinCount)+Vector3.up*0.5f,Quaternion.identity);
		}
		//combo text
		ComboText("Follow the line!");
		ComboText("Collect all coins!");
		//reset counters
		cc.lineTime = 0;
		cc.coinCount = 0;
		cc.coinTotal = coinCount;
	}
	public void StartNewGameFreeStyle()
	{
		gameMode = OldGameMode.Freestyle;		
		StartNewGame();
		ComboText("Freestyle mode\nScore big on tricks!");
		//reset counters
		cc.lineTime = 0;
		cc.coinCount = 0;
		// A coinTotal of 0 keeps the line readout off during freestyle.
		cc.coinTotal = 0;
		cc.freestyleScore = 0;
		// While this stays above 0, Update shows the freestyle score and the remaining time.
		cc.freestyleTime = 90f; //90s
		cc.freestyleStuntCount = 0;
	}
	/// <summary>
	/// Shared setup for line and freestyle runs; it does not set gameMode, so callers set it before
	/// calling.
	/// </summary>
	public void StartNewGame() 
	{
		//setup new map
		SetupCurrentMap();
		MenuGUI.SetActive(false);
		GameGUI.SetActive(true);
		CustomRideGUI.SetActive(false);
		TutorialGUI.SetActive(false);
		ModeGUI.SetActive(false);
		LineGUI.SetActive(false);
		playCamera.SetActive(true);
		demoCamera.SetActive(false);
		gameState = OldGameState.Play;
		//call ResetScooter to set it in place
		pc.ResetScooter();
		ClearComboText();
		//stop music
		this.GetComponent<AudioSource>().Stop();
	}
	//tutorial
	public void StartTutorial()
	{
		// Always runs on map 0 and starts at step 0; step 11 later restores map 1.
		gameMode = OldGameMode.Tutorial;
		//set map
		currentMapInt=0;
		SetupCurrentMap();
		MenuGUI.SetActive(false);
		GameGUI.SetActive(true);
		CustomRideGUI.SetActive(false);
		TutorialGUI.SetActive(true);
		playCamera.SetActive(true);
		demoCamera.SetActive(false);
		gameState = OldGameState.Play;
		//call ResetScooter to set it in place
		pc.ResetScooter();
		ClearComboText();
		TutorialStep = 0;
		ShowTutorialStep();
		//stop music
		this.GetComponent<AudioSource>().Stop();
	}
	//color stuff
	public void NextColor()
	{
		// Wraps past the end to index 0; e.g. with 34 colors, index 33 goes to 0.
		colorInt++;
		if (colorInt == colors.Count)
		{
			colorInt = 0;
		}
		scooterMat.color = colors[colorInt];
		// Saved in Color.ToString format so that Start can parse it back into components.
		PlayerPrefs.SetString("FrameColor",colors[colorInt].ToString());
	}
	public void PrevColor()
	{
		colorInt--;
		if (colorInt == -1)
		{
			colorInt = colors.Count-1;
		}
		scooterMat.color = colors[colorInt];
		PlayerPrefs.SetString("FrameColor",colors[colorInt].ToString());	
	}
	//sticker stuff
	public void NextSticker()
	{
		// Wraps to 0 at deckTextures.Length; Start relies on this increment by storing the saved
		// index minus one before calling here.
		StickerInt++;
		if (StickerInt == deckTextures.Length)
		{
			StickerInt = 0;
		}
		deckMat.mainTexture = deckTextures[StickerInt];
		PlayerPrefs.SetInt("StickerInt",StickerInt);
		//push the shoes
		pc.LeftShoePush();
		pc.RightShoePush();
	}
	public void PrevSticker()
	{
		StickerInt--;
		if (StickerInt == -1)
		{
			StickerInt = deckTextures.Length-1;
		}
		deckMat.mainTexture = deckTextures[StickerInt];
		PlayerPrefs.SetInt("StickerInt",StickerInt);	
		//push the shoes
		pc.LeftShoePush();
		pc.RightShoePush();
	}

	//tutorial steps
	public void NextTutorialStep()
	{
		// No upper bound is checked here; reaching step 11 in ShowTutorialStep returns to the
		// menu.
		TutorialStep++;
		ShowTutorialStep();
	}
	public void PreviousTutorialStep()
	{
		// Step 0 is the floor, and the Previous button is hidden there anyway.
		if (TutorialStep>0)
			TutorialStep--;
		ShowTutorialStep();
	}
	private void ShowTutorialStep()
	{
		// Each step cancels the finger's tweens, places the finger and starts its own animation,
		// so no tween from an earlier step carries over.
		GameObject finger = TutorialGUI.transform.FindChild("Finger").gameObject;
		TutorialGUI.transform.FindChild("Next").gameObject.SetActive(true);
		TutorialGUI.transform.FindChild("Previous").gameObject.SetActive(true);
		if (TutorialStep == 0)
		{
			TutorialText("Welcome, let's learn to ride!\nTap next to continue.");
			TutorialGUI.transform.FindChild("Previous").gameObject.SetActive(false);
			//setup image
			LeanTween.cancel(finger);
			finger.transform.localPosition = new Vector2(160,120);
			finger.GetComponent<Image>().color = Color.white;
			// Ping-pong fades out and back in endlessly, while the setLoopCount(-1) steps below
			// restart from their start values on each cycle.
			LeanTween.alpha(finger.GetComponent<RectTransform>(),0,0.7f).setLoopPingPong(-1);
		}
		if (TutorialStep == 1)
		{
			TutorialText("To push forward swipe down\non either side of the screen.\nTry it out now!");
			//setup image
			LeanTween.cancel(finger);
			finger.transform.localPosition = new Vector2(160,0);
			finger.GetComponent<Image>().color = Color.white;
			LeanTween.alpha(finger.GetComponent<RectTransform>(),0,0.7f).setLoopCount(-1);
			LeanTween.moveLocalY(finger,-200,0.7f).setLoopCount(-1);

		}
		if (TutorialStep == 2)
		{
			// The finger stays still here, showing a hold instead of a swipe.
			TutorialText("To slow down hold\non the ground on either\nside of the screen.");
			//setup image
			LeanTween.cancel(finger);
			finger.transform.localPosition = new Vector2(160,-200);
			finger.GetComponent<Image>().color = Color.white;


		}
		if (TutorialStep == 3)
		{
			TutorialText("Back up by swiping up\non either side of the screen.\nTry it out now!");
			//setup image
			LeanTween.cancel(finger);
			finger.transform.localPosition = new Vector2(160,-200);
			finger.GetComponent<Image>().color = Color.white;
			LeanTween.alpha(finger.GetComponent<RectTransform>(),0,0.7f).setLoopCount(-1);
			LeanTween.moveLocalY(finger,0,0.7f).setLoopCount(-1);

		}
		if (TutorialStep == 4)
		{
			TutorialText("To steer, drag on\nthe deck or bars.");
			//setup image
			LeanTween.cancel(finger);
			finger.transform.localPosition = new Vector2(0,0);
			finger.GetComponent<Image>().color = Color.white;
			LeanTween.alpha(finger.GetComponent<RectTransform>(),0,0.7f).setLoopCount(-1);
			LeanTween.moveLocalX(finger,160,0.7f).setLoopCount(-1);

		}
		if (TutorialStep == 5)
		{
			TutorialText("To hop, tap on\nthe back of the deck quickly.");
			//setup image
			LeanTween.cancel(finger);
			finger.transform.localPosition = new Vector2(0,-300);
			finger.GetComponent<Image>().color = Color.white;
			LeanTween.alpha(finger.GetComponent<RectTransform>(),0,0.7f).setLoopPingPong(-1);

		}
		if (TutorialStep == 6)
		{
			TutorialText("To jump, swipe up on\nthe deck. Spin by swiping\nleft or right.");
			//setup image
			LeanTween.cancel(finger);
			finger.transform.localPosition = new Vector2(0,-300);
			finger.GetComponent<Image>().color = Color.white;
			LeanTween.alpha(finger.GetComponent<RectTransform>(),0,0.7f).setLoopCount(-1);
			LeanTween.moveLocalY(finger,0,0.7f).setLoopCount(-1);

		}
		if (TutorialStep == 7)
		{
			TutorialText("To flip, swipe up or\ndown on the bars.\nYou may need to jump first\nto avoid crashing.");
			//setup image
			LeanTween.cancel(finger);
			finger.transform.localPosition = new Vector2(0,100);
			finger.GetComponent<Image>().color = Color.white;
			LeanTween.alpha(finger.GetComponent<RectTransform>(),0,0.7f).setLoopCount(-1);
			LeanTween.moveLocalY(finger,300,0.7f).setLoopCount(-1);

		}
		if (TutorialStep == 8)
		{
			TutorialText("In mid air stabilize by\ntapping the deck.\nJump first and try it!");
			//setup image
			LeanTween.cancel(finger);
			finger.transform.localPosition = new Vector2(0,-200);
			finger.GetComponent<Image>().color = Color.white;
		}
		if (TutorialStep == 9)
		{
			TutorialText("Grind a rail by\nholding on the deck.\nHop up first and try it!");
			//setup image
			LeanTween.cancel(finger);
			finger.transform.localPosition = new Vector2(0,-200);
			finger.GetComponent<Image>().color = Color.white;
		}
		if (TutorialStep == 10)
		{
			TutorialText("Try other swipes and\ncombinations to produce\nnew tricks. Have fun!");
			//setup image
			LeanTween.cancel(finger);
			// Moves the finger off screen, since this step has no gesture to show.
			finger.transform.localPosition = new Vector2(10000,10000);
		}
		if (TutorialStep == 11)
		{
			// Leaves the tutorial: ShowMenu restores menu panels, cameras and music, then the
			// default menu map 1 is loaded again.
			ShowMenu();
			currentMapInt = 1;
			SetupCurrentMap();
		}
	}
	//dim the game a bit
	public void DimGameForSeconds(float seconds)
	{
		// Fades the overlay to 0.7 alpha over 0.7 s, then back to 0 starting after the given
		// seconds; e.g. 2 starts the fade-out 2 s after the call.
		LeanTween.cancel(GameGUI.transform.FindChild("DimEffect").gameObject);
		LeanTween.alpha(GameGUI.transform.FindChild("DimEffect").GetComponent<RectTransform>(),0.7f,0.7f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(GameGUI.transform.FindChild("DimEffect").GetComponent<RectTransform>(),0,0.7f).setEase(LeanTweenType.easeOutSine).setDelay(seconds);
	}
	//dim the game a bit
	public void DimGame()
	{
		// Cancelling first stops a pending delayed fade-out from DimGameForSeconds from undoing
		// this dim.
		LeanTween.cancel(GameGUI.transform.FindChild("DimEffect").gameObject);
		LeanTween.alpha(GameGUI.transform.FindChild("DimEffect").GetComponent<RectTransform>(),0.7f,0.7f).setEase(LeanTweenType.easeOutSine);
	}
	//undim the game a bit
	public void NoDimGame()
	{
		LeanTween.cancel(GameGUI.transform.FindChild("DimEffect").gameObject);
		LeanTween.alpha(GameGUI.transform.FindChild("DimEffect").GetComponent<RectTransform>(),0,0.7f).setEase(LeanTweenType.easeOutSine);
	}
	//called from player control OR OTHER to record a trick
	public void RegisterTrick(OldTrick trick,float timer = 0,string comboText = "")
	{
		//add to the aggregate
		PlayerPrefs.SetInt(trick.ToString(),PlayerPrefs.GetInt(trick.ToString())+1);
		//send combo text
		string textToShow = comboText;
		// An explicit comboText replaces the default text of the trick name plus its timer.
		if (textToShow == string.Empty)
		{
			textToShow = trick.ToString();
			if (timer>0)
				textToShow += " "+timer.ToString("F1")+"s";
		}
		//check for new record
		if (timer>0)
		{
			// Keeps only the longest duration per trick, which ShowTrickGUI shows.
			if (timer > PlayerPrefs.GetFloat(trick.ToString()+"Time"))
			{
				PlayerPrefs.SetFloat(trick.ToString()+"Time",timer);
			}
		}

		int points =cc.PointsPerTrick(trick);
		// Timed tricks scale their base points by the duration, e.g. 10 points held for 2.46 s
		// gives RoundToInt(24.6) = 25.
		if (timer>0)
			points = Mathf.RoundToInt(points*timer);
		textToShow += " - "+points+" pts";
		// Points are added to the freestyle score in every mode, not only in freestyle.
		cc.freestyleScore += points;
		ComboText(textToShow);
		//register trick with challenge control
		pc.GetComponent<ChallengeControl>().TrickPerformed(trick,timer);

	}

	public void ComboText(string textToShow)
	{
		// Each call cancels earlier fades, so the text is cleared only 2.2 s after the latest
		// call; that is how the two calls in StartNewGameLine appear together.
		LeanTween.cancel(GameGUI.transform.FindChild("ComboText").gameObject);
		// The combined offset places the text at x = 400, y = 323, from where it slides left to x
		// = 0.
		GameGUI.transform.FindChild("ComboText").localPosition = Vector3.up*323f+Vector3.left*-400f;
		LeanTween.moveLocalX(GameGUI.transform.FindChild("ComboText").gameObject,0,0.7f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alphaText(GameGUI.transform.FindChild("ComboText").GetComponent<RectTransform>(),1,0.7f).setEase(LeanTweenType.easeOutSine);
		//fade out kinda
		LeanTween.alphaText(GameGUI.transform.FindChild("ComboText").GetComponent<RectTransform>(),0,0.7f).setEase(LeanTweenType.easeOutSine).setDelay(1.5f).setOnComplete((object success)=>{GameGUI.transform.FindChild("ComboText").GetComponent<Text>().text = string.Empty;});
		// Text is appended, so several tricks in quick succession stack as separate lines.
		GameGUI.transform.FindChild("ComboText").GetComponent<Text>().text += textToShow+"\n";
	}
	//end text
	public void EndText(string textToShow)
	{
		// Same entrance as ComboText but with no fade-out, so the text stays until ClearComboText
		// or a later ComboText fade clears it.
		LeanTween.cancel(GameGUI.transform.FindChild("ComboText").gameObject);
		GameGUI.transform.FindChild("ComboText").localPosition = Vector3.up*323f+Vector3.left*-400f;
		LeanTween.moveLocalX(GameGUI.transform.FindChild("ComboText").gameObject,0,0.7f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alphaText(GameGUI.transform.FindChild("ComboText").GetComponent<RectTransform>(),1,0.7f).setEase(LeanTweenType.easeOutSine);
		//keep it in right panel
		GameGUI.transform.FindChild("ComboText").GetComponent<Text>().text += textToShow+"\n";
	}
	public void ClearComboText()
	{
		// Cancelling also drops any pending fade-out callback that would clear the text later.
		LeanTween.cancel(GameGUI.transform.FindChild("ComboText").gameObject);
		GameGUI.transform.FindChild("ComboText").GetComponent<Text>().text = string.Empty;
	}
	//tutorial text
	public void TutorialText(string textToShow)
	{
		LeanTween.cancel(TutorialGUI.transform.FindChild("TutorialText").gameObject);
		// The shift is added to the current position, so a slide interrupted here resumes from
		// wherever it stopped plus 400.
		TutorialGUI.transform.FindChild("TutorialText").localPosition += Vector3.left*-400f;
		LeanTween.moveLocalX(TutorialGUI.transform.FindChild("TutorialText").gameObject,0,0.7f).setEase(LeanTweenType.easeOutSine);
		TutorialGUI.transform.FindChild("TutorialText").GetComponent<Text>().text = textToShow;
	}
	//next shoes
	public void NextShoe()
	{
		//disable current
		pc.leftShoe.transform.GetChild(ShoeInt).gameObject.SetActive(false);
		// The left and right shoes share one index, and wrapping uses the left shoe's child count,
		// so both shoe parents need the same number of children.
		pc.rightShoe.transform.GetChild(ShoeInt).gameObject.SetActive(false);
		ShoeInt++;
		if (ShoeInt == pc.leftShoe.transform.childCount)
		{
			ShoeInt = 0;
		}
		pc.leftShoe.transform.GetChild(ShoeInt).gameObject.SetActive(true);
		pc.rightShoe.transform.GetChild(ShoeInt).gameObject.SetActive(true);
		// Saving here is what lets Start replay the saved shoe index.
		PlayerPrefs.SetInt("ShoeInt",ShoeInt);
	}
	public void PrevShoe()
	{
		//disable current
		pc.leftShoe.transform.GetChild(ShoeInt).gameObject.SetActive(false);
		pc.rightShoe.transform.GetChild(ShoeInt).gameObject.SetActive(false);
		ShoeInt--;
		if (ShoeInt == -1)
		{
			ShoeInt = pc.leftShoe.transform.childCount-1;
		}
		pc.leftShoe.transform.GetChild(ShoeInt).gameObject.SetActive(true);
		pc.rightShoe.transform.GetChild(ShoeInt).gameObject.SetActive(true);
		PlayerPrefs.SetInt("ShoeInt",ShoeInt);
	}
	//next map
	public void NextMap()
	{
		// Wraps forward to map 0; PrevMap wraps back to the last map, and both reload the map
		// through SetupCurrentMap.
		currentMapInt++;
		if (currentMapInt == maps.Length)
			currentMapInt = 0;
		SetupCurrentMap();
	}
	public void PrevMap()
	{
		currentMapInt--;
		if (currentMapInt == -1)
			currentMapInt = maps.Length-1;
		SetupCurrentMap();
	}
	void Update()
	{
		playTimeToAd+=Time.deltaTime;
		//this is the line time thingy oftop right UI
		lineText.text = string.Empty;
		if (cc.coinTotal>0 && gameMode == OldGameMode.Line)
			lineText.text = "Coins: "+cc.coinCount+"/"+cc.coinTotal+"  Time: "+cc.lineTime.ToString("F1")+"s";
		if (gameMode == OldGameMode.Freestyle && cc.freestyleTime > 0f)
			lineText.text = "Score: "+cc.freestyleScore+"  Time: "+cc.freestyleTime.ToString("F1")+"s";

	}
	//top left menu
	public void ShowTopLeftGUI()
	{
		// Acts as a toggle; each opening also schedules a hide after 5 seconds.
		if (GameTopLeftGUI.activeInHierarchy)
		{
			HideTopLeftGUI();
			return;
		}
		GameTopLeftGUI.SetActive(true);
		LeanTween.delayedCall(5,(success)=>{HideTopLeftGUI();});
	}
	public void HideTopLeftGUI()
	{
		GameTopLeftGUI.SetActive(false);
	}
	//show challenge text
	public void ShowChallengeGUI()
	{
		HideTopLeftGUI();
		ChallengeGUI.SetActive(true);
		// The challenge text comes from the ChallengeControl on the player object for the current
		// map.
		ChallengeGUI.transform.FindChild("ChallengeText").GetComponent<Text>().text = pc.GetComponent<ChallengeControl>().FormatChallengeText(currentMapInt);
	}
	public void HideChallengeGUI()
	{
		ChallengeGUI.SetActive(false);
	}
}
