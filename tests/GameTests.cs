using System;
using System.IO;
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
    readonly StringWriter log = new StringWriter();

    // A fresh launch on the main menu; setup runs once the scene is built, before its first frame.
    // Scene 1 is then loaded from the menu, as the Go button does.
    void Open(int scene, Action setup = null) {
        Console.SetError(log);
        Engine.Reset(Scenes.List);
        Engine.Load(0);
        setup?.Invoke();
        Run("wait 0.02");
        if (scene == 1) {
            SceneManager.LoadScene(1);
            Run("wait 0.04");
        }
    }

    // The race scene with the race started from the intro.
    void Race(Action setup = null) {
        Open(1, setup);
        Run("click GameManager StartRace", "wait 0.05");
    }

    static void Run(params string[] lines) {
        foreach (var line in lines)
            Program.Execute(line);
    }

    static GameObject Obj(string name) => Engine.Find(name);
    static bool Shown(string name) => Obj(name).activeInHierarchy;
    static string Text(string name) => Obj(name).GetComponent<Text>().text;

    [Fact]
    public void BuyingACarNeedsEnoughCurrency() {
        Open(0);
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
    public void CircuitWonInFirstPlace() {
        Race();
        Run("wait 2", "set Player Racer_Register RacerDetail.RacerStanding 1",
            "set Player Racer_Register IsRacerFinished true", "wait 0.05");
        Assert.True(Shown("GameWin"));
        Assert.Equal("1st", Text("FinishPoistionTxt"));
        Assert.Equal("180", Text("FinishCoinsTxt"));
        Assert.Equal("0:0:2", Text("FinishTimeTxt"));
        Assert.Equal(180, PlayerPrefs.GetInt("Currency"));
    }
}
