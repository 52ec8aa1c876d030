using UnityEngine;

/// <summary>
/// Holds the path a grind on this box follows.
/// </summary>
public class GrindBox : MonoBehaviour {

	public LeanTweenPath LTPath;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
