using UnityEngine;

/// <summary>
/// Singleton class that exists cross all scenes so it can take care of transitions, for example from MenuScene to GameScene or otherwise
/// </summary>
public class TransitionManager : MonoBehaviour
{
    public static TransitionManager instance;   // Singleton instance

    private void Awake()
    {
        if (instance != null) // On first scene load, the singleton instance is null, therefor sets a new one on first load, and destroys itself on next scene load if a singleton already has been initialized
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);  // When a singleton was not already initialized, GameObject should not be called on loading a new Scene
            instance = this;    // Set instance to this instance
        }
    }
}
