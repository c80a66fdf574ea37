/*
 * Feeds one HUD element per component with live race data chosen by infoType. Start caches the
 * player car's components, the Race_Manager and this object's Image or Text, but only once
 * GameManager reports the player initialized, and Update retries Start every frame until that
 * succeeds. Each frame, the selected case writes a number into the Text, sets an Image's fill or
 * visibility, or shows or hides a GameObject, mostly skipping when the needed component is absent.
 */
using UnityEngine;
using UnityEngine.UI;
using RacingGameKit;
using RacingGameKit.RGKCar;
using RacingGameKit.RGKCar.CarControllers;
using CnControls;

/// <summary>
/// Picks which value a GetInfo component shows; PlayerFinishPoistion and TotalRacers read
/// GameManager and Race_Manager rather than the car.
/// </summary>
public enum InfoTypes {
    Speed, Nitro, MaxTouched, IsAutoAcceleration, IsSteerArrows, IsSteerTilt,
    WrongWay, LapCount, TotalLaps, PlayerPosition, CheckPointTime, Speedx3,
    PlayerFinishPoistion, TotalRacers
};

public class GetInfo : MonoBehaviour {
    private bool IsHumanRacerInitialized;
    private GameObject Player;
    private RGKCar_Engine CarSetup;
    private Racer_Register RacerReg;
    private RGKCar_Nitro CarNitro;
    private RGKCar_UserControl CarUserControl;
    private Race_Manager raceManager;
    public InfoTypes infoType;
    /// <summary>
    /// Highest speed seen so far by this component, in the car's km value.
    /// </summary>
    private float max;
    private Image Img;
    private Text txt;

    /// <summary>
    /// GameManager.instace must already be set by its Awake; returning early leaves setup to a
    /// later Update.
    /// </summary>
    void Start() {
        if (!GameManager.instace.IsHumanRacerInitialized)
            return;
        Player = GameObject.FindGameObjectWithTag("Player");
        if (Player && !CarSetup)
            CarSetup = Player.GetComponent<RGKCar_Engine>();
        if (Player && !RacerReg)
            RacerReg = Player.GetComponent<Racer_Register>();
        if (Player && !CarNitro)
            CarNitro = Player.GetComponent<RGKCar_Nitro>();
        if (Player && !CarUserControl)
            CarUserControl = Player.GetComponent<RGKCar_UserControl>();
        if (!raceManager)
            raceManager = GameObject.FindObjectOfType<Race_Manager>();
        Img = GetComponent<Image>();
        txt = GetComponent<Text>();
        IsHumanRacerInitialized = true;
    }

    void Update() {
        if (!GameManager.instace.IsHumanRacerInitialized)
            return;
        if (!IsHumanRacerInitialized)
            Start();
        switch (infoType) {
            case InfoTypes.MaxTouched:
                if (CarSetup.SpeedAsKM > max)
                    max = CarSetup.SpeedAsKM;
                if (txt && CarSetup)
                    txt.text = ((int)(max) * 3).ToString();
                break;
            case InfoTypes.Speed:
                if (txt && CarSetup)
                    txt.text = ((int)CarSetup.SpeedAsKM).ToString();
                break;
            case InfoTypes.Speedx3:
                if (txt && CarSetup)
                    txt.text = ((int)CarSetup.SpeedAsKM * 3).ToString();
                break;
            case InfoTypes.Nitro:
                if (Img && CarNitro) {
                    // Fraction of nitro remaining, 0 to 1 while NitroLeft stays within NitroLevel.
                    Img.fillAmount = CarNitro.NitroLeft / CarNitro.NitroLevel;
                }
                break;
            case InfoTypes.WrongWay:
                if (RacerReg && Img) {
                    // The wrong-way image is visible only while the racer is going the wrong way.
                    Img.enabled = RacerReg.IsWrongWay;

                }

                break;
            case InfoTypes.IsAutoAcceleration:
                if (CarUserControl && Img) {
                    // Shows the image while auto throttle is off.
                    Img.enabled = !CarUserControl.AutoThrottle;
                }
                break;
            case InfoTypes.IsSteerArrows:
                if (CarUserControl && Img) {
                    // Shows the image while tilt steering is off.
                    Img.enabled = !CarUserControl.TiltSteer;
                }
                break;
            case InfoTypes.IsSteerTilt:
                if (CarUserControl) {
                    gameObject.SetActive(CarUserControl.TiltSteer);
                }
                break;
            case InfoTypes.LapCount:
                if (txt && RacerReg) {
                    txt.text = RacerReg.RacerDetail.RacerLap.ToString();
                }
                break;
            case InfoTypes.TotalLaps:
                // Lap total stops updating once the race is finished.
                if (txt && raceManager && !raceManager.IsRaceFinished) {
                    txt.text = raceManager.RaceLaps.ToString();
                }
                break;

            case InfoTypes.PlayerPosition:
                if (raceManager.RaceType == RaceTypeEnum.TimeAttack) {
                    // In time attack the parent object holding the position display is hidden.
                    transform.parent.gameObject.SetActive(false);
                }
                if (txt && RacerReg) {
                    txt.text = RacerReg.RacerDetail.RacerStanding.ToString();
                }
                break;

            case InfoTypes.PlayerFinishPoistion:
                if (txt) {
                    txt.text = GameManager.instace.PlayerPoistion.ToString();
                }
                break;

            case InfoTypes.TotalRacers:
                if (txt) {
                    txt.text = raceManager.RegisteredRacers.Count.ToString();
                }
                break;

            case InfoTypes.CheckPointTime:
                int temp_min = 0;
                int temp_sec = 0;
                if (raceManager && raceManager.RaceType == RaceTypeEnum.TimeAttack) {
                    if (txt) {
                        // Integer-divides the remaining checkpoint seconds: 125.8 gives 2 and 5,
                        // shown as Time Left: 2:5 without zero padding.
                        temp_min = (int)raceManager.TimeNextCheckPoint / 60;
                        temp_sec = (int)raceManager.TimeNextCheckPoint % 60;
                        print("sec: " + temp_sec);
                        txt.text = "Time Left: " + temp_min.ToString() + ":" + temp_sec.ToString();
                    }
                } else {
                    if (txt) {
                        // Outside time attack the countdown text is hidden.
                        txt.enabled = false;
                    }
                }
                break;
        }
    }
}
