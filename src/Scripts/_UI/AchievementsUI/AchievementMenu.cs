/*
 * Fills a fixed pool of achievement card objects from the achievement manager's list, hiding every
 * card first and then matching card i to achievement i.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementMenu : MonoBehaviour
{
    public static AchievementMenu instance;

    public List<AchievementCard> AchievementCards = new List<AchievementCard>();

    
    public void Init() {
        if (instance != null) {
            return;
        }

        instance = this;
    }//end func

    public void OpenAchievementMenu() {

        foreach (AchievementCard card in AchievementCards) {
            card.gameObject.SetActive(false);
        }

        for (int i = 0; i < AchievementManager.instance.Achievements.Count; i++) {

            // When achievements outnumber cards, this logs an error and stops; achievements past
            // the last card get no card.
            if (i == AchievementCards.Count) {
                Debug.LogError("There are not enough AchievementCards for each Achievement!");
                return;
            }

            AchievementCards[i].SetAchievementCard(AchievementManager.instance.Achievements[i]);
        } // end for
    } // end func

}
