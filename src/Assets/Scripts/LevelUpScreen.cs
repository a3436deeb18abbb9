/*
 * Shows the reward panel, with the zero-based level displayed plus one. Closing fades the panel,
 * re-checks experience against the current level's requirement while below max level, and
 * refreshes the top bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpScreen : MonoBehaviour
{
	public Text LevelText;
	public Text RewardText;

	public void ShowLevelUp(int level, int reward)
	{
		gameObject.SetActive(true);
		LevelText.text = "Level " + (level+1);
		RewardText.text = "+" + reward;
	}

	public void CloseLevelUp()
	{
		FadeManager.instance.DoFade(GetComponent<CanvasGroup>(), null, null);
		if (Account.instance.PlayerLevel < Account.instance.MaxLevel) {
			int aRequiredEXP = Constants.instance.ExperienceRequired[Account.instance.PlayerLevel];
			Account.instance.CheckExperience (aRequiredEXP);
		}
		MenuManager.instance.topBar.UpdateTopBar();
	}

}
