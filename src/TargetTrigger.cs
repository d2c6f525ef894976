/*
 * Checkpoint under a LevelManager: when a Player enters, it becomes the respawn point, the passed
 * count goes up and is shown, and it hides itself so it counts once. When the count reaches
 * maxCount, the finish object is shown.
 */
using UnityEngine;

public class TargetTrigger : MonoBehaviour {

	private LevelManager levelManager;
	private GameController gameController;
	
	void Start () {
		
		levelManager = transform.parent.GetComponent<LevelManager>();
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			levelManager.lastTrs = transform;
			levelManager.targetCount++;
			gameController.currentPointText.text = levelManager.targetCount.ToString();
			
			gameObject.SetActive(false);
			
			if(levelManager.targetCount == levelManager.maxCount)
			{
				//level complete
				levelManager.completeGo.gameObject.SetActive(true);
			}
	    }
	}
}
