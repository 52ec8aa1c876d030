/*
 * Runs the timed challenges for two game modes. Line mode counts time up while coins are
 * collected, and freestyle mode counts time down while tricks are counted. Either finish shows end
 * text and plays a cheer, and it keeps a per-map best in PlayerPrefs when the new result beats it.
 * Three seconds later it exits play and shows a menu. Start must find the menu and player controls
 * before Update runs, because every frame reads the menu state.
 */
using UnityEngine;

public enum OldTrick { None, Hang5, Manual, HalfCabFlair, HalfCab, NoFooter, BarSpin, Spin180, Spin360, Spin540, Spin720, Spin900, Spin1080, Flip360, Flip540, Flip720, Flip900, Flip1080, Air, FeebleGrind, SmithGrind, BoardSlide, BriFlip, FlipFakie, BunnyHop, Fakie }

public class ChallengeControl : MonoBehaviour {

	private OldPlayerControl pc;
    private OldMenuControl mc;

	public float lineTime;
	/// <summary>
	/// Counts down only while positive, so it must be set above zero before freestyle play for that
	/// clock to run.
	/// </summary>
	public float freestyleTime;
	
	public int coinCount;
	public int coinTotal;
	
	public int freestyleScore;
	public int freestyleStuntCount;
	
	// Use this for initialization
	void Start () {
        mc = FindObjectOfType<OldMenuControl>();
        pc = FindObjectOfType<OldPlayerControl>();

	}
	
	// Update is called once per frame
	void Update () {
		// Nothing is timed or counted unless the menu state is Play, so pauses and menus freeze
		// both clocks.
		if(mc.gameState != OldGameState.Play) {
			return;
		}
		
		if(mc.gameMode == OldGameMode.Line) {
			lineTime += Time.deltaTime;
		}
		
		// The positive-time guard makes the finish run exactly once: 0.01s left with a 0.02s frame
		// gives -0.01 and triggers it, and later frames skip it.
		if(mc.gameMode == OldGameMode.Freestyle && freestyleTime > 0) {
			freestyleTime -= Time.deltaTime;
			
			if(freestyleTime <= 0) {
				mc.ClearComboText();
				mc.EndText("Time is up!\n" + freestyleStuntCount + " tricks performed\n" + freestyleScore + " pts scored");
				pc.PlaySound("Cheer", true, 1f, 1f);
				
				// A missing key reads as 0, so the first positive score always becomes the best,
				// stored under keys like "Map2FreestyleScore".
				if(PlayerPrefs.GetInt("Map" + mc.currentMapInt + "FreestyleScore") < freestyleScore) {
					PlayerPrefs.SetInt("Map" + mc.currentMapInt + "FreestyleScore", freestyleScore);
					mc.EndText("New best score! ");
				}

				// The delay leaves the end text on screen for three seconds before leaving play.
				LeanTween.delayedCall(3f, delegate(object success) {
					mc.ExitGame();
					mc.ShowModeGUI();
				});
			}
		}
	}
	
	public string FormatChallengeText(int mapInt) {
		string text = string.Empty;
		
		if(mapInt == 0) {
		}
		
		if(mapInt == 1) {
		}
		
		return text;
	}
	
	public void TrickPerformed(OldTrick trick, float timeAmount) {
		//Called when tricks are performed
		freestyleStuntCount++;
	}
	
	public void CollectCoin() {
		coinCount++;

		int remaining = coinTotal - coinCount;

		// Exact equality: with coinTotal 5, the fifth coin gives 0 remaining.
		if(remaining == 0) {
			mc.ClearComboText();
			mc.EndText("Line completed!");
			pc.PlaySound("Cheer", true, 1f, 1f);

			// With no saved time the default 999999 wins, so a first completion stores its time
			// under a key like "Map1Line3".
			if(PlayerPrefs.GetFloat("Map" + mc.currentMapInt + "Line" + mc.currentLineInt, 999999f) > lineTime) {
				PlayerPrefs.SetFloat("Map" + mc.currentMapInt + "Line" + mc.currentLineInt, lineTime);
				mc.EndText("New best time! " + lineTime.ToString("F1") + "s");
				coinTotal = 0;
			}
			
			LeanTween.delayedCall(3f, delegate(object success) {
				mc.ExitGame();
				mc.ShowLineGUI();
			});
		}else{
			mc.ComboText(remaining.ToString() + " coins to go!");
		}
	}
	
	/// <summary>
	/// Spins and flips from 360 upward add 50 points per half turn, from 100 to 300 at 1080; None,
	/// Air, BunnyHop and any trick not listed, such as Fakie, give 10.
	/// </summary>
	public int PointsPerTrick(OldTrick trick) {
		if (trick == OldTrick.None) {
			return 10;
		}

		if (trick == OldTrick.Hang5) {
			return 20;
		}
		
		if (trick == OldTrick.Manual) {
			return 20;
		}
		
		if (trick == OldTrick.HalfCabFlair) {
			return 175;
		}
		
		if (trick == OldTrick.HalfCab) {
			return 75;
		}
		
		if (trick == OldTrick.NoFooter) {
			return 50;
		}

		if (trick == OldTrick.BarSpin) {
			return 50;
		}
		
		if (trick == OldTrick.Spin180) {
			return 50;
		}
		
		if (trick == OldTrick.Spin360) {
			return 100;
		}
		
		if (trick == OldTrick.Spin540) {
			return 150;
		}
		
		if (trick == OldTrick.Spin720) {
			return 200;
		}
		
		if (trick == OldTrick.Spin900) {
			return 250;
		}
		
		if (trick == OldTrick.Spin1080) {
			return 300;
		}
		
		if (trick == OldTrick.Flip360) {
			return 100;
		}
		
		if (trick == OldTrick.Flip540) {
			return 150;
		}
		
		if (trick == OldTrick.Flip720) {
			return 200;
		}
		
		if (trick == OldTrick.Flip900) {
			return 250;
		}
		
		if (trick == OldTrick.Flip1080) {
			return 300;
		}
		
		if (trick == OldTrick.Air) {
			return 10;
		}
		
		//GRINDS
		if (trick == OldTrick.FeebleGrind) {
			return 75;
		}
		
		//GRINDS
		if (trick == OldTrick.SmithGrind) {
			return 75;
		}
		
		//BOARDSLIDE
		if (trick == OldTrick.BoardSlide) {
			return 70;
		}
		
		if (trick == OldTrick.BriFlip) {
			return 50;
		}
		
		if (trick == OldTrick.FlipFakie) {
			return 125;
		}
		
		if (trick == OldTrick.BunnyHop) {
			return 10;
		}
		
		return 10;
	}
}
