/*
 * Builds in code the object trees that the game's scripts expect and wires the created objects
 * into the public fields of the managers. Register gives Engine a builder for each of the
 * StartGame, Loading and MainGame scenes; those builders run only when Engine switches scene.
 * Register also builds the car and level trees at once and hands them to AddPrefab under paths
 * such as Vehicles/Car_1 and LevelComplete/Level_0. AddPrefab takes them out of the live object
 * list, so they serve only as templates that Resources.Load returns. Make, Hidden, Label and
 * Trigger are the small builders every part uses.
 */
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes StartGame, Loading and MainGame and the prefabs under Resources, as the editor would.
/// </summary>
static class Scenes
{
    /// <summary>
    /// Holds 32 names, Car_1 to Car_28 and then Bus_1 to Bus_4; the same order is used for the
    /// prefabs and for the garage's placeholder cars.
    /// </summary>
    static readonly string[] carNames = Enumerable.Range(1, 28).Select(i => "Car_" + i).Concat(Enumerable.Range(1, 4).Select(i => "Bus_" + i)).ToArray();

    public static void Register()
    {
        Engine.AddScene("StartGame", StartGame);
        // The Loading scene is one object with the Loading script, whose progressText is a
        // separate root Label.
        Engine.AddScene("Loading", () => Make("Loading").AddComponent<Loading>().progressText = Label("ProgressText"));
        Engine.AddScene("MainGame", MainGame);
        foreach (var carName in carNames)
        {
            var car = Make(carName, null, new Vector3(0, 0.5f, 0));
            // The Player tag lets Program's enter and exit commands find a spawned car when no
            // second name is given.
            car.tag = "Player";
            car.AddComponent<Rigidbody>();
            car.AddComponent<Collider>();
            car.AddComponent<VehicleController>();
            car.AddComponent<VehicleStandardInput>();
            car.AddComponent<VehicleDamage>();
            var view = car.AddComponent<VehicleViewConfig>();
            // Both points are children of the car. Since positions are world positions, LookAt
            // sits 1 unit above a car placed at y 0.5, and DriverView sits 0.7 above and 0.3
            // ahead.
            view.lookAtPoint = Make("LookAt", car, new Vector3(0, 1.5f, 0)).transform;
            view.driverView = Make("DriverView", car, new Vector3(0, 1.2f, 0.3f)).transform;
            // Must come after all children exist, because AddPrefab removes only the hierarchy
            // present at that moment from the live objects.
            Engine.AddPrefab("Vehicles/" + carName, car);
        }
        // The two open levels share a layout: Finish at z 250, the death and repair zones, and a
        // Traffic body with Rigidbody and Collider.
        foreach (var levelName in new[] { "AllCarLevel", "BusLevel" })
        {
            var level = Make(levelName);
            Trigger<LevelComplete>("Finish", level, new Vector3(0, 0.5f, 250));
            Zones(level);
            var traffic = Make("Traffic", level, new Vector3(4, 0.5f, 30));
            traffic.AddComponent<Rigidbody>();
            traffic.AddComponent<Collider>();
            Engine.AddPrefab("LevelComplete/" + levelName, level);
        }
        for (int i = 0; i < 7; i++)
        {
            var level = Make("Level_" + i);
            var manager = Make("Checkpoints", level).AddComponent<LevelManager>();
            // Checkpoints sit 40 apart under the LevelManager's object. For example, Level_0 has
            // two, at z 40 and 80, with Finish at 120; Level_6 has eight, up to z 320, with Finish
            // at 360.
            for (int k = 1; k <= Checkpoints(i); k++)
            {
                Trigger<TargetTrigger>("Checkpoint_" + k, manager.gameObject, new Vector3(0, 0.5f, 40 * k));
            }
            manager.startTrs = Make("Start", level, new Vector3(10, 0.5f, 0)).transform;
            var finish = Trigger<LevelComplete>("Finish", level, new Vector3(0, 0.5f, 40 * Checkpoints(i) + 40)).gameObject;
            // While inactive, the Finish trigger cannot be reached by Program's enter command,
            // which looks only at active objects.
            finish.SetActive(false);
            manager.completeGo = finish.transform;
            Zones(level);
            Engine.AddPrefab("LevelComplete/Level_" + i, level);
        }
    }

