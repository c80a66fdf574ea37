using UnityEngine;

/// <summary>
/// The cars on sale in the showroom: the showcase model, the price and whether it is unlocked.
/// </summary>
public class PlayerCars : MonoBehaviour {
    static PlayerCars _instance;

    public static PlayerCars Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<PlayerCars>();
            }
            return _instance;
        }
    }

    [System.Serializable]
    public class PlayerCar {
        public GameObject playerCarShowcase;
        public int price;
        public bool unlocked;
    }

    public PlayerCar[] cars;
}
