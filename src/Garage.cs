/*
 * Builds the showroom car lists from the children of the first child of taiTrs and lets the player
 * step through them. Only one car is shown at a time, and the chosen car's name goes into the
 * static GameController.playerCarName. Start must run before any stepping: it fills carList and
 * carNameList, then copies the entries at positions 28 to 31 into the separate current lists used
 * in BusMatch mode. carIndex is shared with ShowCarRotate, which advances it on a timer while the
 * turntable spins; the two reset methods set it back to 0 and stop that rotation, and ShowGarage
 * restarts it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Garage : MonoBehaviour {
	
	public Transform taiTrs;
	public int carIndex;
	public Text carIndexText;
	public List<GameObject> carList = new List<GameObject>();
	public List<GameObject> currentCarList = new List<GameObject>();
	public List<string> carNameList = new List<string>();
	public List<string> currentCarNameList = new List<string>();
	public ShowCarRotate showCarRotate;
	public StoreManager storeManager;
	
	void Start()
	{
		// Both lists are filled in child order, so carList[i] and carNameList[i] always describe
		// the same object; the indexing below needs at least 32 children.
		for(int i=0; i < taiTrs.transform.GetChild(0).childCount; i++)
		{
			carList.Add(taiTrs.transform.GetChild(0).GetChild(i).gameObject);
			carNameList.Add(taiTrs.transform.GetChild(0).GetChild(i).gameObject.name);	
		}
		
		// The current lists hold references to the same objects, so currentCarList[0] is the
		// object at carList[28].
		currentCarList.Add(carList[28]);
		currentCarList.Add(carList[29]);
		currentCarList.Add(carList[30]);
		currentCarList.Add(carList[31]);
		
		currentCarNameList.Add(carNameList[28]);
		currentCarNameList.Add(carNameList[29]);
		currentCarNameList.Add(carNameList[30]);
		currentCarNameList.Add(carNameList[31]);
	}
	
	public void NextCar()
	{
		if(GameController.gameMode == GameMode.QuickMatch)
		{
			carIndex++;
			
			// QuickMatch keeps selection in entries 0 to 27: from 27 the increment gives 28, the
			// branch is skipped and carIndex goes back to 27 with no visual change. The label
			// shows carIndex+1, so index 4 shows 5.
			if(carIndex < 28 && carIndex > 0)
			{
				carList[carIndex-1].SetActive(false);
				carList[carIndex].SetActive(true);
				GameController.playerCarName = carNameList[carIndex];
				Debug.Log("当前使用汽车："+ GameController.playerCarName);
				carIndexText.text = (carIndex+1)+string.Empty;
			}
			else
			{
				carIndex = 27;
			}
		}
		else  if(GameController.gameMode == GameMode.BusMatch)
		{
			carIndex++;
			
			// BusMatch walks the four-entry currentCarList, indices 0 to 3.
			if(carIndex < 4 && carIndex > 0)
			{
				currentCarList[carIndex-1].SetActive(false);
				currentCarList[carIndex].SetActive(true);
				GameController.playerCarName = currentCarNameList[carIndex];
				Debug.Log("当前使用汽车："+ GameController.playerCarName);
				carIndexText.text = (carIndex+1)+string.Empty;
			}
			else
			{
				carIndex = currentCarList.Count-1;
			}		
		}
		else if(GameController.gameMode == GameMode.LevelMatch)
		{
			carIndex++;
			
			// LevelMatch is limited to indices 0 to 23.
			if(carIndex < 24 && carIndex > 0)
			{
				carList[carIndex-1].SetActive(false);
				carList[carIndex].SetActive(true);
				GameController.playerCarName = carNameList[carIndex];
				Debug.Log("当前使用汽车："+ GameController.playerCarName);
				carIndexText.text = (carIndex+1)+string.Empty;
			}
			else
			{
				carIndex = 23;
			}		
		}
	}
	
	public void PreCar()
	{
		if(GameController.gameMode == GameMode.QuickMatch)
		{
			// Mirror of NextCar: hides the car at carIndex+1 and shows carIndex; stepping below 0
			// restores 0 without touching visibility.
			carIndex--;
			
			if(carIndex >= 0)
			{
				carList[carIndex+1].SetActive(false);
				carList[carIndex].SetActive(true);
				GameController.playerCarName = carNameList[carIndex];
				Debug.Log("当前使用汽车："+ GameController.playerCarName);
				carIndexText.text = (carIndex+1)+string.Empty;
			}
			else
			{
				carIndex = 0;	
			}
		}
		else if(GameController.gameMode == GameMode.BusMatch)
		{
			carIndex--;
			
			if(carIndex >= 0)
			{
				currentCarList[carIndex+1].SetActive(false);
				currentCarList[carIndex].SetActive(true);
				GameController.playerCarName = currentCarNameList[carIndex];
				Debug.Log("当前使用汽车："+ GameController.playerCarName);
				carIndexText.text = (carIndex+1)+string.Empty;
			}
			else
			{
				carIndex = 0;	
			}		
		}
		else if(GameController.gameMode == GameMode.LevelMatch)
		{
			carIndex--;
			
			if(carIndex >= 0)
			{
				carList[carIndex+1].SetActive(false);
				carList[carIndex].SetActive(true);
				GameController.playerCarName = carNameList[carIndex];
				Debug.Log("当前使用汽车："+ GameController.playerCarName);
				carIndexText.text = (carIndex+1)+string.Empty;
			}
			else
			{
				carIndex = 0;	
			}		
		}
	}
	
	public void ResetGarage()
	{
		// Hides every car, then shows entry 0 and selects its name, so exactly one car is visible
		// afterwards; it also stops the showcase spin and sets taiTrs to a -135 degree yaw.
		carIndex = 0;
		
	    for(int i=0; i < carList.Count; i++)
		{
			carList[i].SetActive(false);
		}
		GameController.playerCarName = carNameList[carIndex];
		carList[carIndex].SetActive(true);
		
		showCarRotate.enabled = false;
		taiTrs.eulerAngles = new Vector3(0, -135, 0);
	}
	
	public void ResetBusGarage()
	{
		carIndex = 0;
		
		// Hiding all of carList also hides the four bus entries, since they are the same objects;
		// then currentCarList[0] is shown and selected.
		for(int i=0; i < carList.Count; i++)
		{
			carList[i].SetActive(false);
		}
		GameController.playerCarName = currentCarNameList[carIndex];
		currentCarList[carIndex].SetActive(true);
		
		showCarRotate.enabled = false;
		taiTrs.eulerAngles = new Vector3(0, -135, 0);
	}
	
	public void ShowGarage()
	{
		// Resetting first restarts the showcase from car 0; stamping the timer makes ShowCarRotate
		// wait a full timeSpace before its first switch.
		ResetGarage();
			
		showCarRotate.timer = Time.time;
		showCarRotate.enabled = true;
	}
	
}
