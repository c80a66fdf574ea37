// The two scenes as their scene files would hold them: each object named after the field that holds it.
// Art is left out; materials and clips are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using NotObfuscatable;
using RacingGameKit;
using RacingGameKit.RGKCar;
using RacingGameKit.RGKCar.CarControllers;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
    /// <summary>
    /// An entry's position is its build index: Program loads 0 first, and SceneManager.LoadScene by
    /// name looks up that position.
    /// </summary>
    public static readonly List<(string name, Action build)> List = new List<(string, Action)> {
        ("MainMenu", MainMenu),
        ("FirstFinalTrack_RGK", FirstFinalTrack),
    };

    /// <summary>
    /// active sets only activeSelf. A child of an inactive parent still reports itself active but
    /// is skipped by frames and by Show.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true) {
        var go = new GameObject(name);
        // A null parent leaves the object as a scene root, which Load destroys on the next scene
        // change unless it is kept.
        go.transform.parent = parent?.transform;
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, GameObject parent) => Obj(name, parent).AddComponent<Text>();

    static void MainMenu() {
        var sounds = Obj("SoundsManager").AddComponent<SoundsManager>();
        // Both sources sit on one object; music is added first, so GetComponent<AudioSource> would
        // return it.
        sounds.music = sounds.gameObject.AddComponent<AudioSource>();
        sounds.effects = sounds.gameObject.AddComponent<AudioSource>();
        // The clips carry names only so the audio lines in the log show which one played.
        sounds.menuMusic = new AudioClip { name = "menuMusic" };
        sounds.gamePlayMusic = new AudioClip { name = "gamePlayMusic" };
        sounds.buttonSound = new AudioClip { name = "buttonSound" };
        // The showcase prefabs are not in the scene: they stay inactive.
        Obj("PlayerCars").AddComponent<PlayerCars>().cars = new[] { 0, 150, 500 }
            .Select((price, i) => new PlayerCars.PlayerCar { playerCarShowcase = Obj("Car" + i, null, false), price = price })
            .ToArray();
        var canvas = Obj("Canvas");
        var menu = Obj("MainMenuHandler").AddComponent<MainMenuHandler>();
        menu.carSpawnLocation = Obj("carSpawnLocation").transform;
        // The order matters: Menus[3] is Levels, which holds the level locks. Only the first menu
        // starts active.
        menu.Menus = new[] { Obj("MainMenu", canvas), Obj("Garage", canvas, false), Obj("Modes", canvas, false), Obj("Levels", canvas, false) };
        menu.loadingScreen = Obj("loadingScreen", canvas, false);
        menu.ExitPanel = Obj("ExitPanel", canvas, false);
        menu.currency = Label("currency", canvas);
        menu.buyCarButton = Obj("buyCarButton", canvas);
        // The label is a child of the buy button, so it shows and hides with it.
        Label("buyCarText", menu.buyCarButton);
        menu.selectCarButton = Obj("selectCarButton", canvas);
        menu.unlockCarsBtn = Obj("unlockCarsBtn", canvas);
        menu.unlockLevelsBtn = Obj("unlockLevelsBtn", canvas);
        // SliderMenu.Awake shows every lock whose index exceeds the UnlockedLevels pref. With no
        // pref set, LevelLock0 is hidden and locks 1–9 show.
        Obj("SliderMenu").AddComponent<SliderMenu>().levelLocks =
            Enumerable.Range(0, 10).Select(i => Obj("LevelLock" + i, menu.Menus[3])).ToArray();
    }

    static void FirstFinalTrack() {
        var canvas = Obj("Canvas");
        var game = Obj("GameManager").AddComponent<GameManager>();
        game.GameOver = Obj("GameOver", canvas, false);
        game.GameWin = Obj("GameWin", canvas, false);
        game.pause = Obj("pause", canvas, false);
        // Every panel starts hidden except Intro. Its labels, made children below, only print once
        // the panel is activated.
        game.GamePlay = Obj("GamePlay", canvas, false);
        game.Loading = Obj("Loading", canvas, false);
        game.Settings = Obj("Settings", canvas, false);
        game.Intro = Obj("Intro", canvas);
        // Controls is hidden by a disabled Canvas component, not an inactive object, so Show still
        // lists it.
        game.Controls = Obj("Controls", canvas).AddComponent<Canvas>();
        game.Controls.enabled = false;
        game.FinishPoistionTxt = Label("FinishPoistionTxt", game.GameWin);
        game.FinishCoinsTxt = Label("FinishCoinsTxt", game.GameWin);
        game.FinishTimeTxt = Label("FinishTimeTxt", game.GameWin);
        game.FinishPoistionOnFailTxt = Label("FinishPoistionOnFailTxt", game.GameOver);
        game.FinishCoinsTxtOnFailTxt = Label("FinishCoinsTxtOnFailTxt", game.GameOver);
        game.FinishTimeOnFailTxt = Label("FinishTimeOnFailTxt", game.GameOver);
        // One sky for every level index that Next can reach.
        game.Skys = Enumerable.Range(0, 11).Select(i => new Material { name = "Sky" + i }).ToArray();
        game.FinishParticles = new GameObject[0];

        var race = Obj("RaceManager").AddComponent<Race_Manager>();
        // RaceType stays at its default, Circuit, so the 60 s checkpoint countdown only runs if a
        // set command switches it to TimeAttack.
        race.RaceLaps = 3;
        race.TimeNextCheckPoint = 60;
        race.gameObject.AddComponent<RaceUIMobileSample>();

        var player = Obj("Player");
        // The tag is what FindGameObjectWithTag("Player") matches; the Rigidbody's velocity is
        // what SpeedAsKM reads.
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();
        player.AddComponent<Racer_Register>();
        player.AddComponent<RGKCar_Engine>();
        var nitro = player.AddComponent<RGKCar_Nitro>();
        nitro.NitroLeft = nitro.NitroLevel = 100;
        player.AddComponent<RGKCar_CarAudioAdvanced>();
        player.AddComponent<RGKCar_UserControl>();
        player.AddComponent<StraightenAssist>();
        player.AddComponent<CarResetEffect>().body = Obj("Body", player);
        player.AddComponent<ResetCar>();
        // Racers register in object creation order during the first frame's Awake pass, so
        // RegisteredRacers lists Player, Racer2, Racer3.
        Obj("Racer2").AddComponent<Racer_Register>();
        Obj("Racer3").AddComponent<Racer_Register>();

        var icons = new[] { InfoTypes.Nitro, InfoTypes.WrongWay, InfoTypes.IsAutoAcceleration, InfoTypes.IsSteerArrows, InfoTypes.IsSteerTilt };
        // Each InfoTypes value gets one HUD object named after it. PlayerPosition is wrapped in a
        // PlayerPositionBox and PlayerFinishPoistion sits under GameWin; the rest go under
        // GamePlay.
        foreach (var info in Enum.GetValues<InfoTypes>()) {
            var parent = info == InfoTypes.PlayerPosition ? Obj("PlayerPositionBox", game.GamePlay)
                : info == InfoTypes.PlayerFinishPoistion ? game.GameWin : game.GamePlay;
            var hud = Obj(info.ToString(), parent);
            hud.AddComponent<GetInfo>().infoType = info;
            // Values listed in icons get an Image, whose fill Show prints; the rest get a Text.
            if (icons.Contains(info))
                hud.AddComponent<Image>();
            else
                hud.AddComponent<Text>();
        }

        var ramp = Obj("Ramp");
        ramp.AddComponent<PerformStunt>();
        // The enter and exit triggers are children of the ramp, so touch commands name RampEnter
        // or RampExit.
        Obj("RampEnter", ramp).AddComponent<EnterStunt>();
        Obj("RampExit", ramp).AddComponent<ExitStunt>();
        var wall = Obj("Wall");
        wall.tag = "Wall";
        // The collider makes Wall usable as the other object in a touch command.
        wall.AddComponent<Collider>();
    }
}
