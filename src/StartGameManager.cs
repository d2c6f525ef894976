/*
 * Drives the start menu. Each of the three mode buttons waits one second, guarded by the static
 * GameController.isClick flag, then sets its mode and opens either the level selector or the
 * garage, with the camera moved to the garage view. The level selector steps levelIndex through
 * levelData, keeps one image and one switch marker visible, and copies the level name to
 * GameController.levelName. StartRace hands over to the Loading scene with MainGame as the target.
 * Per-level times are stored under LevelData and read in Awake, so they are loaded before Start
 * runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Per-level menu values; only time is saved and restored through PlayerPrefs.
/// </summary>
[System.Serializable]
public class LevelData{
	public int point;
	public string levelName = string.Empty;
	public string time = "00:00";
}

public class StartGameManager : MonoBehaviour {

	public GameObject startPanel;                               //开始面板
	public GameObject levelPanel; 
	public GameObject garagePanel;
	public GameObject ratePanel;
	public Transform levelSwitchParent;                         //关卡切换组件
	public Transform levelImageParent;                          //关卡切换图片
	public List<Transform> levelSwitchList = new List<Transform>();
	public List<Transform> levelImageList = new List<Transform>();
	public int levelIndex;
	public Text levelPointText;
	public Text levelTimeText;
	public LevelData[] levelData;
	public Text carSumText;
	
	/// <summary>
	/// Static, so its value persists across reloads of this scene within a session, unlike the
	/// instance fields; HideRate sets it.
	/// </summary>
	public static bool isRate = false;
	public Transform garageCameraTrs;
	public Transform startCameraTrs;
	public Camera cameraMain;
	public Garage garage;
	private int rate;
	
	void Awake()
	{
		ReadGameData();
	}
	
	void Start () {
		
		for(int i=0; i < levelSwitchParent.childCount; i++)
		{
			// Each marker is the first child of a child of levelSwitchParent; the marker and image
			// lists line up by position, and ResetLevelPanel indexes both with the image count.
			levelSwitchList.Add(levelSwitchParent.GetChild(i).GetChild(0).transform);	
		}
		
		for(int i=0; i < levelImageParent.childCount; i++)
		{
			levelImageList.Add(levelImageParent.GetChild(i).transform);	
		}
		
		levelImageList[0].gameObject.SetActive(true);
		levelSwitchList[0].gameObject.SetActive(true);
	}
	
	public void QuickMatch()
	{
		// isClick stays true through the one-second wait, so presses of any mode button during
		// that time are ignored.
		if(!GameController.isClick)
		{
		   StartCoroutine(WaitLoadQuickMatch());	
		}
	}
	
	public void LevelMatch()
	{
		if(!GameController.isClick)
		{
		   StartCoroutine(WaitLoadLevelMatch());
		}
	}
	
	public void BusMatch()
	{
		if(!GameController.isClick)
		{
		   StartCoroutine(WaitLoadBusMatch());	
		}
	}
	
	public void BackStart()
	{
		// ResetGarage hides the cars and stops rotation; ShowGarage below resets again and
		// restarts the showcase spin with a fresh timer.
		garage.ResetGarage();
		//摄像机移动到原来的位置
		cameraMain.transform.position = startCameraTrs.position;
		cameraMain.transform.eulerAngles = startCameraTrs.eulerAngles;
		
		
		startPanel.SetActive(true);
		garagePanel.SetActive(false);
		
	    garage.ShowGarage();
	}
	
	IEnumerator WaitLoadQuickMatch()
	{
		GameController.isClick = true;
		
		yield return new WaitForSeconds(1);
		
		GameController.isClick = false;
		
		GameController.gameMode = GameMode.QuickMatch;
		
		startPanel.SetActive(false);
		
		// The count label is set per mode (28 here, 4 for BusMatch, 24 in LevelNextGarage),
		// matching the index ranges Garage.NextCar allows.
		carSumText.text = 28.ToString();
		
		garage.ResetGarage();
		
		garagePanel.SetActive(true);
		
		//摄像机移动到汽车屋的位置
		cameraMain.transform.position = garageCameraTrs.position;
		cameraMain.transform.eulerAngles = garageCameraTrs.eulerAngles;
	}
	
	IEnumerator WaitLoadLevelMatch()
	{
		GameController.isClick = true;
		
		yield return new WaitForSeconds(1);
		
		GameController.isClick = false;
		
		GameController.gameMode = GameMode.LevelMatch;
		
		startPanel.SetActive(false);
		
		levelPanel.SetActive(true);
		
		ResetLevelPanel();
	}
	
	IEnumerator WaitLoadBusMatch()
	{
		GameController.isClick = true;
		
		yield return new WaitForSeconds(1);
		
		GameController.isClick = false;
		
		GameController.gameMode = GameMode.BusMatch;
		
		startPanel.SetActive(false);
		
		carSumText.text = 4.ToString();
		
		garage.ResetBusGarage();
		
		garagePanel.SetActive(true);
		//摄像机移动到汽车屋的位置
		cameraMain.transform.position = garageCameraTrs.position;
		cameraMain.transform.eulerAngles = garageCameraTrs.eulerAngles;
	}
	
	private void ResetLevelPanel()
	{
		// Returns to the first level: hides every image and marker, shows the first pair and loads
		// that level's name, point and time into the UI.
		levelIndex = 0;
		
		for(int i=0; i < levelImageList.Count; i++)
		{
			levelImageList[i].gameObject.SetActive(false);
			levelSwitchList[i].gameObject.SetActive(false);
		}
		
		levelSwitchList[levelIndex].gameObject.SetActive(true);
		levelImageList[levelIndex].gameObject.SetActive(true);
		
		GameController.levelName = levelData[levelIndex].levelName;
		levelPointText.text = levelData[levelIndex].point.ToString();
		levelTimeText.text = levelData[levelIndex].time.ToString();
	}
	
	public void NextLevel()
	{
		levelIndex++;
		
		// From the last level the increment leaves the range, so levelIndex goes back to the last
		// entry with no UI change; PreLevel does the same at 0.
		if(levelIndex < levelData.Length && levelIndex > 0)
		{
		    levelImageList[levelIndex-1].gameObject.SetActive(false);
		    levelImageList[levelIndex].gameObject.SetActive(true);
			
			levelSwitchList[levelIndex-1].gameObject.SetActive(false);
		    levelSwitchList[levelIndex].gameObject.SetActive(true);
			
			GameController.levelName = levelData[levelIndex].levelName;
			Debug.Log("当前选择关卡："+ GameController.levelName);
			
			levelPointText.text = levelData[levelIndex].point.ToString();
			levelTimeText.text = levelData[levelIndex].time.ToString();
		}
		else
		{
		   levelIndex = levelData.Length-1;
		}
		
	}
	
	public void PreLevel()
	{
		levelIndex--;
		
		if(levelIndex >= 0)
		{
		    levelImageList[levelIndex+1].gameObject.SetActive(false);
		    levelImageList[levelIndex].gameObject.SetActive(true);
			
			levelSwitchList[levelIndex+1].gameObject.SetActive(false);
		    levelSwitchList[levelIndex].gameObject.SetActive(true);
			
			GameController.levelName = levelData[levelIndex].levelName;
			Debug.Log("当前选择关卡："+ GameController.levelName);
			
			levelPointText.text = levelData[levelIndex].point.ToString();
			levelTimeText.text = levelData[levelIndex].time.ToString();
		}
		else
		{
		   levelIndex = 0;
		}
	}
	
	public void LevelNextGarage()
	{
		levelPanel.SetActive(false);
		garage.ResetGarage();
		garagePanel.SetActive(true);
		//摄像机移动到汽车屋的位置
		cameraMain.transform.position = garageCameraTrs.position;
		cameraMain.transform.eulerAngles = garageCameraTrs.eulerAngles;
		
		carSumText.text = 24+string.Empty;
	}
	
	public void StartRace()
	{
		// A race starts only once a car name is set; the garage reset and selection methods set
		// it.
		if(GameController.playerCarName != string.Empty)
		{
		  GameController.loadSceneName = "MainGame";
		   SceneManager.LoadScene("Loading");
		}
	}
	
	public void RateToUs()
	{
		HideRate();
		PlayerPrefs.SetInt("Rate",1);
		Application.OpenURL("https://itunes.apple.com/us/app/gta-race/idYOUR_APP_ID?l=zh&ls=1&mt=8");
	}
	
	public void HideRate()
	{
		isRate = true;
		ratePanel.SetActive(false);
	}
	
	void ReadGameData()
	{
		   string gameData = PlayerPrefs.GetString("LevelData");
		    
		    // When nothing is stored, the default times are saved; otherwise field i becomes level
		    // i's time, so the stored string needs at least levelData.Length fields.
		    if(gameData.Length <= 0)
		    {      
			   WriteGameData();
		    }
		    else
		    {
				 string[] gameArray = gameData.Split(',');
				
				 for(int i=0; i < levelData.Length; i++)
				 {
				 	levelData[i].time = gameArray[i];
				 }
				
				 levelTimeText.text = levelData[0].time;
		    }
	}
	
	void WriteGameData()
	{
		 // Exactly seven times are joined in level order, so levelData needs at least seven
		 // entries here.
		 string tmpTimeData = levelData[0].time+ "," +levelData[1].time+ "," +levelData[2].time+ "," +levelData[3].time+ "," +levelData[4].time+ "," +levelData[5].time+ "," +levelData[6].time;
		 
		 PlayerPrefs.SetString("LevelData", tmpTimeData);
	}
}
