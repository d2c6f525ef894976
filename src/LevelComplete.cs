/*
 * Finish trigger: when a Player-tagged collider enters, it hides itself, so it fires once, and
 * calls GameController.GameComplete.
 */
using UnityEngine;

public class LevelComplete : MonoBehaviour {

	private GameController gameController;
	
	void Start () {
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			gameObject.SetActive(false);
			Debug.Log("Level Complete!!!");
			gameController.GameComplete();
		}
	}
}
