/*
 * Runs the example game as a child process with scripted text actions and checks what each action
 * printed, covering the menu turntable, garage, level panel, settings, race HUD, touch driving,
 * pausing, resets, checkpoints, repairs, radar and loading. Each test builds an action script,
 * often from the TouchRace or LevelRace prefixes, and passes it to Play, which feeds the script to
 * Example.dll on standard input and splits the output into one section per action. Tests index
 * those sections by action position counting from zero, so adding or removing an action in a
 * script shifts every later index. Lines turns a section into trimmed lines so checks match whole
 * lines.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

public class GameTests
{
    static readonly string touchQuickRace = TouchRace("QuickMatch");
    static readonly string levelRace = LevelRace("");

    /// <summary>
    /// Chooses touch controls, picks the mode, waits 1.1 seconds before using the garage, then
    /// starts the race and waits 0.1 seconds; that is five actions, so race checks after it begin
    /// at index 5.
    /// </summary>
    static string TouchRace(string mode) => "click SettingManager.SelectTouch\nclick StartGameManager." + mode + "\nwait 1.1\nclick StartGameManager.StartRace\nwait 0.1\n";

    /// <summary>
    /// Opens the level panel, inserts onLevelPanel (for example NextLevel clicks that pick a later
    /// level), then goes to the garage and starts the race; with an empty onLevelPanel it is five
    /// actions and races the first level.
    /// </summary>
    static string LevelRace(string onLevelPanel) => "click StartGameManager.LevelMatch\nwait 1.1\n" + onLevelPanel + "click StartGameManager.LevelNextGarage\nclick StartGameManager.StartRace\nwait 0.1\n";

    /// <summary>
    /// Runs the example with these actions, one a line, and returns what each action printed.
    /// </summary>
    static string[] Play(string actions)
    {
        // Runs Example.dll from the test output folder through the dotnet host, with both pipes
        // redirected so the script can be written and the printout read.
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using var process = Process.Start(start);
        process.StandardInput.Write(actions);
        // Closing standard input signals end of input so the child can finish; output is read
        // fully before WaitForExit so a full output pipe cannot block the child.
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // Exception text or an "error:" anywhere in the run fails the test, whatever its own
        // checks.
        Assert.DoesNotContain("Exception", output);
        Assert.DoesNotContain("error:", output);
        // The leading newline lets the first prompt also match "\n> "; Skip(1) drops anything
        // before it and each section loses the rest of its prompt line. For "> look\nA\n> wait
        // 1\n" this gives ["A", ""].
        return ("\n" + output).Split("\n> ").Skip(1).Select(s => string.Join('\n', s.Split('\n').Skip(1))).ToArray();
    }

    /// <summary>
    /// Trimmed lines let Assert.Contains on the array match a whole line regardless of indentation,
    /// so "Car_1" does not match a "Car_10" line.
    /// </summary>
    static string[] Lines(string section) => section.Split('\n').Select(l => l.Trim()).ToArray();

    [Fact]
    public void MenuTurntableTurnsAndShowsTheNextCar()
    {
        // o[0] and o[3] are the turntable looks at once and after 3.1 seconds, o[1] and o[4] the
        // screens; by then the angle has reached 78 and the shown car changed from Car_1 to Car_2.
        var o = Play("look Turntable\nlook\nwait 3.1\nlook Turntable\nlook");
        Assert.Contains("angles=(0.00, 0.50, 0.00)", o[0]);
        Assert.Contains("Car_1", Lines(o[1]));
        Assert.Contains("angles=(0.00, 78.00, 0.00)", o[3]);
        Assert.Contains("Car_2", Lines(o[4]));
        Assert.DoesNotContain("Car_1", Lines(o[4]));
    }

    [Theory]
    [InlineData("click StartGameManager.QuickMatch\nwait 1.1\n", 28, "Car_28")]
    [InlineData("click StartGameManager.LevelMatch\nwait 1.1\nclick StartGameManager.LevelNextGarage\n", 24, "Car_24")]
    [InlineData("click StartGameManager.BusMatch\nwait 1.1\n", 4, "Bus_4")]
    public void GarageStepsWithinTheModesCars(string garage, int count, string last)
    {
        // Clicking count times from car 1 goes one past the last car, so the checks expect the
        // index to stop at count without wrapping, and count PreCar clicks to stop at 1.
        var next = string.Concat(Enumerable.Repeat("click Garage.NextCar\n", count));
        var previous = string.Concat(Enumerable.Repeat("click Garage.PreCar\n", count));
        var o = Play(garage + "look\n" + next + "look\n" + previous + "look");
        // Each garage action ends in a newline, so this gives the first look's index; for the
        // level data that is o[3], and the look after 24 NextCar clicks is o[28].
        int garageLook = garage.Count(c => c == '\n');
        Assert.Contains("CarSumText \"" + count + "\"", Lines(o[garageLook]));
        Assert.Contains("CarIndexText \"1\"", Lines(o[garageLook]));
        var atEnd = Lines(o[garageLook + count + 1]);
        Assert.Contains("CarIndexText \"" + count + "\"", atEnd);
        Assert.Contains(last, atEnd);
        // Exactly one vehicle line means the garage shows only the selected car.
        Assert.Single(atEnd, l => l.StartsWith("Car_") || l.StartsWith("Bus_"));
        var atStart = Lines(o.Last());
        Assert.Contains("CarIndexText \"1\"", atStart);
        // Only the bus case has four vehicles, and its names start with Bus_.
        Assert.Contains(count == 4 ? "Bus_1" : "Car_1", atStart);
    }

    [Fact]
    public void LevelPanelStepsThroughLevelsWithTheirPoints()
    {
        // The looks are o[2], o[4] and o[7]; two PreLevel clicks from the second level are
        // expected to stop at the first rather than go below it.
        var o = Play("click StartGameManager.LevelMatch\nwait 1.1\nlook\nclick StartGameManager.NextLevel\nlook\nclick StartGameManager.PreLevel\nclick StartGameManager.PreLevel\nlook");
        Assert.Contains("LevelPointText \"2\"", Lines(o[2]));
        Assert.Contains("Image_0", Lines(o[2]));
        Assert.Contains("LevelPointText \"3\"", Lines(o[4]));
        Assert.Contains("Image_1", Lines(o[4]));
        Assert.DoesNotContain("Image_0", Lines(o[4]));
        Assert.Contains("LevelPointText \"2\"", Lines(o[7]));
        Assert.Contains("Image_0", Lines(o[7]));
    }

    [Fact]
    public void ModeButtonsAreIgnoredWhileAClickIsPending()
    {
        // All three mode clicks come before the wait, so o[4] is the look; the 28-car garage and
        // no level panel mean only the first click took effect.
        var o = Play("click StartGameManager.QuickMatch\nclick StartGameManager.LevelMatch\nclick StartGameManager.BusMatch\nwait 1.1\nlook");
        var screen = Lines(o[4]);
        Assert.Contains("CarSumText \"28\"", screen);
        Assert.DoesNotContain("LevelPanel", screen);
    }

    [Fact]
    public void BackFromTheGarageShowsTheMenu()
    {
        // o[4] expects the menu with Car_1 again even after NextCar, and o[5] the camera back at
        // its menu position.
        var o = Play("click StartGameManager.QuickMatch\nwait 1.1\nclick Garage.NextCar\nclick StartGameManager.BackStart\nlook\nlook Main Camera");
        var screen = Lines(o[4]);
        Assert.Contains("StartPanel", screen);
        Assert.DoesNotContain("GaragePanel", screen);
        Assert.Contains("Car_1", screen);
        Assert.Contains("position=(0.00, 2.00, -8.00)", o[5]);
    }

    [Fact]
    public void SettingsAreSavedAndAppliedInTheRace()
    {
        // Actions 0 to 3 toggle sound, look, and toggle shadow and damage; touchQuickRace takes 4
        // to 8, and the two race looks are the last two sections.
        var o = Play("click SettingManager.CheckSound\nlook\nclick SettingManager.CheckShadow\nclick SettingManager.CheckDamage\n" + touchQuickRace + "look\nlook Car_1(Clone)");
        Assert.StartsWith("StartGame volume=0", o[1]);
        var race = Lines(o[o.Length - 2]);
        Assert.StartsWith("MainGame volume=0", race[0]);
        Assert.Contains("TouchControl", race);
        Assert.DoesNotContain("AccControl", race);
        Assert.Contains("LightNoShadow", race);
        Assert.DoesNotContain("LightShadow", race);
        Assert.DoesNotContain("ModifButton", race);
        Assert.Contains("VehicleDamage isModif=False enabled=False", o.Last());
    }

    [Fact]
    public void RateOpensTheStoreAndHidesThePanel()
    {
        var o = Play("click StartGameManager.RateToUs\nlook");
        Assert.StartsWith("OpenURL: https://", o[0]);
        Assert.DoesNotContain("RatePanel", Lines(o[1]));
    }

    [Theory]
    [InlineData("click StartGameManager.QuickMatch\nwait 1.1\nclick Garage.NextCar\n", "Car_2(Clone)", "AllCarLevel", true)]
    [InlineData("click StartGameManager.BusMatch\nwait 1.1\n", "Bus_1(Clone)", "BusLevel", true)]
    [InlineData("click StartGameManager.LevelMatch\nwait 1.1\nclick StartGameManager.NextLevel\nclick StartGameManager.LevelNextGarage\n", "Car_1(Clone)", "Level_1", false)]
    public void StartRaceLoadsTheChosenCarAndLevel(string garage, string car, string level, bool radar)
    {
        // The first look, 0.02 seconds after StartRace, expects loading at 0%; the second,
        // o.Length - 2, the race scene; radar is true only for the two non-level modes.
        var o = Play(garage + "click StartGameManager.StartRace\nwait 0.02\nlook\nwait 0.02\nlook\nlook Main Camera");
        Assert.Contains("ProgressText \"0%\"", Lines(o[o.Length - 4]));
        var race = Lines(o[o.Length - 2]);
        Assert.Equal("MainGame volume=1 timeScale=1", race[0]);
        Assert.Contains(car, race);
        Assert.Contains(level, race);
        Assert.Equal(radar, race.Contains("Arrow"));
        Assert.Equal(radar, race.Contains("Distance"));
        Assert.Contains("VehicleCameraController target=LookAt", o.Last());
    }

    [Fact]
    public void HudShowsSpeedClockAndDistance()
    {
        var o = Play(touchQuickRace + "look\npress Btn_Accel\nwait 2\nlook\nwait 60\nlook");
        // o[5] is the look before driving, o[8] after two seconds of held accelerate and o[10]
        // after sixty more seconds.
        Assert.Contains("DistanceText \"208\"", Lines(o[5]));
        var driving = Lines(o[8]);
        Assert.Contains("SpeedText \"45\"", driving);
        Assert.Contains("SecondText \"00\"", driving);
        Assert.Contains("MinText \"02\"", driving);
        Assert.Contains("DistanceText \"199\"", driving);
        Assert.Contains("SecondText \"01\"", Lines(o[10]));
        Assert.Contains("MinText \"02\"", Lines(o[10]));
    }

    [Fact]
    public void TouchButtonsDriveWhileHeld()
    {
        // o[8] is the car after both buttons are held one second, o[11] after both are released.
        var o = Play(touchQuickRace + "press Btn_Back\npress Btn_Left\nwait 1\nlook Car_1(Clone)\nrelease Btn_Back\nrelease Btn_Left\nlook Car_1(Clone)");
        Assert.Contains("isAccel=False isBack=True isLeft=True isRight=False", o[8]);
        Assert.Contains("angles=(0.00, 314.10, 0.00)", o[8]);
        Assert.Contains("isAccel=False isBack=False isLeft=False isRight=False", o[11]);
    }

    [Fact]
    public void PauseStopsTheClockAndBackReturnsToTheMenu()
    {
        var o = Play(touchQuickRace + "wait 2\nclick GameController.GamePause\nwait 2\nlook\nclick GameController.GameRemuse\nlook\nclick GameController.BackStartGame\nwait 0.02\nlook\nwait 0.02\nlook");
        // GamePause is o[6], the paused look o[8], GameRemuse o[9], its look o[10], and the looks
        // after BackStartGame o[13] and o[15]; the clock still reads 02 after two paused seconds.
        Assert.Contains("ADSManager: the ad service would show an interstitial ad", o[6]);
        var paused = Lines(o[8]);
        Assert.Equal("MainGame volume=0 timeScale=0", paused[0]);
        Assert.Contains("PausePanel", paused);
        Assert.Contains("MinText \"02\"", paused);
        Assert.Contains("ADSManager: the ad service would load an interstitial ad", o[9]);
        Assert.Equal("MainGame volume=1 timeScale=1", Lines(o[10])[0]);
        Assert.DoesNotContain("PausePanel", Lines(o[10]));
        Assert.StartsWith("Loading", o[13]);
        Assert.StartsWith("StartGame", o[15]);
    }

    [Theory]
    [InlineData("QuickMatch", "Car_1(Clone) active position=(0.00, 1.50, 20.40) angles=(0.00, 0.00, 0.00)")]
    [InlineData("BusMatch", "Bus_1(Clone) active position=(0.00, 0.50, 0.00) angles=(0.00, 0.00, 0.00)")]
    public void ResetFadesThenPlacesTheCarByMode(string mode, string placed)
    {
        // The first word of the expected line is the vehicle's object name, used for the final
        // look.
        var player = placed.Split(' ')[0];
        // ResetPlayer is o[9]; the look 0.5 seconds later (o[11]) catches the fade midway and
        // o[13], 2.1 seconds later, the placed vehicle.
        var o = Play(TouchRace(mode) + "press Btn_Accel\nwait 2\nrelease Btn_Accel\nwait 2\nclick GameController.ResetPlayer\nwait 0.5\nlook\nwait 1.6\nlook " + player);
        Assert.Contains("ResetImage alpha=0.52", Lines(o[11]));
        Assert.StartsWith(placed, o[13]);
    }

    [Fact]
    public void DeathZoneResetsThePlayerAndDestroysOthers()
    {
        // o.Length - 3 is the player look 2.1 seconds after the first DeathZone entry; after the
        // entry that names Traffic, the final look expects no Traffic left.
        var o = Play(touchQuickRace + "press Btn_Accel\nwait 2\nrelease Btn_Accel\nwait 2\nenter DeathZone\nwait 2.1\nlook Car_1(Clone)\nenter DeathZone Traffic\nlook");
        Assert.StartsWith("Car_1(Clone) active position=(0.00, 0.50, 0.00)", o[o.Length - 3]);
        Assert.DoesNotContain("Traffic", Lines(o.Last()));
    }

    [Fact]
    public void CheckpointsOpenTheFinishAndItsTimeIsSavedForTheLevel()
    {
        // LevelRace with one NextLevel races a three-checkpoint level in actions 0 to 5, so looks
        // are o[8] after two checkpoints, o[10] after three and o[14] after the finish; o[19],
        // o[21] and o[23] show the saved times of the first three levels.
        var o = Play(LevelRace("click StartGameManager.NextLevel\n")
            + "enter Checkpoint_1\nenter Checkpoint_2\nlook\nenter Checkpoint_3\nlook\nwait 1\nenter Finish\nwait 2.1\nlook\n"
            + "click GameController.BackStartGame\nwait 0.1\nclick StartGameManager.LevelMatch\nwait 1.1\nlook\nclick StartGameManager.NextLevel\nlook\nclick StartGameManager.NextLevel\nlook");
        var two = Lines(o[8]);
        Assert.Contains("PointSumText \"3\"", two);
        Assert.Contains("CurrentPointText \"2\"", two);
        Assert.DoesNotContain("Finish", two);
        var three = Lines(o[10]);
        Assert.Contains("CurrentPointText \"3\"", three);
        Assert.Contains("Finish", three);
        Assert.Contains("Level Complete!!!", o[12]);
        Assert.Contains("GameCompleteText \"00:01\"", Lines(o[14]));
        Assert.Contains("LevelTimeText \"00:00\"", Lines(o[19]));
        Assert.Contains("LevelTimeText \"00:01\"", Lines(o[21]));
        Assert.Contains("LevelTimeText \"00:00\"", Lines(o[23]));
    }

    [Fact]
    public void QuickMatchFinishShowsItsTimeAndKeepsTheLevelRecords()
    {
        // Finish is entered at o[6] after one second; the first level's time still reading 00:00
        // means a quick match finish leaves level records as they were.
        var o = Play(touchQuickRace + "wait 1\nenter Finish\nwait 2.1\nlook\nclick GameController.BackStartGame\nwait 0.1\nclick StartGameManager.LevelMatch\nwait 1.1\nlook LevelTimeText");
        Assert.Contains("GameCompleteText \"00:01\"", Lines(o[8]));
        Assert.Contains("text=\"00:00\"", o.Last());
    }

    [Fact]
    public void LevelDeathReturnsToTheLastCheckpointAndOthersCountNothing()
    {
        // levelRace takes actions 0 to 4; o[8] expects z 40 after dying past Checkpoint_1, and the
        // last look expects the counter still at 1 and Checkpoint_2 still present when RepairZone
        // is named in the entry.
        var o = Play(levelRace + "enter Checkpoint_1\nenter DeathZone\nwait 2.1\nlook Car_1(Clone)\nenter Checkpoint_2 RepairZone\nenter DeathZone RepairZone\nlook");
        Assert.StartsWith("Car_1(Clone) active position=(0.00, 0.50, 40.00)", o[8]);
        var screen = Lines(o.Last());
        Assert.Contains("CurrentPointText \"1\"", screen);
        Assert.Contains("Checkpoint_2", screen);
        Assert.DoesNotContain("RepairZone", screen);
    }

    [Fact]
    public void RepairLastsOneSecondFromTheButtonAndWhileInsideTheZone()
    {
        // o[6] and o[8] bracket the button's one second of repair; o[10] and o[12] are inside the
        // zone and after leaving it.
        var o = Play(touchQuickRace + "click GameController.ModifVehicle\nlook Car_1(Clone)\nwait 1.1\nlook Car_1(Clone)\nenter RepairZone\nlook Car_1(Clone)\nexit RepairZone\nlook Car_1(Clone)");
        Assert.Contains("VehicleDamage isModif=True", o[6]);
        Assert.Contains("VehicleDamage isModif=False", o[8]);
        Assert.Contains("VehicleDamage isModif=True", o[10]);
        Assert.Contains("VehicleDamage isModif=False", o[12]);
    }

    [Theory]
    [InlineData("QuickMatch")]
    [InlineData("BusMatch")]
    public void RadarArrowPointsAtTheTarget(string mode)
    {
        // o[5] is before driving and o[9] after two seconds of accelerating and steering right;
        // both modes expect the same arrow values.
        var o = Play(TouchRace(mode) + "look Arrow\npress Btn_Accel\npress Btn_Right\nwait 2\nlook Arrow");
        Assert.Contains("position=(0.00, 5.28, -0.90) angles=(1.31, 16.63, 0.00)", o[5]);
        Assert.Contains("position=(8.54, 5.28, 3.86) angles=(1.35, 14.70, 0.00)", o[9]);
    }

    [Fact]
    public void ProgressPanelShowsAndHides()
    {
        // o[6] is the look after ShowProgress and o[8] after HideProgress.
        var o = Play(touchQuickRace + "click GameController.ShowProgress\nlook\nclick GameController.HideProgress\nlook");
        Assert.Contains("ProgressImage alpha=1", Lines(o[6]));
        Assert.DoesNotContain("ProgressPanel", Lines(o[8]));
    }

    [Fact]
    public void LevelPanelResetLoadsTheFirstLevelAgain()
    {
        // The first race picks the third level with two NextLevel clicks; levelRace then reopens
        // the panel without NextLevel, and Level_0 means the selection starts over at the first
        // level.
        var o = Play(LevelRace("click StartGameManager.NextLevel\nclick StartGameManager.NextLevel\n")
            + "click GameController.BackStartGame\nwait 0.1\n" + levelRace + "look");
        var race = Lines(o.Last());
        Assert.Contains("Level_0", race);
        Assert.DoesNotContain("Level_2", race);
    }
}
