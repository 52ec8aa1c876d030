using UnityEngine;

/// <summary>
/// Holds only the mandatory flag set on each box.
/// </summary>
public class JumpBox : MonoBehaviour {

	public bool mandatory;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
