/*
 * Kill zone: a Player entering is marked dead and reset by the GameController; any other collider
 * has its GameObject destroyed.
 */
using UnityEngine;

public class OnDeath : MonoBehaviour {
	
	private GameController gameController;
	
	void Start () {
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			gameController.isDead = true;
			gameController.ResetPlayer();
		}
		else
		{
			Destroy(other.gameObject);
		}
	}
}
