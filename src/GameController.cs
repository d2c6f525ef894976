/*
 * Runs one driving session. On Start it loads the saved level times from PlayerPrefs, spawns the
 * selected vehicle and the level prefab for the current GameMode from Resources, and points the
 * camera at the vehicle. During Play, each frame refreshes the speed, elapsed-time and distance
 * readouts. Resets and level completion both run in two steps: ResetPlayer or GameComplete sets a
 * flag, Update fades a black overlay, and then either a coroutine moves the player or the finish
 * panel opens and the time is saved. Static fields carry the chosen car, level, mode and sound
 * setting across scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EVP;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Play gates the per-frame HUD updates in Update. The Load methods set Play, GameComplete sets
/// GameOver, GamePause and GameRemuse switch between Pause and Play, and BackStartGame sets Start.
/// </summary>
public enum GameStatus{ Start, Play, GameOver, Pause}

/// <summary>
/// Decides which level prefab LoadGame spawns, whether the radar arrow and distance readout show,
/// how a reset places the player, and whether a finish time is saved.
/// </summary>
public enum GameMode{ QuickMatch, LevelMatch, BusMatch }

public enum PlayerMode{ Car, Bus, Ship }

public class GameController : MonoBehaviour
{
    /// <summary>
    /// playerCarName names a prefab under Resources/Vehicles. levelName names one under
    /// Resources/LevelComplete and also picks the slot WriteGameData overwrites.
    /// </summary>
    public static string playerCarName = "Car_1";
    public static string levelName ="Level_0";
    public static bool isSound = true;
    public static bool isTest = false;

    /// <summary>
    /// Holds one "mm:ss" finish time for each of Level_0 to Level_6. ReadGameData and WriteGameData
    /// index slots 0 to 6, so the array needs at least seven entries.
    /// </summary>
    public string[] timeData;

    public static GameStatus gameStatus;
    /// <summary>
    /// Must be set before this scene's Start runs, because LoadGame switches on it to build the
    /// session.
    /// </summary>
    public static GameMode gameMode;
    public static bool isTouchControl = false;
    public static bool isClick = false;
    public static bool isRateUs = false;

    public GameObject player;
    public Transform target;
    public Transform startGameTrs;
    public GameObject progressGo;
    public GameObject gameCompletePanel;
    public GameObject pausePanel;
    public GameObject modifBtnGo;
    public GameObject distanceGo;

    public Image progressImage;
    public Image gameResetImage;
    public Text speedText;
    public Text minText;
    public Text secondText;
    public Text pointSumText;
    public Text currentPointText;
    public Text gameCompleteText;
    public Text distanceText;

    public VehicleCameraController cameraController;
    public ADSManager adsManager;

    [System.NonSerialized]
    public Radar radar;

    private VehicleController playerControl;
    [System.NonSerialized]
    public LevelManager levelManager;

    /// <summary>
    /// Read when the reset fade ends. When true, WaitDead runs instead of WaitResetPlayer, and
    /// WaitDead clears it.
    /// </summary>
    [System.NonSerialized]
    public bool isDead;
    private bool isResetGame;
    private bool isLevelComplete;
    /// <summary>
    /// timer and alpha are shared by the reset fade and the completion fade. Both count scaled
    /// seconds from the moment the flag was set.
    /// </summary>
    private float timer;
    private float alpha;
    private float distance;

    /// <summary>
    /// BackStartGame sets this to "StartGame" just before it loads the "Loading" scene.
    /// </summary>
    public static string loadSceneName = "MainGame";

    void Start()
    {
        // Fills timeData before the level loads, so a later save keeps the other six slots.
        ReadGameData();
        LoadGame();
    }


    void Update()
    {
        if (gameStatus == GameStatus.Play)
        {
            // Abs keeps reversing positive: a speed of -10 gives (int)(-45.0) = -45, which shows
            // as 45.
            int sp = Mathf.Abs((int)(playerControl.speed * 4.5f));
            speedText.text = sp.ToString();

            // timeSinceLevelLoad is scaled time, so it restarts on each scene load and does not
            // advance while GamePause holds timeScale at 0.
            int min = (int)(Time.timeSinceLevelLoad / 60);
            // secondText holds the minutes and minText holds the seconds. The finish panel and
            // WriteGameData join them in that order, so 125 s shows as "02:05".
            secondText.text = min.ToString("D2");

            int sec = (int)(Time.timeSinceLevelLoad % 60);
            minText.text = sec.ToString("D2");

            // The distance readout runs only in quick and bus matches, which are the modes that
            // show distanceGo. The null checks skip it when no target or text is assigned.
            if (gameMode != GameMode.LevelMatch)
            {
                if(distanceText != null && target != null && player != null)
                {
                    distance = Vector3.Distance(player.transform.position, target.position);
                    distanceText.text = ((int)distance).ToString();
                }
            }
            // The T key reset works only inside the editor.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
            {
                if(Input.GetKeyDown(KeyCode.T))
                {
                    ResetPlayer();
                }
            }
        }

        // alpha rises with deltaTime, so the overlay is fully black after about 1 s. Clearing
        // isResetGame makes the chosen coroutine start only once. alpha stays at its last value
        // until that coroutine resets it after its own 1 s wait.
        if (isResetGame)
        {
            timer += Time.deltaTime;

            alpha += Time.deltaTime;
            Color c = new Color(0, 0, 0, alpha);
            gameResetImage.color = c;

            if(timer > 1.0f)
            {
                if (isDead)
                {
                    StartCoroutine(WaitDead());
                }
                else
                {
                    StartCoroutine(WaitResetPlayer());
                }
                
                timer = 0.0f;
                isResetGame = false;
            }
        }

        // Runs only after GameComplete. The Play block above has stopped by then, so the time
        // texts keep the finish time until the panel reads them.
        if (isLevelComplete)
        {
            timer += Time.deltaTime;

            alpha += Time.deltaTime;
            Color c = new Color(0, 0, 0, alpha);
            gameResetImage.color = c;

            // The panel appears after a 2 s fade. The save happens only at this point, not in
            // GameComplete, and only a level match saves its time.
            if(timer > 2.0f)
            {
                timer = 0.0f;
                alpha = 0.0f;
                isLevelComplete = false;

                gameResetImage.color = new Color(0, 0, 0, 0);
                gameCompletePanel.SetActive(true);
                gameCompleteText.text = secondText.text + ":" + minText.text;
                if (gameMode == GameMode.LevelMatch)
                    WriteGameData();
            }
        }
    }

    /// <summary>
    /// Turns off gravity and zeroes the velocities so the car hangs still for 1 s behind the black
    /// overlay, then clears the overlay and repositions by mode. Gravity is restored last so the
    /// car drops from its new pose. In a quick match the car is lifted 1 unit in place and keeps
    /// only its yaw, which rights a flipped car. In a bus match it returns to startGameTrs.
    /// </summary>
    IEnumerator WaitResetPlayer()
    {
        player.GetComponent<Rigidbody>().useGravity = false;
        player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        player.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

        yield return new WaitForSeconds(1.0f);

        // Pairs with the ShowInterstitial call made in ResetPlayer.
        adsManager.RequestInterstitial();

        alpha = 0.0f;
        gameResetImage.color = new Color(0, 0, 0, 0);

        if (gameMode == GameMode.LevelMatch)
        {
            levelManager.ResetPlayer();
        }
        else if (gameMode == GameMode.QuickMatch)
        {
            player.transform.position = player.transform.position + new Vector3(0, 1.0f, 0);
            player.transform.eulerAngles = new Vector3(0, player.transform.eulerAngles.y, 0);
        }
        else if (gameMode == GameMode.BusMatch)
        {
            player.transform.position = startGameTrs.position;
            player.transform.eulerAngles = startGameTrs.eulerAngles;
        }

        player.GetComponent<Rigidbody>().useGravity = true;
    }

    /// <summary>
    /// Freezes the car the same way as WaitResetPlayer. In every mode other than a level match,
    /// though, it sends the player back to startGameTrs instead of resetting in place.
    /// </summary>
    IEnumerator WaitDead()
    {
        player.GetComponent<Rigidbody>().useGravity = false;
        player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        player.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

        yield return new WaitForSeconds(1.0f);

        adsManager.RequestInterstitial();

        alpha = 0.0f;
        gameResetImage.color = new Color(0, 0, 0, 0);

        if (gameMode == GameMode.LevelMatch)
        {
            levelManager.ResetPlayer();
        }
        else
        {
            player.transform.position = startGameTrs.position;
            player.transform.eulerAngles = startGameTrs.eulerAngles;
        }

        isDead = false;

        player.GetComponent<Rigidbody>().useGravity = true;
    }


    /// <summary>
    /// Setting timeScale to 0 stops the scaled clock, so the HUD time and any WaitForSeconds also
    /// stop. Volume 0 mutes all audio until GameRemuse.
    /// </summary>
    public void GamePause()
    {
        adsManager.ShowInterstitial();

        pausePanel.SetActive(true);
        gameStatus = GameStatus.Pause;
        AudioListener.volume = 0;
        Time.timeScale = 0;
    }

    /// <summary>
    /// Restores volume from isSound instead of always setting it to 1, so a muted player stays
    /// muted.
    /// </summary>
    public void GameRemuse()
    {
        adsManager.RequestInterstitial();

        if (isSound) { AudioListener.volume = 1; } else { AudioListener.volume = 0; }
        Time.timeScale = 1;
        gameStatus = GameStatus.Play;
        pausePanel.SetActive(false);
    }

    /// <summary>
    /// Time.timeScale is global, so it is reset to 1 first. Leaving from the pause panel would
    /// otherwise carry a frozen clock into the next scene.
    /// </summary>
    public void BackStartGame()
    {
        Time.timeScale = 1;
        if (isSound) { AudioListener.volume = 1; } else { AudioListener.volume = 0; }
        gameStatus = GameStatus.Start;
        loadSceneName = "StartGame";
        SceneManager.LoadScene("Loading");
    }

    public void ModifVehicle()
    {
        StartCoroutine(Modif());
    }

    /// <summary>
    /// Sets isModif on the player's VehicleDamage for one scaled second, then clears it.
    /// </summary>
    IEnumerator Modif()
    {
        player.GetComponent<VehicleDamage>().isModif = true;
        yield return new WaitForSeconds(1.0f);
        player.GetComponent<VehicleDamage>().isModif = false;
    }

    /// <summary>
    /// Only sets the flag and shows an ad. The actual reset happens in Update once the 1 s fade
    /// ends.
    /// </summary>
    public void ResetPlayer()
    {
        isResetGame = true;
        adsManager.ShowInterstitial();
    }

    public void ShowProgress()
    {
        progressGo.SetActive(true);
    }

    public void HideProgress()
    {
        progressGo.SetActive(false);
    }

    /// <summary>
    /// Every mode spawns the vehicle first, because LoadCar sets player and playerControl, which
    /// Update and the resets rely on.
    /// </summary>
    public void LoadGame()
    {
        switch (gameMode)
        {
            case GameMode.QuickMatch:
                {
                    LoadCar();
                    LoadQuickMatch();
                }
                break;
            case GameMode.LevelMatch:
                {
                    LoadCar();
                    LoadLevelMatch();
                }
                break; 
            case GameMode.BusMatch:
                {
                    LoadCar();
                    LoadBusMatch();
                }
                break; 
        }
    }

    public void LoadQuickMatch()
    {
        string path = "LevelComplete/" + "AllCarLevel";
        GameObject levelPrefab = Resources.Load(path, typeof(GameObject)) as GameObject;
        // Spawned at the origin. The name is overwritten to drop the "(Clone)" suffix that
        // Instantiate adds.
        GameObject levelCar = Instantiate(levelPrefab.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
        levelCar.name = "AllCarLevel";

        gameStatus = GameStatus.Play;

        // The radar sits on the camera object. Its arrow points toward target, the same point that
        // feeds the distance readout.
        radar = cameraController.GetComponent<Radar>();
        radar.target = target;
        radar.arrow.gameObject.SetActive(true);

        distanceGo.SetActive(true);
    }

    public void LoadCar()
    {
        string path = "Vehicles/" + playerCarName;
        GameObject vehiclePrefab = Resources.Load(path, typeof(GameObject)) as GameObject;
        // The position comes from the prefab itself and only the rotation from startGameTrs.
        // playerControl is cached here for the speed readout in Update.
        player = Instantiate(vehiclePrefab.gameObject, vehiclePrefab.transform.position, Quaternion.Euler(startGameTrs.eulerAngles)) as GameObject;
        playerControl = player.GetComponent<VehicleController>();
        EnableVehicle(player.GetComponent<VehicleController>());
    }

    public void LoadBusMatch()
    {
        string path = "LevelComplete/" + "BusLevel";
        GameObject levelPrefab = Resources.Load(path, typeof(GameObject)) as GameObject;
        GameObject levelCar = Instantiate(levelPrefab.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
        levelCar.name = "BusLevel";

        gameStatus = GameStatus.Play;

        radar = cameraController.GetComponent<Radar>();
        radar.target = target;
        radar.arrow.gameObject.SetActive(true);

        distanceGo.SetActive(true);
    }

    public void LoadLevelMatch()
    {
        string path = "LevelComplete/" + levelName;
        GameObject levelPrefab = Resources.Load(path, typeof(GameObject)) as GameObject;
        GameObject levelCar =Instantiate(levelPrefab.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
        levelCar.name = levelName;

        gameStatus = GameStatus.Play;

        radar = cameraController.GetComponent<Radar>();
        // No radar target is assigned in a level match. The arrow and the distance readout are
        // both hidden.
        radar.arrow.gameObject.SetActive(false);

        distanceGo.SetActive(false);
    }

    /// <summary>
    /// Setting GameOver stops the HUD updates in Update. The finish panel and the save follow after
    /// the 2 s fade.
    /// </summary>
    public void GameComplete()
    {
        isLevelComplete = true;
        gameStatus = GameStatus.GameOver;
        AudioListener.volume = 0;

        if(gameMode == GameMode.QuickMatch || gameMode == GameMode.BusMatch)
        {
            radar.arrow.gameObject.SetActive(false);
            radar.enabled = false;
        }
    }

    /// <summary>
    /// "LevelData" holds seven comma-separated times. GetString returns an empty string when the
    /// key is absent. In that case WriteGameData stores the Inspector values of timeData, with the
    /// current level's slot taken from the HUD texts as they stand at Start.
    /// </summary>
    private void ReadGameData()
    {
        string data = PlayerPrefs.GetString("LevelData");

        if(data.Length <= 0)
        {
            WriteGameData();
        }
        else
        {
            // For example, a stored "01:20,02:05,..." splits into seven entries that are copied
            // into timeData[0] to timeData[6].
            string[] s = data.Split(',');

            timeData[0] = s[0];
            timeData[1] = s[1];
            timeData[2] = s[2];
            timeData[3] = s[3];
            timeData[4] = s[4];
            timeData[5] = s[5];
            timeData[6] = s[6];
        }
    }

    /// <summary>
    /// Rebuilds all seven entries and replaces only the slot that matches levelName, so Level_2
    /// writes the third entry. The new time replaces the stored one without comparison. A levelName
    /// outside Level_0 to Level_6 leaves s empty, and an empty string is saved.
    /// </summary>
    private void WriteGameData()
    {
        string time = secondText.text + ":" + minText.text;
        string s = string.Empty;

        switch (levelName)
        {
            case "Level_0":
                {
                    s = time + ","+ timeData[1] + "," + timeData[2] + "," + timeData[3] + "," + timeData[4] + ","+ timeData[5] + ","+ timeData[6];
                    break;
                }
            case "Level_1":
                {
                    s = timeData[0] + "," + time + "," + timeData[2] + "," + timeData[3] + "," + timeData[4] + "," + timeData[5] + "," + timeData[6];
                    break;
                }
            case "Level_2":
                {
                    s = timeData[0] + "," + timeData[1] + "," + time + "," + timeData[3] + "," + timeData[4] + "," + timeData[5] + "," + timeData[6];
                    break;
                }
            case "Level_3":
                {
                    s = timeData[0] + "," + timeData[1] + "," + timeData[2] + "," + time + "," + timeData[4] + "," + timeData[5] + "," + timeData[6];
                    break;
                }
            case "Level_4":
                {
                    s = timeData[0] + "," + timeData[1] + "," + timeData[2] + "," + timeData[3] + "," + time + "," + timeData[5] + "," + timeData[6];
                    break;
                }
            case "Level_5":
                {
                    s = timeData[0] + "," + timeData[1] + "," + timeData[2] + "," + timeData[3] + "," + timeData[4] + "," + time + "," + timeData[6];
                    break;
                }
            case "Level_6":
                {
                    s = timeData[0] + "," + timeData[1] + "," + timeData[2] + "," + timeData[3] + "," + timeData[4] + "," + timeData[5] +"," + time;
                    break;
                }
        }

        PlayerPrefs.SetString("LevelData", s);

    }

    /// <summary>
    /// Copies the vehicle's view settings into the follow and orbit camera modes, falling back to
    /// the vehicle's transform when no look-at point is set. ResetCamera runs last so the camera
    /// jumps to the new target instead of easing in from its old one.
    /// </summary>
    void EnableVehicle(VehicleController vehicle)
    {
        if (vehicle == null)
            return;
        if (cameraController != null)
        {
            var vehicleViewConfig = vehicle.GetComponent<VehicleViewConfig>();
            if (vehicleViewConfig != null)
            {
                cameraController.target = vehicleViewConfig.lookAtPoint != null ? vehicleViewConfig.lookAtPoint : vehicle.transform;
                cameraController.targetFixedPosition = vehicleViewConfig.driverView;

                cameraController.smoothFollowSettings.distance = vehicleViewConfig.viewDistance;
                cameraController.smoothFollowSettings.height = vehicleViewConfig.viewHeight;
                cameraController.smoothFollowSettings.rotationDamping = vehicleViewConfig.viewDamping;

                cameraController.orbitSettings.distance = vehicleViewConfig.viewDistance;
                cameraController.orbitSettings.minDistance = vehicleViewConfig.viewMinDistance;
                cameraController.orbitSettings.minVerticalAngle = vehicleViewConfig.viewMinHeight;
            }
            else
                cameraController.target = vehicle.transform;
            cameraController.ResetCamera();
        }
    }

}
