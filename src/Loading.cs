/*
 * Loading screen: Start begins an async load of GameController.loadSceneName and Update shows its
 * progress as a whole percent, e.g. 0.45 shows 45%.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour {
	
	public Text progressText;
	
	private int progress;
	private AsyncOperation async;
	
	void Start () {
		  
		 StartCoroutine(loadScene());
	}
	
	  IEnumerator loadScene()
	  {
	         async = SceneManager.LoadSceneAsync(GameController.loadSceneName);
		     yield return async;
	   }
	
	void Update () {
		progress = (int)(async.progress * 100);
		progressText.text = progress+"%";
	}
}
