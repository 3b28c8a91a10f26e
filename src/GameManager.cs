using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Statics outlive scene reloads. PlayerScript, UIFuncs and this class each reset gameOver at
	/// start.
	/// </summary>
	public static bool gameOver;
	public static int timesPlayed;
	public static int coinsCollected;
	public static int levelNum = -1;
	public static int timesReplayed;

	public GameObject[] greetings;

	public GameObject[] allPlayers;
	public GameObject[] playersUI;
	public GameObject[] obs;

	public AudioSource sounds;
	public AudioSource music;
	public AudioClip[] soundClips;


	public Color[] obsColor;
	public Color playerColor;
	public int colorID;
	public Text totalCoinsTxt;
	public Text scoreTxt;
	public int totalCoins;
	public int currCoins;
	public int score;


	public GameObject player;
	public Transform spawnPt;

	public int level;
	public float spawnSpeed;




	// Use this for initialization
	void Awake () {
		score = 0;
		ChangeColor();
		currCoins = 0;
	}

	void Start ()
	{
		timesPlayed ++;
		// level/5 is integer division, so levels 0 to 4 give a 2 second spawn gap.
		spawnSpeed =  2-level/5;
		gameOver = false;
		SpawnObs();
	}

	//when the player collects a coins,the coin object calls this method
	public void CoinCollected()
	{
		currCoins ++;
		totalCoins ++;
		totalCoinsTxt.text = string.Empty+totalCoins;
	}

	//the objects are spawned from within this method, randomly
	void SpawnObs ()
	{
		// Spawning continues until gameOver is set, then the Invoke chain stops.
		Instantiate(obs[Random.Range(0,obs.Length)],spawnPt.position,spawnPt.rotation);
		if(!gameOver)
			Invoke("SpawnObs",spawnSpeed);
	}

	//on game start, we change the color of the player
	public void ChangeColor()
	{
		// Random.Range with ints excludes the upper bound, so colorID is always a valid index into
		// obsColor.
		colorID = Random.Range(0,obsColor.Length);
		playerColor = obsColor[colorID];
		//we change the trail renderer's color too, which is the only trail we have
		player.GetComponent<SpriteRenderer>().color = playerColor;
		player.GetComponent<TrailRenderer>().startColor = playerColor;
		// The trail fades from the player colour to transparent.
		player.GetComponent<TrailRenderer>().endColor = Color.clear;
	}

	//if the player passes through a color changer, we change the color to the same color as the color changer
	//colID holds that color

	public void ChangeColor(int colID)
	{
		// colID must be a valid index into obsColor.
		colorID = colID;
		playerColor = obsColor[colorID];
		//we change the trail renderer's color too, which is the only trail we have
		player.GetComponent<SpriteRenderer>().color = playerColor;
		player.GetComponent<TrailRenderer>().startColor = playerColor;
		player.GetComponent<TrailRenderer>().endColor = Color.clear;
	}

	public void ScorePlus ()
	{
		score ++;
		scoreTxt.text = string.Empty+score;
		//we raise the level every 10 points, up to 30 points
		if (score%10 == 0 && score <=30)
		{
			level ++;
			// After the first raise, the spawn gap stays at 1.75 seconds.
			spawnSpeed = 1.75f;
		}
	}

//this is for playing sound fx,according to the clip id
	public void PlayClip(int clipID)
	{
		// clipID must index soundClips. Assigning the clip cuts off any sound effect already
		// playing.
		sounds.clip = soundClips[clipID];
		sounds.Play();
	}

	//stop the background music on game over.
	public void StopMusic()
	{
		music.Stop();
	}
}
