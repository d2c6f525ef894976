/*
 * Tracks a level's checkpoints. Start collects every child transform as a target, writes the total
 * to the GameController's point text, registers itself on the GameController and places the player
 * at startTrs. TargetTrigger children update lastTrs and targetCount as they are passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour {
	
	public Transform startTrs;
	public Transform completeGo;
	public Transform lastTrs;                   //最后通过点位
	public List<Transform> targetList = new List<Transform>();
	public int maxCount;
	public int targetCount;
	
	public GameController gameController;
	
	void Start()
	{
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		
		for(int i=0; i < transform.childCount; i++)
		{
			targetList.Add(transform.GetChild(i).transform);
		}
		maxCount = targetList.Count;
		gameController.pointSumText.text = maxCount.ToString();
		gameController.levelManager = this;
		
		gameController.player.transform.position = startTrs.position;
		gameController.player.transform.eulerAngles = startTrs.eulerAngles;
	}
	
	public void ResetPlayer()
	{
		// Respawn goes to the last checkpoint passed, or to the start while none has been reached.
		if(lastTrs != null)
		{
			gameController.player.transform.position = lastTrs.position;
		    gameController.player.transform.eulerAngles = lastTrs.eulerAngles;
		}
		else
		{
			gameController.player.transform.position = startTrs.position;
		    gameController.player.transform.eulerAngles = startTrs.eulerAngles;	
		}
	}
}
