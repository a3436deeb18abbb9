using UnityEngine;

namespace WelbeVel.Rateme {
    // Opens the menu's rating prompt (MenuManager.RateScreen), only when there is one and it is not already open.
    public class RatemeHandler {
        public static readonly RatemeHandler Instance = new RatemeHandler();

        public void SecureShowNow() {
            MenuManager menu = MenuManager.instance;
            if (menu == null || menu.RateScreen == null || menu.RateScreen.activeSelf) {
                return;
            }
            CanvasGroup prompt = menu.RateScreen.GetComponent<CanvasGroup>();
            if (FadeManager.instance != null && prompt != null) {
                FadeManager.instance.DoFade(null, prompt);
            } else {
                menu.RateScreen.SetActive(true);
            }
            Debug.Log("Rate prompt shown");
        }
    }
}
