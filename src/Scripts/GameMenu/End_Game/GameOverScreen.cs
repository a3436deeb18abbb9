/*
 * Runs the end-of-mission results screen. Show gathers the weight calculator, reward table and
 * mission from the scene, reads the best earlier road-rule score for this mission from
 * PlayerPrefs, opens the screen and calls Setup. Setup's coroutine spawns one row per road rule,
 * half a second apart, then waits 5.5 seconds and shows the overall grade. It then pays out XP and
 * money scaled by the grade's percentage and reveals the claim and video buttons. If the new
 * percentage beats the stored one, the rules are saved under the mission's key. Button listeners
 * are added in OnEnable and removed in OnDisable, so they are not registered twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.RoadRules.Api;
using WelbeVel.RoadRules.UI;
using Score = WelbeVel.RoadRules.Api.Score;

public class GameOverScreen : MonoBehaviour
{
    /// <summary>
    /// Indexed by the integer value of a Grades enum member, so entries must follow that enum's
    /// order.
    /// </summary>
    [SerializeField] private Sprite[] GradeImages;

    [SerializeField] private Transform _listParent;

    [SerializeField] private GameObject _prefab;

    [SerializeField] private Image _totalGrade;

    /// <summary>
    /// Soft currency granted when the rewarded video from the reward button completes.
    /// </summary>
    [SerializeField] private int _videoReward;

    [SerializeField] private int _videoPenalty;


    [SerializeField] private Button _videoRewardButton;

    [SerializeField] private Button _claimButton;

    [SerializeField] private Button _retryButton;

    [SerializeField] private Button _quitButton;

    [SerializeField] private GameObject _screen;

    [SerializeField] private Text _xpLabel;

    [SerializeField] private Text _moneyLabel;

    private WelbeVel.RoadRules.Impl.RoadRuleCollection _collection;
    
    private RoadRuleWeightCalculator _weightCalculator;

    private WelbeVel.SimpleMissions.Missions _currentMission;

    private MissionReward _reward;

    private WelbeVel.RoadRules.RoadRulesManager _roadRulesManager;

    private string _currentMissionName;

    /// <summary>
    /// Wall-clock minutes since midnight when this component woke, used by Failed to estimate play
    /// time.
    /// </summary>
    private int _startTime;

    /// <summary>
    /// Total score of the best stored run for this mission, zero when none is saved.
    /// </summary>
    private Score _loadedScore;

    
    /// <summary>
    /// Raised by Setup right after the rule coroutine starts, so listeners run before any rows or
    /// the grade appear.
    /// </summary>
    public event Action OnReady;

    public void Show()
    {

        // The claim and video buttons stay hidden until ShowTotalGrade finishes.
        SetButtonState(_videoRewardButton, false);
        SetButtonState(_claimButton, false);

        _weightCalculator = FindObjectOfType<RoadRuleWeightCalculator>();
        _reward = FindObjectOfType<MissionReward>();
        _currentMission = FindObjectOfType<WelbeVel.SimpleMissions.Missions>();

        // Kept because GenerateKey builds both the load key and the save key from it.
        _currentMissionName = _currentMission.Name;

        _roadRulesManager = WelbeVel.RoadRules.RoadRulesManager.Instance;

        // Loaded before Setup starts the coroutine that ends by comparing against _loadedScore.
        LoadCurrentMissionScore();

        if(_screen != null)
            _screen.SetActive(true);

        Setup();
    }

    public void Claim()
    {
        Quit();
    }

    public void Retry()
    {
        // Close restores the time scale before the current player object is destroyed and a new
        // game starts.
        Close();
        Destroy(GameData.instance.curPlayer.gameObject);
        GameManager.instance.StartGame();
    }

    public void Failed()
    {
        AnalyticsManager.instance.CreateEvent("Mission", "Failed");

        // Both values are minutes since midnight, and adding 24 * 60 before the modulo handles a
        // run that crosses midnight. Example: start 1430 (23:50) and now 10 (00:10) give (10 -
        // 1430 + 1440) % 1440 = 20. A run of a day or longer wraps and counts only the remainder.
        int curTime = DateTime.Now.Hour * 60 + DateTime.Now.Minute;
        int duration = (curTime - _startTime + 24 * 60) % (24 * 60);

        AchievementManager.instance.IncrementAchievement(AchievementManager.AchievementType.PlayTime, duration);
        Account.instance.Save();

        Quit();
    }

    private void Ready()
    {
        if (OnReady != null)
            OnReady();
    }

    private void SetButtonState(Button btn, bool state)
    {
        // Null buttons are skipped, so optional buttons can be left unassigned.
        if (btn == null)
            return;

        btn.gameObject.SetActive(state);
    }
	
	#region MonoBehaviours
	
	private void OnEnable () {
	    
        if(_videoRewardButton != null)
            _videoRewardButton.onClick.AddListener(WatchVideoReward);

        if(_claimButton != null)
            _claimButton.onClick.AddListener(Claim);

        if (_quitButton != null)
            _quitButton.onClick.AddListener(Quit);

        if(_retryButton != null)
            _retryButton.onClick.AddListener(Retry);
	}
	
	private void OnDisable () {

        if (_videoRewardButton != null)
            _videoRewardButton.onClick.RemoveListener(WatchVideoReward);

        if (_claimButton != null)
            _claimButton.onClick.RemoveListener(Claim);

        if (_quitButton != null)
            _quitButton.onClick.RemoveListener(Quit);

        if (_retryButton != null)
            _retryButton.onClick.RemoveListener(Retry);
	    
	}

    #endregion

    private void WatchVideoReward()
    {
        VideoAdHandler.instance.ShowAdvertisement(GiveVideoReward);
    }

    private void WatchVideoPenalty()
    {
        VideoAdHandler.instance.ShowAdvertisement(GiveVideoPenalty);
    }

    /// <summary>
    /// Callback passed to the ad handler; it pays the configured amount, saves, then hides the
    /// reward button.
    /// </summary>
    private void GiveVideoReward()
    {
        Account.instance.SoftCurrency += _videoReward;
        Account.instance.Save();

        _videoRewardButton.gameObject.SetActive(false);

        AnalyticsManager.instance.CreateEvent("Video Reward", "End Screen Reward");
    }

    /// <summary>
    /// Adds the mission's Penalty to soft currency, closes the screen, refills health to MaxHealth
    /// and tells the interface to redraw it.
    /// </summary>
    private void GiveVideoPenalty()
    {
        Account.instance.SoftCurrency += GameData.instance.curMission.Penalty;
        Account.instance.Save();
        Close();

        GameData.instance.Health = GameData.instance.MaxHealth;
        InterfaceManager.instance.HealthChanged();
        AnalyticsManager.instance.CreateEvent("Video Reward", "End Screen Penalty");
    }

    private void Close()
    {
		// Resets the time scale to 1, so the game runs at normal speed after the screen closes.
		Time.timeScale = 1;
        if(_screen != null)
            _screen.SetActive(false);
    }

    private void Quit()
    {
        Close();
        GameManager.instance.QuitGame();
    }

    private void Awake()
    {
        _startTime = DateTime.Now.Hour * 60 + DateTime.Now.Minute;
    }

    private void Start()
    {
    }

    private void Setup()
    {
        // Throws instead of continuing when the mediator, its collection or the rule array is
        // missing, since CreateRules needs all three.
        if (WelbeVel.RoadRules.Impl.RoadRuleMediator.Instance == null)
            throw new NullReferenceException("RoadRuleMediator instance");

        _collection = WelbeVel.RoadRules.Impl.RoadRuleMediator.Instance.Collection;

        if (_collection == null)
            throw new NullReferenceException("_collection");

        IRoadRule[] rules = _collection.GetAllRoadRules().ToArray();

        if (rules == null)
            throw new NullReferenceException("rules");

        // Labels start at zero and are set to the real values in HandleReward; the "000" format
        // pads to three digits, so 7 XP reads "007 XP".
        SetLabel(_xpLabel, string.Format("{0} {1}", 0.ToString("000"), "XP"));
        SetLabel(_moneyLabel, 0.ToString("000000"));

        StartCoroutine(CreateRules(rules));

        Ready();
    }

    /// <summary>
    /// Works in two modes. With a RoadRuleWeightCalculator in the scene, each rule gets a weighted
    /// score, rules whose score Maximum is 0 are left out, and kept rules have their score replaced
    /// by the weighted one. Without it, every rule is shown with the collection's own mission
    /// score. Each row is awaited, so rows appear one after another.
    /// </summary>
    private IEnumerator CreateRules(IRoadRule[] rules)
    {


        List<WelbeVel.RoadRules.Api.IMissionScore> weightedScores = new List<WelbeVel.RoadRules.Api.IMissionScore>();

        List<WelbeVel.RoadRules.Api.IRoadRule> endRules = new List<WelbeVel.RoadRules.Api.IRoadRule>();

        foreach (IRoadRule rule in rules)
        {
            // A collision or speed-limit rule with a value of zero or less is recorded as a
            // success in the collection before it is scored.
            if (rule.ID.Equals("roadrulecollision"))
            {
                CheckForZeroScore(rule, "roadrulecollision");
            }

            if (rule.ID.Equals("roadrulespeedlimit"))
            {
                CheckForZeroScore(rule, "roadrulespeedlimit");
            }

            if (_weightCalculator != null)
            {
                WelbeVel.RoadRules.Api.IMissionScore weightedMissionScore = _weightCalculator.GetWeightedMissionScore(rule.ID, rule.GetScore());

                // The weighted score is computed for every rule, but only rules with a positive
                // maximum reach the list, the total and the save.
                if (rule.GetScore().Maximum > 0)
                {
                    weightedScores.Add(weightedMissionScore);
                    rule.SetScore(weightedMissionScore.Score);

                    endRules.Add(rule);

                    yield return StartCoroutine(Create(rule, weightedMissionScore));
                }

            }

            if (_weightCalculator == null)
            {
                WelbeVel.RoadRules.Api.IMissionScore missionScore = _collection.GetMissionScore(rule.ID);
                endRules.Add(rule);
                yield return StartCoroutine(Create(rule, missionScore));
            }

        }

        Score endScore = new Score(0,0,0);

        if (_weightCalculator != null)
        {
            WelbeVel.RoadRules.Api.IMissionScore totalWeightedScore = GetTotalWeightedScores(weightedScores.ToArray());
            endScore = totalWeightedScore.Score;

            yield return StartCoroutine(ShowTotalGrade(totalWeightedScore));
        }

        if (_weightCalculator == null)
        {

            WelbeVel.RoadRules.Api.IMissionScore totalScore = _collection.GetTotalMissionScore();
            endScore = totalScore.Score;

            yield return StartCoroutine(ShowTotalGrade(totalScore));
        }

        // Only a strictly higher percentage replaces the stored run; an equal or lower one leaves
        // PlayerPrefs unchanged.
        if (endScore.Percentage > _loadedScore.Percentage)
        {
            Debug.Log("Yeah we did it better this time!");

            if (endRules.Count > 0)
            {
                SaveCurrentMissionScore(endRules.ToArray());
            }

            Debug.Log("We saved it!");
        }

    }

    /// <summary>
    /// Sums the ScoreValue of each weighted score and passes zero, the score count and that sum to
    /// Score; three scores of 0.8, 1 and 0.6 give Score(0, 3, 2.4).
    /// </summary>
    private WelbeVel.RoadRules.Api.IMissionScore GetTotalWeightedScores(WelbeVel.RoadRules.Api.IMissionScore[] scores)
    {

        float value = 0;

        foreach (WelbeVel.RoadRules.Api.IMissionScore score in scores)
        {
            value += score.Score.ScoreValue;
        }

        Score scoreValue = new Score(0, scores.Length, value);

        return new WelbeVel.RoadRules.Impl.MissionScore(scoreValue, new WelbeVel.RoadRules.Impl.GradeFactory());
    }

    private void CheckForZeroScore(IRoadRule rule, string name)
    {
        if (rule.GetScore().Value <= 0)
        {
            _collection.AddSituation(TaskResult.Succes, name);
        }
    }

    /// <summary>
    /// Animated labels type the text in with DOTween's DOText over duration seconds; others change
    /// at once.
    /// </summary>
    private void SetLabel(Text label, string message, bool animated = false, float duration = 2f)
    {
        if (label == null)
            throw new ArgumentNullException("label");

        if (message == null)
            throw new ArgumentNullException("message");

        if (animated)
        {
            label.DOText(message, duration);
        }

        if (!animated)
        {
            label.text = message;
        }
    }

    /// <summary>
    /// The row is parented with worldPositionStays false so it takes the list's layout, then filled
    /// after half a second; callers yield on this, so each rule adds 0.5 s to the sequence.
    /// </summary>
    private IEnumerator Create(IRoadRule rule, WelbeVel.RoadRules.Api.IMissionScore score)
    {
        GameObject go = Instantiate(_prefab);
        go.name = rule.ID;
        go.transform.SetParent(_listParent, false);

        yield return new WaitForSeconds(0.5f);

        RoadRuleUI ui = go.GetComponent<RoadRuleUI>();
        ui.SetRoadRule(rule, score);
    }

    /// <summary>
    /// The grade is matched by name against the Grades enum, and that member's integer value picks
    /// the sprite; a grade with no matching name keeps the current sprite.
    /// </summary>
    private IEnumerator ShowTotalGrade(WelbeVel.RoadRules.Api.IMissionScore totalScore)
    {
        yield return new WaitForSeconds(5.5f);

        string score = totalScore.Grade.Value.ToString();

        Debug.Log("Score : " + score);

        foreach (object grade in Enum.GetValues(typeof(WelbeVel.SimpleMissions.Grades)))
        {
            string g = grade.ToString();

            if (g.Equals(score))
            {
                Debug.Log(g + " Is Equal to " + score);
                _totalGrade.sprite = GetGradeImage((int) grade);
            }
        }

        _totalGrade.gameObject.SetActive(true);
        if (_totalGrade != null)
        {
            _totalGrade.transform.DOPunchScale(Vector3.one*2.0f, 0.4f, 10, 1.0f);
        }

        // Rewards are paid once the grade is shown, using the total score's percentage.
        HandleReward(totalScore.Score.Percentage);
        SetButtonState(_videoRewardButton, true);
        SetButtonState(_claimButton, true);

    }

    /// <summary>
    /// Needs at least two reward entries: index 0 is XP and index 1 is money. Each is Value / 100
    /// times the percentage, truncated to an int; a Value of 500 at 80 percent gives 400. Both
    /// amounts are added to the account and saved at once.
    /// </summary>
    private void HandleReward(float weightedValue)
    {
        if (_reward == null)
            return;

        if (_reward.Rewards.Length > 1)
        {
            int xpReward = (int)((_reward.Rewards[0].Value / 100) * weightedValue);
            Debug.Log("XP : " + xpReward);

            int moneyReward = (int)((_reward.Rewards[1].Value / 100) * weightedValue);
            Debug.Log("Money : " + moneyReward);

            SetLabel(_xpLabel, string.Format("{0} {1}", xpReward.ToString("000"), "XP"), true);
            SetLabel(_moneyLabel, moneyReward.ToString("000000"), true);

            Account.instance.SoftCurrency += moneyReward;
            Account.instance.Experience += xpReward;
            Account.instance.Save();
        }
    }

    private void LoadCurrentMissionScore()
    {
        if (_roadRulesManager == null)
            return;

        // The key is the mission name followed by "_ROADRULES_SCORE"; PlayerPrefs returns an empty
        // string for a missing key, which is treated as no earlier run.
        string str = PlayerPrefs.GetString(GenerateKey());

        if (str != string.Empty)
        {
            WelbeVel.RoadRules.Impl.RoadRuleCollection collection = _roadRulesManager.LoadCollectionFromString(str);

            _loadedScore = collection.GetTotalMissionScore().Score;
        }

        if(str == string.Empty)
        {
            // well then our previous score must be zero or we havent finished this mission yet
            _loadedScore = new Score(0,0,0);
        }


    }


    private void SaveCurrentMissionScore(WelbeVel.RoadRules.Api.IRoadRule[] roadRules)
    {
        if (_roadRulesManager == null || _collection == null)
            return;

        // Only the rules that were shown are serialized; a null result writes nothing.
        string str = _roadRulesManager.SaveCollectionToString(roadRules);

        Debug.Log("SaveString : " + str);

        if (str != null)
        {
            PlayerPrefs.SetString(GenerateKey(), str);
        }
    }

    private string GenerateKey()
    {
        Debug.Log("CurrentMissionName : " + _currentMissionName);

        // Throws if called before Show has read the mission name.
        if (_currentMissionName == null)
            throw new NullReferenceException("_currentMissionName");

        return string.Format("{0}_{1}", _currentMissionName, "ROADRULES_SCORE");
    }

    private Sprite GetGradeImage(int grade)
    {
        return GradeImages[grade];
    }

    #region For Testing the feature.

    /// <summary>
    /// Builds six rules with fixed scores and runs the test overload of CreateRules, which uses a
    /// supplied grade factory instead of the weight calculator or the collection.
    /// </summary>
    private void TestSetup()
    {
        WelbeVel.RoadRules.Impl.GradeFactory factory = new WelbeVel.RoadRules.Impl.GradeFactory();

        WelbeVel.RoadRules.Impl.Rules.RoadRuleBlinkers bltest = new WelbeVel.RoadRules.Impl.Rules.RoadRuleBlinkers();
        WelbeVel.RoadRules.Impl.Rules.RoadRuleCollision collisiontest = new WelbeVel.RoadRules.Impl.Rules.RoadRuleCollision();
        WelbeVel.RoadRules.Impl.Rules.RoadRuleTrafficLights tltest = new WelbeVel.RoadRules.Impl.Rules.RoadRuleTrafficLights();
        WelbeVel.RoadRules.Impl.Rules.RoadRuleSpeedLimit ruletest = new WelbeVel.RoadRules.Impl.Rules.RoadRuleSpeedLimit();
        WelbeVel.RoadRules.Impl.Rules.RoadRuleSeatBelt srltest = new WelbeVel.RoadRules.Impl.Rules.RoadRuleSeatBelt();
        WelbeVel.RoadRules.Impl.Rules.RoadRuleDayTime daytimetest = new WelbeVel.RoadRules.Impl.Rules.RoadRuleDayTime();


        bltest.SetScore(new WelbeVel.RoadRules.Api.Score(0, 5, 2));
        collisiontest.SetScore(new WelbeVel.RoadRules.Api.Score(0, 0, 0));
        tltest.SetScore(new WelbeVel.RoadRules.Api.Score(0, 5, 2));
        ruletest.SetScore(new WelbeVel.RoadRules.Api.Score(0, 0, 0));
        srltest.SetScore(new WelbeVel.RoadRules.Api.Score(0, 5, 2));
        daytimetest.SetScore(new WelbeVel.RoadRules.Api.Score(0, 5, 2));

        WelbeVel.RoadRules.Api.IRoadRule[] rules = new WelbeVel.RoadRules.Api.IRoadRule[]{
            bltest, collisiontest, tltest, ruletest, srltest, daytimetest
        };


        StartCoroutine(CreateRules(rules, factory));
    }

    private IEnumerator CreateRules(IRoadRule[] rules, WelbeVel.RoadRules.Api.IGradeFactory factory)
    {

        foreach (IRoadRule rule in rules)
        {
            if (rule.ID.Equals("roadrulecollision"))
            {
                CheckForZeroScoreTest(rule, "roadrulecollision");
            }

            if (rule.ID.Equals("roadrulespeedlimit"))
            {
                CheckForZeroScoreTest(rule, "roadrulespeedlimit");
            }

            WelbeVel.RoadRules.Api.IMissionScore missionScore = new WelbeVel.RoadRules.Impl.MissionScore(rule.GetScore(), factory);
            yield return StartCoroutine(Create(rule, missionScore));
        }

        // The total grade here comes from a default Score, not from the rule scores.
        WelbeVel.RoadRules.Api.IMissionScore totalScore = new WelbeVel.RoadRules.Impl.MissionScore(new Score(), factory);
        yield return StartCoroutine(ShowTotalGrade(totalScore));
    }

    /// <summary>
    /// Unlike CheckForZeroScore, a score of zero or less is replaced with Score(0, 1, 1) on the
    /// rule itself instead of being recorded in the collection.
    /// </summary>
    private void CheckForZeroScoreTest(IRoadRule rule, string name)
    {
        WelbeVel.RoadRules.Api.Score newScore = rule.GetScore();

        if (newScore.Value <= 0)
        {
            newScore = new Score(0, 1, 1);
        }

        rule.SetScore(newScore);
    }

    #endregion
}
