using UnityEngine;

/// <summary>
/// Behaviour attached to the tutorial world.
/// </summary>
public class TutorialWorld : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
