using UnityEngine;

public class CoinControl : MonoBehaviour {
    public GameObject pickupEffect;

    private bool dead; //to prevent repeated pickups

	// Use this for initialization
	void Start () {
        dead = false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnTriggerEnter(Collider col) {
        // Stops a second trigger from counting before Destroy takes effect. The pickup effect is
        // removed after 3 seconds.
        if (!dead) {
            dead = true;
            FindObjectOfType<ChallengeControl>().CollectCoin();
            Destroy((Instantiate(pickupEffect, transform.position, Quaternion.identity) as GameObject), 3);
            Destroy(gameObject);
        }
    }
}
