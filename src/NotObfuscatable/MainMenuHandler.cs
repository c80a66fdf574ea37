/*
 * Runs the main menu scene, showing one selectable car at a time and keeping the player's choices
 * and purchases in PlayerPrefs. Awake builds one hidden showcase copy of each entry in
 * PlayerCars.Instance.cars, then SpawnCar shows the copy at carIndex at the spawn point and shows
 * either the buy or the select button depending on ownership. Awake must call CreateCars before
 * SpawnCar, because SpawnCar reads createdCars. The panels in Menus are meant to be open one at a
 * time, which EnableMenu handles. SelectCarAndGo saves the car, shows the loading screen and loads
 * the race scene by name after a delay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RacingGameKit;
namespace NotObfuscatable {
    public class MainMenuHandler : MonoBehaviour {
        #region Private accessible Properties
        /// <summary>
        /// Filled in lazily by Instance the first time it is read.
        /// </summary>
        public static MainMenuHandler _instance = null;

        /// <summary>
        /// Returns the instance of this singleton.
        /// </summary>
        public static MainMenuHandler Instance {
            get {
                if (_instance == null) {
                    // Looks for an active MainMenuHandler in the scene; if there is none, Instance
                    // returns null.
                    _instance = FindObjectOfType<MainMenuHandler>();
                }

                return _instance;
            }
        }
        #endregion
        #region Public variables
        [Header("Spawn Location Of The Cars")]
        public Transform carSpawnLocation;
        /// <summary>
        /// One copy per PlayerCars entry, in the same order, so carIndex points into both.
        /// </summary>
        internal GameObject[] createdCars;
        public GameObject currentCar;
        /// <summary>
        /// Awake loads carIndex from the saved selection, and it wraps around in PositiveCarIndex
        /// and NegativeCarIndex.
        /// </summary>
        internal int carIndex, modeIndex;
        [Header("UI Menus")]
        public GameObject[] Menus;
        [Header("UI Loading Section")]
        AsyncOperation async;
        public GameObject loadingScreen;
        public GameObject ExitPanel;
        internal GameObject[] currentCarControllers;

        [Header("Other UIs")]
        public Text currency;
        public GameObject buyCarButton;
        public GameObject selectCarButton;
        public GameObject unlockCarsBtn;
        public GameObject unlockLevelsBtn;

        AudioSource mainMenuSoundtrack;
        #endregion
        #region Monobehaviour Callbacks
        void Awake()
        {
            SoundsManager.Instance.Init();

            // Puts time and audio back to normal so the menu moves and plays sound even if they
            // were left changed.
            Time.timeScale = 1;
            AudioListener.volume = 1;
            AudioListener.pause = false;
            Application.targetFrameRate = 60;
            // Defaults to 0; the value must be a valid index into the cars array, because SpawnCar
            // uses it directly.
            carIndex = PlayerPrefs.GetInt("SelectedPlayerCarIndex", 0);
            CreateCars();
            SpawnCar();
            // Hidden first, then shown if any car is locked; with three cars where only the last
            // is locked, the button ends up visible.
            unlockCarsBtn.SetActive(false);
            for (int i = 0; i < PlayerCars.Instance.cars.Length; i++)
            {
                if (!PlayerCars.Instance.cars[i].unlocked)
                {
                    unlockCarsBtn.SetActive(true);
                }
            }

            unlockLevelsBtn.SetActive(true);
            // Nine is treated as all levels unlocked, the same value Unlock_AllLevels writes.
            if (PlayerPrefs.GetInt("UnlockedLevels",0) >= 9)
            {
                unlockLevelsBtn.SetActive(false);
            }

            // A one-shot flag: it is cleared here, so Menus[3] opens only once each time the flag
            // is set.
            if (PlayerPrefs.GetInt("CalledByNext", 0) == 1)
            {
                PlayerPrefs.SetInt("CalledByNext", 0);
                EnableMenu(Menus[3]);
            }

        }

        private void Update()
        {
            // Read again every frame, so purchases elsewhere show up right away.
            currency.text = PlayerPrefs.GetInt("Currency", 0).ToString("F0");
        }
        #endregion
        #region Main Menu Manupulation
        void CreateCars()
        {
            createdCars = new GameObject[PlayerCars.Instance.cars.Length];
            currentCarControllers = new GameObject[createdCars.Length];
            for (int i = 0; i < createdCars.Length; i++)
            {
                // Created with no parent at the prefab's own position; SpawnCar moves each one to
                // the spawn point.
                createdCars[i] = Instantiate(
           PlayerCars.Instance.cars[i].playerCarShowcase
                    );
                createdCars[i].SetActive(false);
            }
        }
        public void SpawnCar()
        {
            // Ownership keys use the instance name, which Unity gives a "(Clone)" suffix, so a car
            // named Red has the key "Red(Clone)Owned". Cars that are free (price 0 or less) or
            // already unlocked are marked as owned here.
            if (PlayerCars.Instance.cars[carIndex].price <= 0 || PlayerCars.Instance.cars[carIndex].unlocked)
            {
                PlayerPrefs.SetInt(createdCars[carIndex].name + "Owned", 1);
            }
            // GetInt returns 0 when the key is missing, so a car that was never bought shows the
            // buy button.
            if (PlayerPrefs.GetInt(createdCars[carIndex].name + "Owned") == 1)
            {
                PlayerCars.Instance.cars[carIndex].unlocked = true;
                if (buyCarButton.GetComponentInChildren<Text>())
                {
                    buyCarButton.GetComponentInChildren<Text>().text = string.Empty;
                }
                buyCarButton.SetActive(false);
                selectCarButton.SetActive(true);
            }
            else
            {
                selectCarButton.SetActive(false);
                buyCarButton.SetActive(true);
                if (buyCarButton.GetComponentInChildren<Text>())
                {
                    // A price of 2500 gives the two-line label "BUY FOR" and "2500".
                    buyCarButton.GetComponentInChildren<Text>().text = "BUY FOR\n" + PlayerCars.Instance.cars[carIndex].price.ToString("F0");
                }
            }
            // Every copy is hidden and moved back to the spawn transform, so the car being shown
            // starts from the spawn pose.
            for (int i = 0; i < createdCars.Length; i++)
            {
                createdCars[i].SetActive(false);
                createdCars[i].transform.position = carSpawnLocation.position;
                createdCars[i].transform.rotation = carSpawnLocation.rotation;
            }

            createdCars[carIndex].SetActive(true);
            currentCar = createdCars[carIndex];
        }

        public void BuyCar()
        {
            // Takes the price only when the balance covers it, otherwise it leaves without
            // changing anything; a balance of 3000 and a price of 2500 leave 500, and the car is
            // then marked owned.
            if (PlayerPrefs.GetInt("Currency") >= PlayerCars.Instance.cars[carIndex].price)
            {
                PlayerPrefs.SetInt("Currency", PlayerPrefs.GetInt("Currency") - PlayerCars.Instance.cars[carIndex].price);
            }
            else return;

            PlayerPrefs.SetInt(createdCars[carIndex].name + "Owned", 1);
            SpawnCar();
        }

        public void SelectCar()
        {
            // Only stores the index; SpawnCar shows the select button only for owned cars.
            PlayerPrefs.SetInt("SelectedPlayerCarIndex", carIndex);
        }
        public void MoreApps() {
            AGameUtils.moreAppsLink();
        }
        public void Rate() {
            AGameUtils.rateUsLink();

        }

        public void PositiveCarIndex()
        {
            carIndex++;
            // Wraps to the start: with 4 cars, index 3 moves to 0.
            if (carIndex >= createdCars.Length)
                carIndex = 0;
            SpawnCar();
        }

        public void NegativeCarIndex()
        {
            carIndex--;
            // Wraps from the first car to the last.
            if (carIndex < 0)
                carIndex = createdCars.Length-1;
            SpawnCar();
        }
        public void EnableMenu(GameObject activeMenu)
        {
            // Works as a toggle: an open panel is simply closed, and a closed one is opened after
            // hiding every panel and the loading screen.
            if (activeMenu.activeSelf)
            {
                activeMenu.SetActive(false);
            }
            else
            {
                for (int i = 0; i < Menus.Length; i++)
                {
                    Menus[i].SetActive(false);
                }
                loadingScreen.SetActive(false);
                activeMenu.SetActive(true);
            }
        }

        public void SelectCarAndGo()
        {
            SelectCar();
            // Opens the loading screen on its own, unless it is already visible, in which case
            // EnableMenu hides it.
            EnableMenu(loadingScreen);

            // Invoke finds the method by its name string, so LoadNextScene must keep that name;
            // the load happens 10 seconds later.
            Invoke("LoadNextScene",10);

        }

        public void LoadNextScene()
        {
           SceneManager.LoadScene("FirstFinalTrack_RGK"); 
        }

        /// <summary>
        /// These setters only store the index they receive, with no range check.
        /// </summary>
        public void SelectLevel(int LevelIndex)
        {
            PlayerPrefs.SetInt("SelectedLevelIndex", LevelIndex);

        }
        public void SelectTrack(int TrackIndex)
        {
            PlayerPrefs.SetInt("SelectedTrackIndex", TrackIndex);
        }

        public void SelectMode(int _modeIndex)
        {
            PlayerPrefs.SetInt("SelectedModeIndex", _modeIndex);
        }

        public void BestScores()
        {
            
        }


        public void ExitMenu(){
            ExitPanel.SetActive(true);
            // Shows the exit confirmation and asks the ad wrapper for the exit interstitial.
            MoPubAds.showAd(MoPubAds._interstitialOnExit);


        }



        public void OnClickNo() {
            ExitPanel.SetActive(false);

        }

        public void QuitGame()
        {
            Application.Quit();
        }

        public void ButtonClip()
        {
            SoundsManager.Instance.PlayButtonSound();
        }
        /// <summary>
        /// Overload for buttons that pass in their own clip.
        /// </summary>
        public void ButtonClip(AudioClip clip)
        {
            SoundsManager.Instance.PlaySound(clip);
        }

        public void StartButtonClip()
        {
            
        }
        public void UnlockAllLevels()
        {
            // Only hands off to the purchase manager; nothing is unlocked here.
            InApp_Manager.instance.Buy_UnlockAll_Levels();
        }

        public void Unlock_AllLevels()
        {
            // Writes the all-unlocked value, then calls SliderMenu's Awake directly so that
            // component runs its setup again with the new value.
            PlayerPrefs.SetInt("UnlockedLevels", 9);
           SliderMenu.Instance.Awake();
        }

        public void UnLockAllCars()
        {
            InApp_Manager.instance.Buy_UnlockAll_Cars();
        }

        public void Unlock_AllCars()
        {
            // Sets the owned key for every copy, but leaves the buttons and the unlocked flags in
            // PlayerCars as they are until SpawnCar next runs.
            for (int i = 0; i < createdCars.Length; i++)
            {
                PlayerPrefs.SetInt(createdCars[i].name + "Owned", 1);
            }
        }
        #endregion
    }

}
