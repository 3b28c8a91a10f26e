using UnityEngine;

public class ObsLogic : MonoBehaviour {

	//this is the destroy time, it is set as 5 seconds
	//if no destroy time is set on the object the walls would
	//just keep piling up
	public float destroyTime = 5;

	//hold the gameManager and isComplex booleans
	GameManager gm;
	public bool isComplex;
	GameObject[] childObj;//a reference to the child objects



	// Use this for initialization
	void Start () {
		// Needs an active object named "GameManager" in the scene.
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();

		//this is how we check the child objects to deal with the complex objects,
		//ones with more than one child
		childObj = new GameObject[transform.childCount];
		for (int i = 0; i<transform.childCount-1;i++)
		{
			childObj[i] = gameObject.transform.GetChild(i).gameObject;
		}

		//here we make sure that when we have an object that has to be the player's color spawned,
		//we change one of its child objects so that the player has to pass through it, to keep the game
		//endless.
		if(GameObject.FindGameObjectWithTag("HasToBePlayer")!=null)
		{
			GameObject[] childObjToBeThePlayersColor = GameObject.FindGameObjectsWithTag("HasToBePlayer");

			//We select one of the child objects to make it the player's color.
			int randomChildIndex = Random.Range(0,childObjToBeThePlayersColor.Length);
			childObjToBeThePlayersColor[randomChildIndex].GetComponent<SpriteRenderer>().color =
				gm.playerColor;
			childObjToBeThePlayersColor[randomChildIndex].GetComponent<Collider2D>().isTrigger = true;

			for (int i = 0; i < childObjToBeThePlayersColor.Length; i++) {
				childObjToBeThePlayersColor [i].tag = "Untagged";

				//We make all the rest of the child objects to be colors of the child object is not the same with the
				//player's color.
				if (i != randomChildIndex)
					do {
						childObjToBeThePlayersColor [i].GetComponent<SpriteRenderer> ().color = gm.obsColor [Random.Range (0, gm.obsColor.Length)];
					} while(childObjToBeThePlayersColor [i].GetComponent<SpriteRenderer> ().color == gm.playerColor);
			}
		}

		//we give all the objects tagged IsPlayer the player's color and change their tag to Untagged
		if(GameObject.FindGameObjectWithTag("IsPlayer")!=null)
		{
			GameObject[] childObjToBeThePlayersColor = GameObject.FindGameObjectsWithTag("IsPlayer");
			for (int i = 0; i <childObjToBeThePlayersColor.Length; i++) {
				childObjToBeThePlayersColor[i].tag = "Untagged";
				childObjToBeThePlayersColor[i].GetComponent<SpriteRenderer>().color = gm.playerColor;

			}
		}
		//this is how we destroy the fallen objects
		Destroy(gameObject,destroyTime);
		// The first check is delayed one second so that child ObstacleScripts have finished
		// setting their colours in Start.
		Invoke("CheckColor",1f);
	}
	
	//here we check the color of player to make necessary changes to the walls of the obstacles during
	//gameplay.That is, we change the tags of necessary child objects to make the player pass through them.
	//This is how we make the obstacles change their color in the middle of the game when the color of the player
	//changes.
	public void CheckColor ()
	{
		//we check all the child objects of the obstacle to see if they are the same color with the player,
		//if they are, we make them triggers so that the player can pass through them
		for (int i = 0; i < childObj.Length-1; i++)
		{

			if(childObj[i].GetComponent<SpriteRenderer>().color == gm.playerColor && childObj[i].tag !="ColorChanger")
			{
				childObj[i].GetComponent<Collider2D>().isTrigger =true;
			}
			//if that particular child object is in a color different from the player's, we make the player collide with them
			//so that the player hits those objects and the game ends
			else
			{
				childObj[i].GetComponent<Collider2D>().isTrigger =false;
			}
		}
		Invoke("CheckColor",0.1f);
	}

	void DestroyThis ()
	{
	}

}
