using UnityEngine;

/// <summary>
/// Behaviour attached to the tutorial's triggers: moves the tutorial on when the player's truck reaches one.
/// </summary>
public class TutorialTrigger : MonoBehaviour
{
    public int TutState;    // Contains the tutorial state in which reaching this trigger shows the next tutorial window

    void OnTriggerEnter(Collider other)
    {
        if (!GameData.instance.IsTutorial || other.GetComponentInParent<Player>() != GameData.instance.curPlayer) return;  // Only the player's truck in the tutorial

        if (gameObject == TutorialManager.instance.DropInstructionTrigger && GameData.instance.curTrailer != null)   // The cargo is delivered at the drop off location
            TutorialManager.instance.TutorialCompleted();
        else if (TutorialManager.instance.GetTutState() == TutState)
            TutorialManager.instance.CloseAndNext();    // Close the current window and show the next one
    }
}
