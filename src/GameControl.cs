/*
 * Runs the menus, a freestyle round, scooter customization, map choice, the trick book and
 * on-screen combo text for the scene. Start must run first: it finds the other controllers, sets
 * up map 1, rebuilds the color list and restores the saved frame color, shoe and sticker from
 * PlayerPrefs, then opens the menu. The customization methods write their choice back to the same
 * PlayerPrefs keys that Start reads. currentMapInt is shared by the map stepping, SetupCurrentMap
 * and ShowModeGUI, and gameState is set by ShowMenu, StartNewGame and ExitGame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public enum GameState { Menu, Play }

public enum GameMode { Freestyle }

public class GameControl : MonoBehaviour 
{
	public GameObject GameUI, ControlUI, MenuGUI, ModeGUI, CustomRideGUI, EndGameGUI, TrickGUI;
	PlayerControl pc;
    PlayerAnimation pa;
	public GameState gameState;
	public Material scooterMat, deckMat;
	public Texture[] deckTextures;
	/// <summary>
	/// Frame colors to cycle through: the default at index 0, the saved color at index 1 when one
	/// exists, then 32 random colors that are new each run.
	/// </summary>
	List<Color> colors;
	/// <summary>
	/// Index into colors of the color now on scooterMat.
	/// </summary>
	int colorInt;
	public GameObject[] maps;
	TrickControl tc;
	int TutorialStep;
	int ShoeInt = 0, StickerInt = 0;
	Transform balanceBar;

	/// <summary>
	/// Seconds counted up every frame by Update; ExitGame shows an ad once it passes 240 and then
	/// resets it.
	/// </summary>
	public float playTimeToAd = 0;

	public GameObject playCamera, customCamera, demoCamera; 

	public int currentMapInt, currentLineInt;

	public GameMode gameMode;

	void Start () 
	{
		pc = (PlayerControl)FindObjectOfType(typeof(PlayerControl));
		pa = (PlayerAnimation)FindObjectOfType(typeof(PlayerAnimation));
		balanceBar = GameUI.transform.FindChild("BalanceBar");
		tc = (TrickControl)FindObjectOfType(typeof(TrickControl));

		gameState = GameState.Menu;
		currentMapInt = 1;
		// Needs pc to be found first, because SetupCurrentMap writes the start position into it.
		SetupCurrentMap();

		colors = new List<Color>();
		// The three-argument Color constructor leaves alpha at 1.
		colors.Add(new Color(31f/255, 0, 54f/255));
		if (PlayerPrefs.HasKey("FrameColor"))
		{
			string s = PlayerPrefs.GetString("FrameColor");
			// The saved string comes from Color.ToString, such as "RGBA(0.122, 0.000, 0.212,
			// 1.000)". Stripping the wrapper and splitting on commas gives four parts, and the
			// indexer fills r, g, b and a in order.
			s = s.Replace("RGBA(", string.Empty);
			s = s.Replace(")", string.Empty);
			string[] parts = s.Split(","[0]);
			Color c = Color.black;
			for (int i = 0; i < 4; i++)
			{
				c[i] = float.Parse(parts[i]);
			}
			// The random colors differ each run, so the saved color is added back as its own entry
			// and selected.
			colors.Add(c);
			colorInt = 1;
			scooterMat.color = colors[colorInt];
        }
		else
		{
			colorInt = 0;
			scooterMat.color = colors[colorInt];
		}
		for (int i = 0; i < 32; i++)
		{
			// Each channel is a value from 0 to 255 divided by 255, so it lands between 0 and 1.
			colors.Add(new Color(Random.Range(0f, 255f) / 255f, Random.Range(0f, 255f) / 255f, Random.Range(0f, 255f) / 255f));
		}

		if (PlayerPrefs.GetInt("ShoeInt") != 0)
		{
			// Each NextShoe hides the shown shoe and shows the next, so stepping from the scene's
			// first shoe up to the stored index leaves only that one visible.
			for (int i = PlayerPrefs.GetInt("ShoeInt"); i > 0; i--) NextShoe();
        }
		// The stored sticker is one step ahead of the index NextSticker will produce; the -1 here
		// is undone by its ++. A stored 0 skips restoring and keeps the scene's default.
		if (PlayerPrefs.GetInt("StickerInt") != 0)
		{
			StickerInt = PlayerPrefs.GetInt("StickerInt") - 1;
			NextSticker();
        }    
        
		playCamera.SetActive(false);
		customCamera.SetActive(false);
		demoCamera.SetActive(true);
		ShowMenu();
    }

	public void ShowMenu()
	{
		// ExitGame switches on EndGameGUI, so it is switched off again below.
		ExitGame();
		MenuGUI.SetActive(true);
		GameUI.SetActive(false);
		CustomRideGUI.SetActive(false);
		ModeGUI.SetActive(false);
		EndGameGUI.SetActive(false);
		TrickGUI.SetActive(false);
		gameState = GameState.Menu;
	}

	public void ShowModeGUI()
	{
		MenuGUI.SetActive(false);
		ModeGUI.SetActive(true);
		EndGameGUI.SetActive(false);
		// A missing key reads as 0, which shows as "Best: N/A". For example, map 1 reads
		// "Map1FreestyleScore".
		int bestFreestyleScore = PlayerPrefs.GetInt("Map" + currentMapInt + "FreestyleScore");
		ModeGUI.transform.FindChild("FreestylePlayButton/FreestyleScoreText").GetComponent<Text>().text = "Best: " + bestFreestyleScore + " pts";
		if (bestFreestyleScore == 0) ModeGUI.transform.FindChild("FreestylePlayButton/FreestyleScoreText").GetComponent<Text>().text = "Best: N/A";
        
        int totalLevels = maps[currentMapInt].transform.FindChild("Lines").childCount;
        int completedLevels = 0;
        for (int i = 0; i < totalLevels; i++)
        {
            // A line counts as done only if its saved float is above 0. With 5 children under
            // Lines and two positive keys, the text reads "2 / 5 completed".
            if (PlayerPrefs.GetFloat("Map" + currentMapInt + "Line" + i) > 0) completedLevels++;
        }
        
        ModeGUI.transform.FindChild("LineMode/LineText").GetComponent<Text>().text = completedLevels.ToString() + " / " + totalLevels.ToString() + " completed";
		
	}
	
	public void StartNewGameFreeStyle()
	{
		gameMode = GameMode.Freestyle;
		StartNewGame();
		// This must come after StartNewGame, because ClearComboText there would otherwise wipe
		// this message.
		ComboText("Freestyle mode\nScore big on tricks!");
    }

	public void StartNewGame()
	{
		// Activates the selected map and copies its start pose before ResetScooter runs.
		SetupCurrentMap();

		MenuGUI.SetActive(false);
		GameUI.SetActive(true);
		CustomRideGUI.SetActive(false);
		ModeGUI.SetActive(false);
		EndGameGUI.SetActive(false);
		playCamera.SetActive(true);
		demoCamera.SetActive(false);
		gameState = GameState.Play;
		pc.ResetScooter();
		tc.currentPoints = 0;
		tc.playTime = 0;
		tc.trickCount = 0;
		ClearComboText();
    }

	public void ExitGame()
	{
		MenuGUI.SetActive(false);
		GameUI.SetActive(false);
		CustomRideGUI.SetActive(false);
		TrickGUI.SetActive(false);
		ModeGUI.SetActive(false);
		EndGameGUI.SetActive(true);
		gameState = GameState.Menu;
		playCamera.SetActive(false);
		customCamera.SetActive(false);
		demoCamera.SetActive(true);
		if (FindObjectOfType<GameControl>().playTimeToAd > 240)
        {
			FindObjectOfType<GameControl>().playTimeToAd = 0;
            AdsControl.Instance.showAds();
        }

		// The results come from the counters that StartNewGame set to zero.
		EndGameGUI.transform.FindChild("ResultsText").GetComponent<Text>().text = 
                "Freestyle Time:  " + tc.playTime.ToString("F1") + "s\n" +
                "Tricks Performed:  " + tc.trickCount + "\n" +
                "Points Scored:  " + tc.currentPoints;
    }


	void SetupCurrentMap()
	{
		for (int i = 0; i < maps.Length; i++)
		{
			// Only the selected map stays active.
			maps[i].SetActive(i == currentMapInt);
			if (i == currentMapInt) 
			{
				pc.originalPos = maps[i].transform.FindChild("StartingPos").position;
				pc.originalRot = maps[i].transform.FindChild("StartingPos").rotation;
			}
		}
		DemoCam dc = (DemoCam)FindObjectOfType(typeof(DemoCam));
		dc.NewSpline(maps[currentMapInt].transform.FindChild("DemoPath").GetComponent<LeanTweenPath>());
		maps[currentMapInt].transform.FindChild("Line").gameObject.SetActive(false);
		// currentMapInt counts from zero, so index 1 is shown as "Area 2".
		ModeGUI.transform.FindChild("MapText").GetComponent<Text>().text = "Area " + (currentMapInt+1);
		// FindObjectsOfType returns only active objects, so this runs after the maps are switched.
		// Only renderers on layer 8 cast shadows.
		MeshRenderer[] mrs = (MeshRenderer[])FindObjectsOfType(typeof(MeshRenderer));
		foreach (MeshRenderer mr in mrs)
		{
			if (mr.gameObject.layer == 8) mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
			else mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		}
    }

    /// <summary>
    /// The trick book has four pages, numbered 1 to 4.
    /// </summary>
    private int trickPage = 1;
	public void ShowTrickBook()
	{
		trickPage = 1;
		MenuGUI.SetActive(false);
		TrickGUI.SetActive(true);
		displayTrickPage();
    }

	public void NextTrickPage()
	{
		trickPage++;
		// The pages wrap around: going forward from 4 leads to 1, and going back from 1 leads to
		// 4.
		if (trickPage == 5) trickPage = 1;
		displayTrickPage();
    }

	public void PrevTrickPage()
    {
        trickPage--;
        if (trickPage == 0) trickPage = 4;
        displayTrickPage();
    }
    
    private void displayTrickPage()
    {
        TrickGUI.transform.FindChild("Page1").gameObject.SetActive(trickPage == 1);
        TrickGUI.transform.FindChild("Page2").gameObject.SetActive(trickPage == 2);
        TrickGUI.transform.FindChild("Page3").gameObject.SetActive(trickPage == 3);
        TrickGUI.transform.FindChild("Page4").gameObject.SetActive(trickPage == 4);
		TrickGUI.transform.FindChild("Title").GetComponent<Text>().text = "Trick Book " + trickPage + "/4";
    }

	public void ShowColorMenu()
	{
		MenuGUI.SetActive(false);
		GameUI.SetActive(false);
		CustomRideGUI.SetActive(true);
		pc.ResetScooter();
		playCamera.SetActive(false);
		customCamera.SetActive(true);
		demoCamera.SetActive(false);

	}

	public void NextColor()
	{
		colorInt++;
		if (colorInt == colors.Count) colorInt = 0;
		scooterMat.color = colors[colorInt];
		// Saved with Color.ToString, the same format that Start parses.
		PlayerPrefs.SetString("FrameColor", colors[colorInt].ToString());
	}

	public void PrevColor()
    {
        colorInt--;
        if (colorInt == -1) colorInt = colors.Count -1;
        scooterMat.color = colors[colorInt];
        PlayerPrefs.SetString("FrameColor", colors[colorInt].ToString());
	}

	public void NextSticker()
	{
		StickerInt++;
		// Stepping past the last texture wraps around to texture 0.
		if (StickerInt == deckTextures.Length) StickerInt = 0;
		deckMat.mainTexture = deckTextures[StickerInt];
		PlayerPrefs.SetInt("StickerInt", StickerInt);
		pa.LeftShoePush();
		pa.RightShoePush();
    }

	public void PrevSticker()
    {
        StickerInt--;
        if (StickerInt == -1) StickerInt = deckTextures.Length - 1;
        deckMat.mainTexture = deckTextures[StickerInt];
        PlayerPrefs.SetInt("StickerInt", StickerInt);
		pa.LeftShoePush();
        pa.RightShoePush();
    }

	public void NextShoe()
	{
		// The left and right shoe objects hold matching children at each index. Only the child at
		// ShoeInt is active, and the left shoe's child count sets where the index wraps.
		pa.leftShoe.transform.GetChild(ShoeInt).gameObject.SetActive(false);
		pa.rightShoe.transform.GetChild(ShoeInt).gameObject.SetActive(false);
		ShoeInt++;
		if (ShoeInt == pa.leftShoe.transform.childCount) ShoeInt = 0;
		pa.leftShoe.transform.GetChild(ShoeInt).gameObject.SetActive(true);
		pa.rightShoe.transform.GetChild(ShoeInt).gameObject.SetActive(true);
		PlayerPrefs.SetInt("ShoeInt", ShoeInt);
    }

	public void PrevShoe()
    {
		pa.leftShoe.transform.GetChild(ShoeInt).gameObject.SetActive(false);
        pa.rightShoe.transform.GetChild(ShoeInt).gameObject.SetActive(false);
        ShoeInt--;
		if (ShoeInt == -1) ShoeInt = pa.leftShoe.transform.childCount - 1;
        pa.leftShoe.transform.GetChild(ShoeInt).gameObject.SetActive(true);
        pa.rightShoe.transform.GetChild(ShoeInt).gameObject.SetActive(true);
        PlayerPrefs.SetInt("ShoeInt", ShoeInt);
	}

	public void NextMap()
	{
		currentMapInt++;
		// Both directions wrap around, and SetupCurrentMap applies the new map.
		if (currentMapInt == maps.Length) currentMapInt = 0;
        SetupCurrentMap();
    }

	public void PrevMap()
	{
		currentMapInt--;
		if (currentMapInt == -1) currentMapInt = maps.Length-1;
        SetupCurrentMap();
    }

	#region COMBOTEXT

	public void ComboText(string textToShow)
	{
		// Cancelling removes the pending fade-out and clear from an earlier call. Because the text
		// is appended, messages sent close together stack as separate lines until the last one
		// fades out.
		LeanTween.cancel(GameUI.transform.FindChild("ComboText").gameObject);
		LeanTween.alphaText(GameUI.transform.FindChild("ComboText").GetComponent<RectTransform>(), 1, 0.7f).setEase(LeanTweenType.easeOutCubic);
		// Fades in over 0.7 s, waits 1.5 s, fades out over 0.7 s, then clears the text.
		LeanTween.alphaText(GameUI.transform.FindChild("ComboText").GetComponent<RectTransform>(), 0, 0.7f).setEase(LeanTweenType.easeOutCubic).setDelay(1.5f)
			.setOnComplete((object success) => 
		{
			GameUI.transform.FindChild("ComboText").GetComponent<Text>().text = string.Empty;
		});
		GameUI.transform.FindChild("ComboText").GetComponent<Text>().text += textToShow + "\n";
	}
	public void EndText(string textToShow)
	{
		LeanTween.cancel(GameUI.transform.FindChild("ComboText").gameObject);
		// Vector3.left times -400 points right, so the text starts at local (400, 323) and slides
		// to x 0. Nothing here fades it out, so it stays until ClearComboText or a ComboText fade
		// clears it. The position is not reset afterwards.
		GameUI.transform.FindChild("ComboText").localPosition = Vector3.up * 323 + Vector3.left * -400;
		LeanTween.moveLocalX(GameUI.transform.FindChild("ComboText").gameObject, 0, 0.7f).setEase(LeanTweenType.easeOutCubic);
		LeanTween.alphaText(GameUI.transform.FindChild("ComboText").GetComponent<RectTransform>(), 1, 0.7f).setEase(LeanTweenType.easeOutCubic);
		GameUI.transform.FindChild("ComboText").GetComponent<Text>().text += textToShow + "\n";
    }

	public void ClearComboText()
	{
		LeanTween.cancel(GameUI.transform.FindChild("ComboText").gameObject);
		GameUI.transform.FindChild("ComboText").GetComponent<Text>().text = string.Empty;
	}

	#endregion

    public void ToggleMusic()
    {
        // The music source is looked up by path on every toggle.
        AudioSource music = GameObject.Find("Audio/Music").GetComponent<AudioSource>();
        if (music.isPlaying) {
            music.Pause();
		}
        else {
            music.Play();
		}
	}

	void Update()
	{
		// The timer keeps counting in menus too, because Update runs in every state.
		playTimeToAd += Time.deltaTime;
		if (pc.balancing)
		{
			balanceBar.gameObject.SetActive(true);
			// The indicator's x follows pc.balancingDirection while its y stays the same.
			balanceBar.FindChild("Indicator").localPosition = new Vector3(pc.balancingDirection, balanceBar.FindChild("Indicator").localPosition.y);
        }
		else GameUI.transform.FindChild("BalanceBar").gameObject.SetActive(false);
	}

}