    /// <summary>
    /// The level index plus two, so Level_0 has 2 checkpoints and Level_6 has 8. StartGame uses the
    /// same count as each level's point value.
    /// </summary>
    static int Checkpoints(int level) => level + 2;

    /// <summary>
    /// Returns the added component, so callers reach the object through its gameObject, as the
    /// Finish setup does.
    /// </summary>
    static T Trigger<T>(string name, GameObject parent, Vector3 position) where T : Component
    {
        var trigger = Make(name, parent, position);
        trigger.AddComponent<Collider>();
        return trigger.AddComponent<T>();
    }

    /// <summary>
    /// The parent is set before the position, and the stubbed Transform keeps world coordinates, so
    /// the given position is absolute whatever the parent is; it defaults to the origin.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        go.transform.parent = parent?.transform;
        go.transform.position = position;
        return go;
    }

    static GameObject Hidden(string name, GameObject parent = null)
    {
        var go = Make(name, parent);
        // Objects made this way start inactive, so none of their scripts wake or start until
        // something activates them.
        go.SetActive(false);
        return go;
    }

    static Text Label(string name, GameObject parent = null, string text = "")
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static void Zones(GameObject level)
    {
        // Every level gets a DeathZone 5 units below the track at z 100, with OnDeath, and a
        // RepairZone at x -4, z 60, with ModifVehicle.
        Trigger<OnDeath>("DeathZone", level, new Vector3(0, -5, 100));
        Trigger<ModifVehicle>("RepairZone", level, new Vector3(-4, 0.5f, 60));
    }

    /// <summary>
    /// Builds the settings panel as a hidden root and SettingManager on a root of its own. AccMask
    /// starts active and the other four masks hidden. Both scenes call this, and MainGame adds the
    /// remaining references to the returned manager.
    /// </summary>
    static SettingManager Settings()
    {
        var panel = Hidden("SettingPanel");
        var settings = Make("SettingManager").AddComponent<SettingManager>();
        settings.settingPanel = panel;
        settings.accMask = Make("AccMask", panel).transform;
        settings.touchMask = Hidden("TouchMask", panel).transform;
        settings.soundMask = Hidden("SoundMask", panel).transform;
        settings.shadowMask = Hidden("ShadowMask", panel).transform;
        settings.damageMask = Hidden("DamageMask", panel).transform;
        return settings;
    }

    static GameObject MainCamera()
    {
        var camera = Make("Main Camera", null, new Vector3(0, 2, -8));
        // Camera.main looks up the camera by this tag, and only while its object is active.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        return camera;
    }

    static void StartGame()
    {
        var camera = MainCamera();
        var startCameraPos = Make("StartCameraPos", null, new Vector3(0, 2, -8));
        var garageCameraPos = Make("GarageCameraPos", null, new Vector3(2, 1.5f, -5));
        // The garage view is tilted down 10 degrees and turned 20 degrees to the left, about 3
        // units from the start view.
        garageCameraPos.transform.eulerAngles = new Vector3(10, -20, 0);
        var startPanel = Make("StartPanel");
        var levelPanel = Hidden("LevelPanel");
        var levelSwitch = Make("LevelSwitch", levelPanel);
        var levelImages = Make("LevelImages", levelPanel);
        // Switch_i and Image_i are created in index order 0 to 6, matching the seven entries of
        // levelData and the Level_i prefabs.
        for (int i = 0; i < 7; i++)
        {
            Hidden("Selected", Make("Switch_" + i, levelSwitch));
            Hidden("Image_" + i, levelImages);
        }
        var levelPointText = Label("LevelPointText", levelPanel);
        var levelTimeText = Label("LevelTimeText", levelPanel);
        var garagePanel = Hidden("GaragePanel");
        var carIndexText = Label("CarIndexText", garagePanel, "1");
        var carSumText = Label("CarSumText", garagePanel);
        Settings();
        var ratePanel = Make("RatePanel");

        var garageGo = Make("Garage");
        var garage = garageGo.AddComponent<Garage>();
        var turntable = Make("Turntable", garageGo);
        var showCarRotate = turntable.AddComponent<ShowCarRotate>();
        var cars = Make("Cars", turntable);
        foreach (var carName in carNames)
        {
            // The placeholders carry only names, no components, and start hidden under the
            // turntable.
            Hidden(carName, cars);
        }
        garage.taiTrs = turntable.transform;
        garage.carIndexText = carIndexText;
        garage.showCarRotate = showCarRotate;
        // Garage and ShowCarRotate each hold a reference to the other.
        showCarRotate.garage = garage;

        var manager = Make("StartGameManager").AddComponent<StartGameManager>();
        manager.startPanel = startPanel;
        manager.levelPanel = levelPanel;
        manager.garagePanel = garagePanel;
        manager.ratePanel = ratePanel;
        manager.levelSwitchParent = levelSwitch.transform;
        manager.levelImageParent = levelImages.transform;
        manager.levelPointText = levelPointText;
        manager.levelTimeText = levelTimeText;
        // levelName matches the prefab suffix Level_i, point equals that level's checkpoint count,
        // and time keeps its default.
        manager.levelData = Enumerable.Range(0, 7).Select(i => new LevelData { levelName = "Level_" + i, point = Checkpoints(i) }).ToArray();
        manager.carSumText = carSumText;
        manager.garageCameraTrs = garageCameraPos.transform;
        manager.startCameraTrs = startCameraPos.transform;
        manager.cameraMain = camera.GetComponent<Camera>();
        manager.garage = garage;
        garage.storeManager = Make("StoreManager").AddComponent<StoreManager>();
    }

    static void MainGame()
    {
        var controllerGo = Make("GameController");
        controllerGo.tag = "GameController";
        var controller = controllerGo.AddComponent<GameController>();
        // One "00:00" entry for each of the seven numbered levels.
        controller.timeData = Enumerable.Repeat("00:00", 7).ToArray();
        controller.target = Make("Target", controllerGo, new Vector3(60, 0.5f, 200)).transform;
        controller.startGameTrs = Make("StartPoint", controllerGo, new Vector3(0, 0.5f, 0)).transform;
        controller.adsManager = Make("ADSManager", controllerGo).AddComponent<ADSManager>();

        var camera = MainCamera();
        // The camera controller and the radar live on the same Main Camera object as the Camera
        // component.
        controller.cameraController = camera.AddComponent<VehicleCameraController>();
        camera.AddComponent<Radar>().arrow = Make("Arrow", camera).transform;

        controller.speedText = Label("SpeedText", null, "0");
        controller.minText = Label("MinText", null, "00");
        controller.secondText = Label("SecondText", null, "00");
        controller.pointSumText = Label("PointSumText", null, "0");
        controller.currentPointText = Label("CurrentPointText", null, "0");
        controller.distanceGo = Make("Distance");
        controller.distanceText = Label("DistanceText", controller.distanceGo, "0");
        controller.gameResetImage = Make("ResetImage").AddComponent<Image>();
        // The reset overlay starts fully transparent, so look shows alpha=0 for it.
        controller.gameResetImage.color = new Color(0, 0, 0, 0);
        controller.pausePanel = Hidden("PausePanel");
        controller.gameCompletePanel = Hidden("GameCompletePanel");
        controller.gameCompleteText = Label("GameCompleteText", controller.gameCompletePanel);
        controller.progressGo = Hidden("ProgressPanel");
        controller.progressImage = Make("ProgressImage", controller.progressGo).AddComponent<Image>();
        controller.modifBtnGo = Make("ModifButton");

        var lightShadow = Make("LightShadow");
        var lightNoShadow = Make("LightNoShadow");
        var accControl = Make("AccControl");
        var touchControl = Make("TouchControl");
        // Program's press and release commands address these four buttons by name; each carries a
        // Button and a TouchController.
        foreach (var buttonName in new[] { "Btn_Accel", "Btn_Back", "Btn_Left", "Btn_Right" })
        {
            var button = Make(buttonName, touchControl);
            button.AddComponent<Button>();
            button.AddComponent<TouchController>();
        }
        // In MainGame the settings manager also gets the two lights, the two control roots and the
        // game controller, all of which start active.
        var settings = Settings();
        settings.lightShadowGo = lightShadow;
        settings.lightNoShadowGo = lightNoShadow;
        settings.accControlGo = accControl;
        settings.touchControlGo = touchControl;
        settings.gameController = controller;
    }
}
