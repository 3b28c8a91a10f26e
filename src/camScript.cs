using UnityEngine;

public class camScript : MonoBehaviour {

	public GameObject player;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Follows only the player's height, held 1.15 units above it. x and z stay fixed.
		transform.position = new Vector3(transform.position.x,player.transform.position.y+1.15f,transform.position.z);
	}
}
