/*
 * Drives the game end to end by passing text commands to Program.Execute and then checking named
 * scene objects, PlayerPrefs values and the lines the game writes to standard error. A command
 * line is a "click", "set", "key", "button", "touch" or "wait" step, and the step acts on objects
 * looked up by name. Every test begins with Open, which points Console.Error at this test's log,
 * resets the static Engine with Scenes.List and loads the menu scene. Open can then move on to the
 * race scene, and Race adds the intro's StartRace click on top of that. Engine, PlayerPrefs and
 * Console.Error are all process-wide, so the order of steps inside each test matters.
 */
using System;
using System.IO;
using System.Linq;
using NotObfuscatable;
using RacingGameKit;
using RacingGameKit.RGKCar;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the host does: the scenes from example/, frames and the host's commands.
/// </summary>
public class GameTests {
    /// <summary>
    /// Collects whatever the game writes to Console.Error; tests search it for "audio:", "ad
    /// request:" and "open url:" lines, and xUnit builds a new instance, so a new writer, for each
    /// test.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    // A fresh launch on the main menu; setup runs once the scene is built, before its first frame.
    // Scene 1 is then loaded from the menu, as the Go button does.
    void Open(int scene, Action setup = null) {
        // Redirecting before Reset and Load means output from the menu's first frames, such as the
        // menu music line, is already captured.
        Console.SetError(log);
        Engine.Reset(Scenes.List);
        Engine.Load(0);
        // For scene 1 the setup still runs while the menu is loaded, so it can only reach menu
        // objects or values that carry over through PlayerPrefs, such as SelectedLevelIndex, which
        // the race scene reads.
        setup?.Invoke();
        Run("wait 0.02");
        if (scene == 1) {
            // Loads the race scene directly instead of through the Go button, which waits ten
            // seconds before the race appears.
            SceneManager.LoadScene(1);
            Run("wait 0.04");
        }
    }

    // The race scene with the race started from the intro.
    void Race(Action setup = null) {
        Open(1, setup);
        // StartRace begins the countdown, and GamePlay shows within 0.02 seconds, so 0.05 leaves
        // each race test already past the countdown.
        Run("click GameManager StartRace", "wait 0.05");
    }

    /// <summary>
    /// Lines run in the order given and each "wait" advances time, so a "set" placed before a
    /// "wait" is in effect for the frames that wait covers.
    /// </summary>
    static void Run(params string[] lines) {
        foreach (var line in lines)
            Program.Execute(line);
    }

    /// <summary>
    /// Find returns null for a missing object, which the Go test relies on; Shown, Text and Get
    /// dereference that result and so throw for a missing name.
    /// </summary>
    static GameObject Obj(string name) => Engine.Find(name);
    /// <summary>
    /// activeInHierarchy is false for an active child under an inactive parent, so such objects
    /// count as hidden.
    /// </summary>
    static bool Shown(string name) => Obj(name).activeInHierarchy;
    static string Text(string name) => Obj(name).GetComponent<Text>().text;
    static T Get<T>(string name) => Obj(name).GetComponent<T>();

    // Finishes the race for the player in this place.
    static void Finish(int place) {
        // Both values are set before any frame runs, so the result logic sees the place and the
        // finished flag together; the 0.05 wait lets it react.
        Run("set Player Racer_Register RacerDetail.RacerStanding " + place, "set Player Racer_Register IsRacerFinished true", "wait 0.05");
    }

    // --- Main menu ---

    [Fact]
    public void MainMenuOpensOnTheSavedCar() {
        // Car 1 is saved as selected and 40 coins are on hand, so car 1 shows with its price of
        // 150, and because it is not owned there is no select button.
        Open(0, () => {
            PlayerPrefs.SetInt("SelectedPlayerCarIndex", 1);
            PlayerPrefs.SetInt("Currency", 40);
        });
        Assert.Contains("audio: play menuMusic", log.ToString());
        Assert.True(Shown("Car1(Clone)"));
        Assert.False(Shown("Car0(Clone)") || Shown("Car2(Clone)"));
        Assert.Equal("BUY FOR\n150", Text("buyCarText"));
        Assert.False(Shown("selectCarButton"));
        Assert.True(Shown("unlockCarsBtn") && Shown("unlockLevelsBtn"));
        Assert.False(Shown("Levels"));
        Assert.Equal("40", Text("currency"));

        // SoundsManager is still active after the direct load of the race scene.
        SceneManager.LoadScene(1);
        Run("wait 0.05");
        Assert.True(Shown("SoundsManager"));
    }

