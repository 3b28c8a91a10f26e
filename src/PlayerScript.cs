using UnityEngine;
using UnityEngine.Advertisements;

public class PlayerScript : MonoBehaviour {

	public float transX,transZ;
	public float transY = .05f;
	public float moveSpeed = .2f;
	float screenCenterX;
	Vector3 mousePosition;
	Vector2 bottomCorner;
	Vector2 topCorner;
	public GameManager gm;

	//when the game ends, we stop the player, so "stopped" is holding that info
	bool stopped;
	public GameObject GameOverPanel;
	// Use this for initialization
	void Start () {
	
		//videoAds init here
		if (Advertisement.isSupported) {
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
		}

		GameManager.gameOver = false;
		screenCenterX = Screen.width * 0.5f;
		// Z of 15 is the depth used to turn the viewport corners into world-space horizontal
		// limits.
		bottomCorner = Camera.main.ViewportToWorldPoint(new Vector3(0,0,15));
		topCorner = Camera.main.ViewportToWorldPoint(new Vector3(1,1,15));
		// Reset here because the serialized values may differ.
		moveSpeed = 0.2f;
		transY = .05f;
	}

	// Update is called once per frame
	void Update () {

		//if the game is still on
		if(!stopped)
		{
			
			//these two are linked to game's difficulty level
			moveSpeed = (gm.level + 2f) / 5f;
			transY = moveSpeed /8;


			//if the player is touching the screen, we move the character accordingly
			if(Input.GetMouseButton(0))
			{
				mousePosition = Input.mousePosition;
				mousePosition = Camera.main.ScreenToWorldPoint(mousePosition); 
				// Keeps the current height so touch steers only along x.
				mousePosition.y = this.transform.position.y;
				
				//if the player is between the camera limits, we make the movement in x axis as the mouse is
				if(mousePosition.x>bottomCorner.x &&
				   mousePosition.x<topCorner.x)
				{
					// moveSpeed is the Lerp fraction per frame. At 1.0 the player snaps straight
					// to the touch point.
					transform.position = Vector2.Lerp(transform.position,mousePosition,moveSpeed);
				}
			}
			//we always move the player forward, according to level
			transform.Translate(transX,transY,transZ);
		}
	}

	//where we check collision
	void OnCollisionEnter2D()
	{
		//inter ad
		AdmobAd.Instance().LoadInterstitialAd(true);
		AdmobAd.Instance().ShowInterstitialAd();

		GameOverPanel.gameObject.SetActive(true);

		GameManager.gameOver = true;
		//stop the background music
		gm.StopMusic();
		//play game over sfx
		gm.PlayClip(3);

		//kill the player
		moveSpeed = 0;
		stopped = true;

		//google analystics
		if (GoogleAnalytics.instance) {
			GoogleAnalytics.instance.LogScreen ("Playing ");
		}
	}
		
	//when the player collides with a color character
	//we check if it is the color changer or one of the collectible objects
	//and then we run the gamemanagers necessary methods
	void OnTriggerEnter2D(Collider2D other)
	{

		if(other.gameObject.tag == "ColorChanger")
		{
			gm.ChangeColor(other.gameObject.GetComponent<ObstacleScript>().obsColorID);
		}
		else
		{
			gm.ScorePlus();
			// The collider is disabled so the same item cannot score twice.
			other.gameObject.GetComponent<Collider2D>().enabled = false;
			other.gameObject.GetComponent<Animation>().enabled = true;
			other.gameObject.GetComponent<Animation>().Play();
			other.gameObject.transform.GetChild(0).gameObject.SetActive(true);	
		}
		//we play the sfx
		gm.PlayClip(0);
	}

	public static bool restarting = false;
}
