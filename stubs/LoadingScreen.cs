// Stand-in for the loading-screen asset (SidarLoadingScreen.LoadingScreen): Load(scene) loads the scene through the scene manager.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SidarLoadingScreen {
    public class LoadingScreen {
        public static readonly LoadingScreen Instance = new LoadingScreen();

        public void Load(string scene) {
            Debug.Log("Loading screen: loading " + scene);
            SceneManager.LoadScene(scene);
        }
    }
}
