using UnityEngine;

public class ObstacleScript : MonoBehaviour {

	//we hold the game manager and the logic of the parent obstacle
	GameManager gm;
	ObsLogic obsL;
	public int obsColorID;
	bool isColorChanger;

	// Use this for initialization
	void Start () {
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();

		if(gameObject.tag =="ColorChanger")
		{
			isColorChanger = true;
			//we make sure that the color of the color changer is different from the current color of the character
			while(obsColorID == gm.colorID)
			{
				obsColorID = Random.Range(0,gm.obsColor.Length);
			}
			gameObject.GetComponent<SpriteRenderer>().color = gm.obsColor[obsColorID];
		}


		//we do not need to prepare the walls differently on a complex object, if it is a Color Changer
		if(!isColorChanger)
		{
			obsColorID = Random.Range(0,gm.obsColor.Length);
			// Non-changer parts must have a parent with ObsLogic.
			obsL = transform.parent.GetComponent<ObsLogic>();
			gameObject.GetComponent<SpriteRenderer>().color = gm.obsColor[obsColorID];
			//if we spawn a child object with the same color with th player,
			//we make it pass on its own; it does not become a wall
			if(obsColorID == gm.colorID)
			{
				gameObject.GetComponent<Collider2D>().isTrigger = true;
			}

			//here we do more variations on objects that have more than one child object
			//we make more variations on them
			if(obsL.isComplex && obsColorID == gm.colorID && gameObject.tag !="HasToBePlayer")
			{
				while(obsColorID == gm.colorID)
				{
					obsColorID = Random.Range(0,gm.obsColor.Length);
				}
				gameObject.GetComponent<SpriteRenderer>().color = gm.obsColor[obsColorID];
			}

		}
	}
}
