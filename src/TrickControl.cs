using UnityEngine;
using UnityEngine.UI;

public enum Trick { Nollie, HeelWhip, TailWhip, FrontFlip, BackFlip, Right360, Left360, BarSpinRight, BarSpinLeft, OneHander, Bri, BunnyHop, NoFooter, TailGrab, BoardSlide, NoseGrind, TailGrind, SmithGrind, FeebleGrind, HandPlant, EggPlant }

public class TrickControl : MonoBehaviour
{

    public int currentPoints;
    public int trickCount;

    public float playTime;
    GameControl gc;

    // Use this for initialization
    void Start()
    {
        gc = FindObjectOfType<GameControl>();
    }

    // Update is called once per frame
    void Update()
    {
        // Only play time counts, so the session ends once and the menus stay usable after it.
        if (gc.gameState != GameState.Play) return;
        playTime += Time.deltaTime;

		// 240 seconds is the four-minute session.
		if (playTime > 240) {
            gc.ExitGame();
        }
    }

    public void RegisterTrick(Trick trick)
    {
        currentPoints += PointsPerTrick(trick);
        trickCount++;

        gc.ComboText(trick.ToString());
    }

    /// <summary>
    /// Every trick is worth 10 points, whatever its kind.
    /// </summary>
    public int PointsPerTrick(Trick trick)
    {
        return 10;
    }
}