    /// <summary>
    /// From car 0 a step back wraps to car 2, priced at 500, and a step forward wraps to car 0
    /// again; car 0 is recorded as owned without any purchase.
    /// </summary>
    [Fact]
    public void CarBrowsingWrapsBothWaysAndAFreeCarIsOwned() {
        Open(0);
        Run("click MainMenuHandler NegativeCarIndex");
        Assert.True(Shown("Car2(Clone)"));
        Assert.Equal("BUY FOR\n500", Text("buyCarText"));
        Run("click MainMenuHandler PositiveCarIndex");
        Assert.True(Shown("Car0(Clone)"));
        Assert.Equal(1, PlayerPrefs.GetInt("Car0(Clone)Owned"));
        Assert.True(Shown("selectCarButton"));
    }

    [Fact]
    public void BuyingACarNeedsEnoughCurrency() {
        Open(0);
        // Currency starts at 0 here, so the first purchase of car 1 at 150 leaves it unowned; with
        // 200 coins the purchase leaves 200 − 150 = 50.
        Run("click MainMenuHandler PositiveCarIndex", "click MainMenuHandler BuyCar");
        Assert.True(Shown("buyCarButton"));
        Assert.Equal(0, PlayerPrefs.GetInt("Car1(Clone)Owned"));

        PlayerPrefs.SetInt("Currency", 200);
        Run("click MainMenuHandler BuyCar");
        Assert.Equal(50, PlayerPrefs.GetInt("Currency"));
        Assert.Equal(1, PlayerPrefs.GetInt("Car1(Clone)Owned"));
        Assert.True(Shown("selectCarButton"));
        Assert.False(Shown("buyCarButton"));
    }

    [Fact]
    public void ChoicesAreSaved() {
        Open(0);
        Run("click MainMenuHandler PositiveCarIndex", "click MainMenuHandler SelectCar", "click MainMenuHandler SelectMode 2",
            "click MainMenuHandler SelectTrack 1", "click MainMenuHandler SelectLevel 3");
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedPlayerCarIndex"));
        Assert.Equal(2, PlayerPrefs.GetInt("SelectedModeIndex"));
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedTrackIndex"));
        Assert.Equal(3, PlayerPrefs.GetInt("SelectedLevelIndex"));
    }

    /// <summary>
    /// A second EnableMenu on the menu that is already open closes it.
    /// </summary>
    [Fact]
    public void EnableMenuShowsOneMenuAndClosesAnOpenOne() {
        Open(0);
        Run("click MainMenuHandler EnableMenu Garage");
        Assert.True(Shown("Garage"));
        Assert.False(Shown("MainMenu"));
        Run("click MainMenuHandler EnableMenu Garage");
        Assert.False(Shown("Garage"));
    }

    [Fact]
    public void GoShowsLoadingThenTheRaceTenSecondsLater() {
        Open(0);
        Run("click MainMenuHandler SelectCarAndGo");
        Assert.True(Shown("loadingScreen"));
        // At 9.9 seconds the menu is still loaded and GameManager does not exist; by 10.1 seconds
        // the race scene has replaced it.
        Run("wait 9.9");
        Assert.Null(Obj("GameManager"));
        Run("wait 0.2");
        Assert.True(Shown("GameManager"));
    }

