using UnityEngine;

/// <summary>
/// Store links: this game's page for rating and the maker's listing for more apps.
/// </summary>
public static class AGameUtils {
    public static void rateUsLink() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    public static void moreAppsLink() {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=" + Application.companyName);
    }
}
