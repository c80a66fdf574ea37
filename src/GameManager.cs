/*
 * Runs the race scene's screens and results on top of a racing kit's Race_Manager. Awake publishes
 * the instance and picks the skybox from the saved level index, and Start caches the player car's
 * components and, after a restart, skips the intro. Each frame after the race starts, it shows the
 * gameplay panel, watches the player's finish flag and toggles pause on Escape. On finish, the
 * race type picks the win or lose panel, and a win updates saved unlocks, coins and time through
 * PlayerPrefs keys that also carry the restart flag across scene loads.
 */
using CnControls;
using UnityEngine;
using RacingGameKit;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using RacingGameKit.RGKCar;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake; GetInfo reads IsHumanRacerInitialized and PlayerPoistion through it, so a
    /// scene should hold only one GameManager.
    /// </summary>
    public static GameManager instace;
    [Header("UI Panels")]
    public GameObject GameOver;
    public GameObject GameWin;
    public GameObject pause;
    public GameObject GamePlay;
    public GameObject Loading;
    public GameObject Settings;
    public GameObject Intro;
    public Canvas Controls;
    [Space(5)]
    [Header("Win UI")]
    public Text FinishPoistionTxt;
    public Text FinishCoinsTxt;
    public Text FinishTimeTxt;
    [Space(5)]
    [Header("Lost UI")]
    public Text FinishPoistionOnFailTxt;
    public Text FinishCoinsTxtOnFailTxt;
    public Text FinishTimeOnFailTxt;
    [Space(5)]
    [Header("Skyboxes")]
    public Material[] Skys;
    [Space(5)]
    [Header("Finish Particles")]
    public GameObject[] FinishParticles;
    public bool IsHumanRacerInitialized;
    private GameObject Player;
    private RGKCar_Engine CarSetup;
    private Racer_Register RacerReg;
    private RGKCar_Nitro CarNitro;
    public RGKCar_CarAudioAdvanced CarAudio;
    private RacingGameKit.RGKCar.CarControllers.RGKCar_UserControl CarUserControl;
    private Race_Manager raceManager;
    private bool PausePressed;
    private bool RaceStartedCheck;
    public int PlayerPoistion;
    public bool FinishPushed;

    /// <summary>
    /// Hides all seven panels first and only then shows the requested one, so passing any of them
    /// works; the touch controls canvas is enabled only while the gameplay panel is active.
    /// </summary>
    public void EnablePanel(GameObject Active) {
        GameOver.SetActive(false);
        GameWin.SetActive(false);
        pause.SetActive(false);
        GamePlay.SetActive(false);
        Settings.SetActive(false);
        Loading.SetActive(false);
        Intro.SetActive(false);
        Active.SetActive(true);
        Controls.enabled = GamePlay.activeInHierarchy;
    }
    void Awake() {
        instace = this;
        // Skys needs an entry for every level index stored under SelectedLevelIndex, which
        // defaults to 0.
        RenderSettings.skybox = Skys[PlayerPrefs.GetInt("SelectedLevelIndex", 0)];
    }

    /// <summary>
    /// Finds the car tagged Player and caches only components not cached yet; each lookup is
    /// skipped when no such car exists, yet the flag is still set.
    /// </summary>
    public void InitPlayer() {
        Player = GameObject.FindGameObjectWithTag("Player");
        if (Player && !CarSetup)
            CarSetup = Player.GetComponent<RGKCar_Engine>();
        if (Player && !RacerReg)
            RacerReg = Player.GetComponent<Racer_Register>();
        if (Player && !CarNitro)
            CarNitro = Player.GetComponent<RGKCar_Nitro>();
        if (Player && !CarUserControl)
            CarUserControl = Player.GetComponent<RacingGameKit.RGKCar.CarControllers.RGKCar_UserControl>();
        if (Player && !CarAudio)
            CarAudio = Player.GetComponent<RGKCar_CarAudioAdvanced>();
        if (!raceManager)
            raceManager = GameObject.FindObjectOfType<Race_Manager>();
        IsHumanRacerInitialized = true;
    }

    void Start() {
        InitPlayer();
        // Restart stores 1 before reloading, so the reloaded scene skips the intro and starts the
        // race after 0.3 seconds of scaled time, which elapses because Restart resets timeScale to
        // 1.
        if (PlayerPrefs.GetInt("Restart") == 1) {
            Intro.SetActive(false);
            Invoke("InitRaceOnRestart", .3f);
        }
        SoundsManager.Instance.ToGamePlay();
    }
    public void InitRaceOnRestart() {
        StartRace();
    }

    void OnApplicationQuit() {
        // Clears the restart flag so the next launch shows the intro again.
        PlayerPrefs.SetInt("Restart", 0);
    }

    /// <summary>
    /// Clears the pause timescale and the restart flag, and has the race UI show its countdown.
    /// </summary>
    public void StartRace() {
        Time.timeScale = 1f;
        raceManager.StartRace();
        raceManager.GetComponent<RaceUIMobileSample>().ShowCountdownWindow = true;
        Intro.SetActive(false);
        PlayerPrefs.SetInt("Restart", 0);
    }

    void Update() {
        if (!raceManager.IsRaceStarted)
            return;

        // RaceStartedCheck makes the switch to the gameplay panel happen on the first started
        // frame only.
        if (raceManager.IsRaceStarted && !RaceStartedCheck) {
            EnablePanel(GamePlay);
            RaceStartedCheck = true;
        }
        // Runs every frame once the player has finished; FinishPushed inside RaceIsFinished lets
        // only the first call take effect.
        if (IsHumanRacerInitialized && RacerReg && RacerReg.IsRacerFinished)
            RaceIsFinished();

        // Escape toggles between pause and resume until the race is finished, so the result
        // screen stays. Update still runs at timeScale 0, so Escape also resumes.
        if (!PausePressed && !FinishPushed) {
            if (Input.GetKeyDown("escape") || CnInputManager.GetButtonDown("escape")) {
                PausePressed = true;
                Paused();
            }
        } else if (PausePressed) {
            if (Input.GetKeyDown("escape") || CnInputManager.GetButtonDown("escape")) {
                Resume();
                PausePressed = false;
            }
        }
    }

    public void RaceIsFinished() {
        if (FinishPushed) return;
        // Standing is clamped to 1..100 for display and coins, so a standing of 0 shows as 1.
        PlayerPoistion = (int)RacerReg.RacerDetail.RacerStanding;
        PlayerPoistion = Mathf.Clamp(PlayerPoistion, 1, 100);
        
        switch (raceManager.RaceType) {
            case RaceTypeEnum.Circuit:
                print("pos: " + RacerReg.RacerDetail.RacerStanding);
                // Circuit: a finish in the top three wins, e.g. standing 3 wins and 4 loses.
                if (RacerReg.RacerDetail.RacerStanding > 3) {
                    OnGameLost();
                } else {
                    OnGameWin();
                }
                break;
            case RaceTypeEnum.TimeAttack:
                // Time attack: the finish counts as lost when the checkpoint countdown has run
                // out.
                if (raceManager.TimeNextCheckPoint <= 0) {
                    OnGameLost();
                } else {
                    OnGameWin();
                }
                break;
            case RaceTypeEnum.LapKnockout:
                // Lap knockout: only first place wins.
                if (RacerReg.RacerDetail.RacerStanding > 1)
                    OnGameLost();
                else
                    OnGameWin();
                break;
        }
        if (CarAudio) {
            CarAudio.MuteAudio(true);
        } else {
            Debug.LogError("No Audio found!");
        }
        FinishPushed = true;
    }

    public void OnGameLost() {
        FinishPoistionOnFailTxt.text = PlayerPoistion.ToString();
        FinishPoistionOnFailTxt.color = Color.green;

        if (FinishCoinsTxtOnFailTxt)
            FinishCoinsTxtOnFailTxt.text = "00";
        if (FinishTimeOnFailTxt)
            FinishTimeOnFailTxt.text = raceManager.TimeTotal.ToString();
        EnablePanel(GameOver);
        MoPubAds.showAd(MoPubAds._interstitialOnGpEndId);
    }

    
    public void OnGameWin() {
        // Only positions 1 to 3 get a suffix; any other position leaves the text as it was.
        if (PlayerPoistion == 1) {
            FinishPoistionTxt.text = PlayerPoistion.ToString() + "st";
        } else if (PlayerPoistion == 2) {
            FinishPoistionTxt.text = PlayerPoistion.ToString() + "nd";
        } else if (PlayerPoistion == 3) {
            FinishPoistionTxt.text = PlayerPoistion.ToString() + "rd";
        }
        FinishPoistionTxt.color = Color.green;

        // Unlocks one more level only when the level just won is the highest unlocked: index 2
        // with 2 unlocked raises it to 3, while replaying index 0 with 3 unlocked changes nothing.
        if ((PlayerPrefs.GetInt("SelectedLevelIndex", 0) + 1) > PlayerPrefs.GetInt("UnlockedLevels", 0)) {
            PlayerPrefs.SetInt("UnlockedLevels", PlayerPrefs.GetInt("UnlockedLevels", 0) + 1);
        }
        // Reward falls with position: 180 for 1st, 90 for 2nd, 60 for 3rd, 1 at 100th.
        int coins = 180 / Mathf.Clamp(PlayerPoistion, 1, 100);
        if (FinishCoinsTxt)
            FinishCoinsTxt.text = coins.ToString();
        float Totaltime = raceManager.TimeTotal;
        // Casts before dividing, so whole seconds are split: 3725.4 gives 1, 2 and 5, shown as
        // 1:2:5 without zero padding.
        int hours = (int)Totaltime / 3600;
        int minutes = (int)(Totaltime - 3600 * hours) / 60;
        int seconds = (int)(Totaltime - 3600 * hours - 60 * minutes);
        print(string.Empty);
        if (FinishTimeTxt)
            FinishTimeTxt.text = hours + ":" + minutes + ":" + seconds;
        PlayerPrefs.SetInt("Currency", PlayerPrefs.GetInt("Currency", 0) + coins);
        EnablePanel(GameWin);
        MoPubAds.showAd(MoPubAds._interstitialOnGpEndId);
    }

    public void Paused() {
        // Time scale 0 freezes physics and scaled-time timers while the pause panel is up.
        Time.timeScale = 0;
        if (CarAudio) {
            CarAudio.MuteAudio(true);
        } else {
            Debug.LogError("No Audio found!");
        }
        raceManager.GetComponent<RaceUIMobileSample>().enabled = false;
        EnablePanel(pause);
        MoPubAds.showAd(MoPubAds._interstitialOnSelectionId);
    }
    public void Resume() {
        Time.timeScale = 1;
        CarAudio.MuteAudio(false);
        raceManager.GetComponent<RaceUIMobileSample>().enabled = true;
        EnablePanel(GamePlay);
    }

    public void MainMenu() {
        EnablePanel(Loading);
        SoundsManager.Instance.ToMainMenu();
        SceneManager.LoadScene("MainMenu");
    }

    public void Restart() {
        // Saved before reloading so Start in the reloaded scene skips the intro.
        PlayerPrefs.SetInt("Restart", 1);
        Time.timeScale = 1;
        CarAudio.MuteAudio(false);
        EnablePanel(Loading);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void Next() {
        // Advances the saved level index only from 0 to 9, so it stops at 10; CalledByNext is
        // saved as 1 before MainMenu loads.
        if (PlayerPrefs.GetInt("SelectedLevelIndex", 0) < 10 &&
            PlayerPrefs.GetInt("SelectedLevelIndex", 0) >= 0)
            PlayerPrefs.SetInt("SelectedLevelIndex", PlayerPrefs.GetInt("SelectedLevelIndex", 0) + 1);
        EnablePanel(Loading);
        SoundsManager.Instance.ToMainMenu();
        PlayerPrefs.SetInt("CalledByNext", 1);
        SceneManager.LoadScene("MainMenu");
    }
    public void ButtonClip() {
        SoundsManager.Instance.PlayButtonSound();
    }


}