    [Fact]
    public void ExitDialogAndQuit() {
        Open(0);
        Run("click MainMenuHandler ExitMenu");
        Assert.True(Shown("ExitPanel"));
        Assert.Contains("ad request: " + MoPubAds._interstitialOnExit, log.ToString());
        Run("click MainMenuHandler OnClickNo");
        Assert.False(Shown("ExitPanel"));
        Run("click MainMenuHandler QuitGame");
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void StoreLinksAndButtonSoundsAreSent() {
        Open(0);
        Run("click MainMenuHandler Rate", "click MainMenuHandler MoreApps", "click MainMenuHandler ButtonClip");
        // With a clip argument ButtonClip plays that clip, while the parameterless command plays
        // buttonSound.
        MainMenuHandler.Instance.ButtonClip(new AudioClip { name = "hornSound" });
        Assert.Contains("open url: https://play.google.com/store/apps/details?id=" + Application.identifier, log.ToString());
        Assert.Contains("open url: https://play.google.com/store/apps/developer?id=" + Application.companyName, log.ToString());
        Assert.Contains("audio: one-shot buttonSound", log.ToString());
        Assert.Contains("audio: one-shot hornSound", log.ToString());
    }

    [Fact]
    public void UnlockingAllLevelsNeedsAPaidPurchase() {
        Open(0);
        // Pressing the unlock button alone changes nothing: UnlockedLevels stays 0, level 0 has no
        // lock and level 1 is locked.
        Run("click MainMenuHandler UnlockAllLevels", "click MainMenuHandler EnableMenu Levels");
        Assert.Equal(0, PlayerPrefs.GetInt("UnlockedLevels"));
        Assert.True(Shown("LevelLock1"));
        Assert.False(Shown("LevelLock0"));

        // Only a completed purchase unlocks all ten levels; unlockLevelsBtn stays visible until
        // the menu scene is loaded again.
        InApp_Manager.instance.PurchaseCompleted(InApp_Manager.UnlockAllLevels);
        Assert.DoesNotContain(Enumerable.Range(0, 10), i => Shown("LevelLock" + i));
        Assert.True(Shown("unlockLevelsBtn"));
        SceneManager.LoadScene(0);
        Run("wait 0.05");
        Assert.False(Shown("unlockLevelsBtn"));
    }

    [Fact]
    public void UnlockingAllCarsNeedsAPaidPurchase() {
        Open(0);
        Run("click MainMenuHandler UnLockAllCars", "click MainMenuHandler PositiveCarIndex");
        Assert.True(Shown("buyCarButton"));

        // After the purchase, car 1 shows as selectable and is saved as owned.
        InApp_Manager.instance.PurchaseCompleted(InApp_Manager.UnlockAllCars);
        Run("click MainMenuHandler PositiveCarIndex");
        Assert.True(Shown("selectCarButton"));
        Assert.Equal(1, PlayerPrefs.GetInt("Car1(Clone)Owned"));
    }

    [Fact]
    public void UnlockCarsButtonHidesOnlyWhenNoCarIsFlaggedLocked() {
        // Every car's unlocked flag is set before the first frame, so the menu decides that
        // button's visibility from these flags.
        Open(0, () => {
            foreach (var car in Get<PlayerCars>("PlayerCars").cars)
                car.unlocked = true;
        });
        Assert.False(Shown("unlockCarsBtn"));
    }

    // --- Race ---

    [Fact]
    public void RaceSceneOpensOnTheLevelsSkyWithTheIntro() {
        // Level index 4 selects the skybox named Sky4, and the race waits at the intro without
        // starting.
        Open(1, () => PlayerPrefs.SetInt("SelectedLevelIndex", 4));
        Assert.Equal("Sky4", RenderSettings.skybox.name);
        Assert.True(Shown("Intro"));
        Assert.Contains("audio: play gamePlayMusic", log.ToString());
        Assert.False(Get<Race_Manager>("RaceManager").IsRaceStarted);
    }

    [Fact]
    public void StartRaceShowsCountdownThenGamePlay() {
        Open(1);
        Run("click GameManager StartRace");
        var race = Get<Race_Manager>("RaceManager");
        Assert.True(race.IsRaceStarted);
        // Right after StartRace the countdown window is requested and neither Intro nor GamePlay
        // is shown; GamePlay and the Controls canvas come up 0.02 seconds later.
        Assert.True(race.GetComponent<RaceUIMobileSample>().ShowCountdownWindow);
        Assert.False(Shown("Intro") || Shown("GamePlay"));
        Run("wait 0.02");
        Assert.True(Shown("GamePlay"));
        Assert.True(Get<Canvas>("Controls").enabled);
    }

    [Fact]
    public void HudShowsEveryInfoType() {
        Race();
        // A speed of 25 m/s shows as 25 × 3.6 = 90, with 270 in the tripled readout and as the top
        // speed; NitroLeft 25 gives a fill of 0.25, and this scene has 3 laps and 3 racers.
        Run("set Player Rigidbody velocity 0,0,25", "set Player RGKCar_Nitro NitroLeft 25", "set Player Racer_Register IsWrongWay true",
            "set Player RGKCar_UserControl AutoThrottle true", "set Player Racer_Register RacerDetail.RacerLap 2",
            "set Player Racer_Register RacerDetail.RacerStanding 2", "wait 0.05");
        Assert.Equal("90", Text("Speed"));
        Assert.Equal("270", Text("Speedx3"));
        Assert.Equal("270", Text("MaxTouched"));
        Assert.Equal(0.25f, Get<Image>("Nitro").fillAmount);
        Assert.True(Get<Image>("WrongWay").enabled);
        Assert.False(Get<Image>("IsAutoAcceleration").enabled);
        Assert.True(Get<Image>("IsSteerArrows").enabled);
        Assert.False(Shown("IsSteerTilt"));
        Assert.Equal("2", Text("LapCount"));
        Assert.Equal("3", Text("TotalLaps"));
        Assert.Equal("2", Text("PlayerPosition"));
        Assert.False(Get<Text>("CheckPointTime").enabled);
        Assert.Equal("3", Text("TotalRacers"));
        Finish(2);
        Assert.Equal("2", Text("PlayerFinishPoistion"));
    }

    [Fact]
    public void TopSpeedTruncatesBeforeTriplingAndIsKept() {
        Race();
        // 27.9722 × 3.6 = 100.69992, which truncates to 100 and triples to 300, whereas rounding
        // would give 303; a later speed of 1 m/s leaves the 300 unchanged.
        Run("set Player Rigidbody velocity 27.9722,0,0", "wait 0.05", "set Player Rigidbody velocity 1,0,0", "wait 0.05");
        Assert.Equal("300", Text("MaxTouched"));
    }

    [Fact]
    public void TimeAttackHudShowsTimeLeftAndHidesPosition() {
        Race();
        // 125.5 seconds splits into 2 minutes and 5 seconds with the fraction dropped and no zero
        // padding, and Time Attack hides the position box.
        Run("set RaceManager Race_Manager RaceType TimeAttack", "set RaceManager Race_Manager TimeNextCheckPoint 125.5", "wait 0.02");
        Assert.Equal("Time Left: 2:5", Text("CheckPointTime"));
        Assert.False(Shown("PlayerPositionBox"));
    }

    [Fact]
    public void TotalLapsStopRefreshingAfterTheFinish() {
        Race();
        // RaceLaps is changed after the finish, but the total keeps the 3 it showed before.
        Run("set RaceManager Race_Manager IsRaceFinished true", "set RaceManager Race_Manager RaceLaps 5", "wait 0.05");
        Assert.Equal("3", Text("TotalLaps"));
    }

    [Fact]
    public void PauseAndResume() {
        Race();
        var hud = Get<RaceUIMobileSample>("RaceManager");
        var audio = Get<RGKCar_CarAudioAdvanced>("Player");
        // Escape toggles the pause state: time scale 0, HUD disabled and car audio muted, and a
        // second press restores all three; the "button" input and the Resume click reach the same
        // states.
        Run("key escape", "wait 0.02");
        Assert.True(Shown("pause"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(hud.enabled);
        Assert.True(audio.Muted);
        Run("key escape", "wait 0.02");
        Assert.True(Shown("GamePlay"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(hud.enabled);
        Assert.False(audio.Muted);

        Run("button escape", "wait 0.02");
        Assert.True(Shown("pause"));
        Run("click GameManager Resume");
        Assert.True(Shown("GamePlay"));
    }


    [Fact]
    public void CircuitWonInFirstPlace() {
        Race();
        // Two seconds of race show as "0:0:2", and first place pays 180 coins, added to a balance
        // of 0.
        Run("wait 2", "set Player Racer_Register RacerDetail.RacerStanding 1",
            "set Player Racer_Register IsRacerFinished true", "wait 0.05");
        Assert.True(Shown("GameWin"));
        Assert.Equal("1st", Text("FinishPoistionTxt"));
        Assert.Equal("180", Text("FinishCoinsTxt"));
        Assert.Equal("0:0:2", Text("FinishTimeTxt"));
        Assert.Equal(180, PlayerPrefs.GetInt("Currency"));
        Assert.True(Get<RGKCar_CarAudioAdvanced>("Player").Muted);
        Assert.Contains("ad request: " + MoPubAds._interstitialOnGpEndId, log.ToString());

        // The result applies once, on every frame after the finish as well.
        Run("wait 0.1");
        // Further frames after the finish do not pay the 180 again.
        Assert.Equal(180, PlayerPrefs.GetInt("Currency"));

        // Escape does not pause after the finish, so the result screen stays.
        Run("key escape", "wait 0.02");
        Assert.True(Shown("GameWin"));
    }

    /// <summary>
    /// In Circuit, third place still wins and fourth loses, and in LapKnockout second place loses;
    /// a loss shows "00" coins.
    /// </summary>
    [Theory]
    [InlineData(RaceTypeEnum.Circuit, 3, true)]
    [InlineData(RaceTypeEnum.Circuit, 4, false)]
    [InlineData(RaceTypeEnum.LapKnockout, 2, false)]
    public void PlaceDecidesTheResult(RaceTypeEnum type, int place, bool won) {
        Race();
        Run("set RaceManager Race_Manager RaceType " + type);
        Finish(place);
        Assert.Equal(won, Shown("GameWin"));
        Assert.Equal(!won, Shown("GameOver"));
        Assert.Equal(won ? "60" : "00", Text(won ? "FinishCoinsTxt" : "FinishCoinsTxtOnFailTxt"));
    }

    [Fact]
    public void TimeAttackIsLostWhenTheCheckpointTimeRunsOut() {
        Race();
        // A checkpoint time of 0.05 runs out within the 0.1 wait, and the loss pays nothing.
        Run("set RaceManager Race_Manager RaceType TimeAttack", "set RaceManager Race_Manager TimeNextCheckPoint 0.05", "wait 0.1");
        Assert.True(Shown("GameOver"));
        Assert.Equal(0, PlayerPrefs.GetInt("Currency"));
    }

    [Fact]
    public void WinScreenSplitsTheTimeAndGivesCoinsByPlace() {
        Race();
        // 3725.4 seconds splits into 1 hour, 2 minutes and 5 seconds; together with the other
        // tests, places 1, 2 and 3 pay 180, 90 and 60, which is 180 divided by the place.
        Run("set RaceManager Race_Manager TimeTotal 3725.4");
        Finish(2);
        Assert.Equal("2nd", Text("FinishPoistionTxt"));
        Assert.Equal("90", Text("FinishCoinsTxt"));
        Assert.Equal("1:2:5", Text("FinishTimeTxt"));
    }

    /// <summary>
    /// Winning level 2 when 2 is the highest unlocked raises it to 3, while winning level 1 leaves
    /// it at 2.
    /// </summary>
    [Theory]
    [InlineData(2, 2, 3)]
    [InlineData(1, 2, 2)]
    public void WinningTheNewestLevelUnlocksTheNext(int level, int unlocked, int expected) {
        Race(() => {
            PlayerPrefs.SetInt("SelectedLevelIndex", level);
            PlayerPrefs.SetInt("UnlockedLevels", unlocked);
        });
        Finish(1);
        Assert.Equal(expected, PlayerPrefs.GetInt("UnlockedLevels"));
    }

    [Fact]
    public void MainMenuButtonGoesBackToTheMenu() {
        Race();
        Finish(1);
        // The Loading object shows first, and the menu music line must be the last thing logged
        // after the menu is back.
        Run("click GameManager MainMenu");
        Assert.True(Shown("Loading"));
        Run("wait 0.05");
        Assert.True(Shown("MainMenuHandler"));
        Assert.True(Shown("MainMenu"));
        Assert.EndsWith("audio: play menuMusic" + Environment.NewLine, log.ToString());
    }

    [Fact]
    public void RestartSkipsTheIntroAndStartsAfterAShortWait() {
        Race();
        // After Restart the intro is skipped and the race is not yet started at 0.25 seconds but
        // is by 0.35, and the Restart pref is back to 0 once it starts.
        Run("key escape", "wait 0.02", "click GameManager Restart", "wait 0.25");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("Intro"));
        Assert.False(Get<Race_Manager>("RaceManager").IsRaceStarted);
        Run("wait 0.1");
        Assert.True(Get<Race_Manager>("RaceManager").IsRaceStarted);
        Assert.Equal(0, PlayerPrefs.GetInt("Restart"));

        // Quitting before the restarted race starts clears the flag too.
        Run("click GameManager Restart", "wait 0.05");
        Application.Quit();
        Assert.Equal(0, PlayerPrefs.GetInt("Restart"));
    }

    [Theory]
    [InlineData(9, 10)]
    [InlineData(10, 10)]
    public void NextAdvancesTheLevelAndOpensLevelsOnce(int level, int expected) {
        // Next moves from level 9 to 10 but stays at 10 when already there, and it opens Levels
        // only on the first menu load that follows.
        Race(() => PlayerPrefs.SetInt("SelectedLevelIndex", level));
        Finish(1);
        Run("click GameManager Next", "wait 0.05");
        Assert.Equal(expected, PlayerPrefs.GetInt("SelectedLevelIndex"));
        Assert.True(Shown("Levels"));
        SceneManager.LoadScene(0);
        Run("wait 0.05");
        Assert.False(Shown("Levels"));
    }

    [Fact]
    public void EnablePanelAndButtonClipAfterTheRace() {
        Race();
        Finish(1);
        // Opening a panel hides GameWin and disables the Controls canvas.
        Run("click GameManager EnablePanel Settings", "click GameManager ButtonClip");
        Assert.True(Shown("Settings"));
        Assert.False(Shown("GameWin"));
        Assert.False(Get<Canvas>("Controls").enabled);
        Assert.Contains("audio: one-shot buttonSound", log.ToString());
    }

    // --- Stunt ramp ---

    [Fact]
    public void RampRollsTheCarThenRestoresTheAssist() {
        Race();
        var car = Obj("Player").transform;
        var assist = Get<StraightenAssist>("Player");
        // The car enters with 20 degrees of pitch at 25 m/s; one second after exiting the ramp the
        // assist is off and the roll is at least 20 degrees away from level.
        Run("set Player Transform rotation 20,90,0", "set Player Rigidbody velocity 25,0,0",
            "touch RampEnter OnTriggerEnter Player", "touch RampExit OnTriggerExit Player", "wait 1");
        Assert.False(assist.enabled || assist.AllowAssist);
        Assert.InRange(car.rotation.eulerAngles.z, 20, 340);

        // At 2.5 seconds after the exit the assist is fully restored.
        Run("wait 1.5");
        Assert.True(assist.enabled && assist.AllowAssist);
        // Told by StuntPerformed: upright at once, heading kept.
        Assert.InRange((car.rotation.eulerAngles.x + 180) % 360, 179.9f, 180.1f);
        Assert.InRange(car.rotation.eulerAngles.y, 89.9f, 90.1f);
    }

    [Fact]
    public void RampEnteredWithoutExitRestoresTheAssist() {
        Race();
        var stunt = Get<PerformStunt>("Ramp");
        var assist = Get<StraightenAssist>("Player");
        // Only the Player's entry sets the ramp's rigidbody, and the Wall's later entry does not
        // replace it; the assist stays off at 0.3 seconds and is back by 0.6 seconds with Entered
        // cleared, even though no exit occurred.
        Run("touch RampEnter OnTriggerEnter Player", "touch RampEnter OnTriggerEnter Wall", "wait 0.3");
        Assert.Same(Get<Rigidbody>("Player"), stunt.rb);
        Assert.False(assist.enabled);
        Run("wait 0.3");
        Assert.True(assist.enabled && assist.AllowAssist);
        Assert.False(stunt.Entered);
    }

    // --- Car recovery ---

    [Fact]
    public void WrongWayRecoversTheCarAndBlinksIt() {
        Race();
        var body = Obj("Body");
        // With the wrong-way flag set, the car still has its velocity at 2.9 seconds, but by 3.1
        // seconds the recovery has zeroed it, kept the 90-degree heading and hidden Body.
        Run("set Player Transform rotation 0,90,60", "set Player Rigidbody velocity 0,0,5", "set Player Racer_Register IsWrongWay true", "wait 2.9");
        Assert.Equal(5, Get<Rigidbody>("Player").velocity.z);
        Run("wait 0.2");
        Assert.Equal(0, Get<Rigidbody>("Player").velocity.z);
        Assert.InRange(Obj("Player").transform.rotation.eulerAngles.y, 89.9f, 90.1f);
        Assert.False(body.activeSelf);
        // Body is visible again two seconds later and stays visible.
        Run("wait 2");
        Assert.True(body.activeSelf);
        Run("wait 0.1");
        Assert.True(body.activeSelf);
    }

    [Fact]
    public void RecoveryTimerRules() {
        Race();
        var rb = Get<Rigidbody>("Player");
        // Leaving the wall stops the timer.
        Run("set Player ResetCar wallStuckTime 1", "touch Player OnCollisionStay Wall", "wait 0.8",
            "touch Player OnCollisionExit Wall", "set Player Rigidbody velocity 0,0,5", "wait 1");
        Assert.Equal(5, rb.velocity.z);
        Run("touch Player OnCollisionStay Wall", "wait 1.1");
        Assert.Equal(0, rb.velocity.z);
        // Wrong way beats the wall: its longer wait applies.
        Run("set Player Rigidbody velocity 0,0,5", "set Player Racer_Register IsWrongWay true", "wait 2");
        Assert.Equal(5, rb.velocity.z);
        Run("wait 1.1");
        Assert.Equal(0, rb.velocity.z);
        // The timer restarts after a recovery.
        Run("set Player Rigidbody velocity 0,0,5", "wait 2.5");
        Assert.Equal(5, rb.velocity.z);
    }
}
