using UnityEngine;

public class DemoCam : MonoBehaviour {

	public LeanTweenPath ltp;
	public float travelTime = 60f;

	private float timer;
	LTSpline lts;

	// Use this for initialization
	void Start () {
		
	}
	
	public void NewSpline(LeanTweenPath ltp1) {
		ltp = ltp1;
		lts = new LTSpline(ltp.vec3);
	}

	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;

		// Subtracting rather than zeroing keeps the overshoot, so 60.2s with a 60s loop resumes at
		// 0.2s.
		if(timer >= travelTime) {
			timer -= travelTime;
		}

		// The camera stays put until NewSpline supplies a path.
		if(lts != null) {
			lts.place(transform, timer / travelTime);
		}
	}
}
