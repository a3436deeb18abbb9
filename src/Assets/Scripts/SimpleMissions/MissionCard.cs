/*
 * Drives one mission button in the selection menu. On enable it writes the mission name into the
 * child text called MissionName and reads a saved road-rules score from PlayerPrefs; if a score
 * exists, it shows the matching grade sprite. It also hands the mission name to the MissionSelect
 * on the same object, which starts the mission on click. SetUnlockedState switches the button's
 * interactivity and the lock overlay.
 */
using System;
using UnityEngine.UI;
using UnityEngine;


namespace WelbeVel.SimpleMissions
{
    [Serializable]
    [RequireComponent(typeof(MissionSelect))]
    public class MissionCard : MonoBehaviour
    {
        [SerializeField]
        public MissionImages MissionImages;
        public string MissionName;
        public string Score;
        public Image CurrentImage;

        Button Btn;

        public Image LockedImage;

        Image[] Images;
        Text[] Tekst;
        void Awake()
        {
            // The grade image starts hidden and is shown only when GradeOnCard finds a matching
            // grade.
            if(CurrentImage != null)
            {
            CurrentImage.gameObject.SetActive(false);
            }

            if (Btn == null)
            {
                Btn = GetComponent<Button>();
            }
                                    
        }
        public void OnEnable()
        {
            // Child components are gathered on each enable, and MissionOnCard relies on them, so
            // this must come first.
            Tekst = GetComponentsInChildren<Text>();
            Images = GetComponentsInChildren<Image>();
            MissionOnCard();
            string saved = PlayerPrefs.GetString(MissionName + "_ROADRULES_SCORE");
            // An empty string means nothing is saved under the key, so no grade is parsed and
            // GradeOnCard returns early.
            GradeOnCard(saved == string.Empty ? null : RoadRules.RoadRulesManager.Instance.LoadCollectionFromString(saved).GetTotalMissionScore().Grade.Value.ToString(), saved == string.Empty);
            MissionSelect missionselect = GetComponent<MissionSelect>();
            if (missionselect != null)
            {
                missionselect.SetMissionName(MissionName);
            }
        }

        public void GradeOnCard(string score, bool noScore)
        {
            if (noScore)  
                return;
            foreach (Grades grade in Enum.GetValues(typeof(Grades)))
            {
                string tempName = grade.ToString();
                
                // The score string must equal an enum name exactly; that enum value, cast to int,
                // then indexes MissionImages.GradeImages.
                if (tempName.Equals(score))
                {
                    CurrentImage.gameObject.SetActive(true);
                    CurrentImage.sprite = MissionImages.GetGradeImage((int)grade);
                }

            }
        }

        public void MissionOnCard(){
            foreach (Text tekst in Tekst)
            {
                if (tekst.gameObject.name == "MissionName")
                {
                    tekst.text = MissionName;
                }
            }
        }

        public MissionImages GetEndPoint
        {
            get { return null; }
        }

        public string Name
        {
            get { return this.name; }
        }


        /// <summary>
        /// Fetched here as well as in Awake, so the button is available whichever of the two runs
        /// first.
        /// </summary>
        public void SetUnlockedState(bool isUnlocked)
        {
            if (Btn == null)
            {
                Btn = GetComponent<Button>();
            }

            if (isUnlocked)
            {
                Btn.interactable = true;
                LockedImage.enabled = false;

            }
            if (!isUnlocked)
            {
                Btn.interactable = false;
                LockedImage.enabled = true;
            }
        }

    }
}
