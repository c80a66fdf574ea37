// Stand-in for the store billing plug-in: every purchase answers unpaid and nothing unlocks.
// PurchaseCompleted is what the store would call on a paid purchase; only a test calls it.
using NotObfuscatable;
using UnityEngine;

public class InApp_Manager {
    public const string UnlockAllLevels = "unlock_all_levels", UnlockAllCars = "unlock_all_cars";
    public static InApp_Manager instance = new InApp_Manager();

    public void Buy_UnlockAll_Levels() {
        Debug.Log("store: " + UnlockAllLevels + " not paid");
    }

    public void Buy_UnlockAll_Cars() {
        Debug.Log("store: " + UnlockAllCars + " not paid");
    }

    public void PurchaseCompleted(string product) {
        if (product == UnlockAllLevels)
            MainMenuHandler.Instance.Unlock_AllLevels();
        else
            MainMenuHandler.Instance.Unlock_AllCars();
    }
}
