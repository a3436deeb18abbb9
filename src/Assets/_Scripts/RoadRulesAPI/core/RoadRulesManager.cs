/*
 * Lazily created global entry point to the current mission's road rules. NewMission starts a fresh
 * RoadRuleCollection with its own GradeFactory, and the add, remove, situation and score calls
 * forward to that collection. CurrentCollection is null until NewMission runs, so those calls need
 * it first. The manager also converts rule scores to a JSON string and back through
 * SerializeService.
 */
using System.Collections.Generic;
using WelbeVel.RoadRules.Api;
using WelbeVel.RoadRules.Impl;
using WelbeVel.RoadRules.Services;

namespace WelbeVel.RoadRules {
    public class RoadRulesManager {
        private static RoadRulesManager instance;

        public static RoadRulesManager Instance {
            get {
                // It is created on first access as a plain object, with no scene object behind it.
                if (instance == null) {
                    instance = new RoadRulesManager();
                }
                return instance;
            }
        }

        private readonly RoadRulesFactory factory = new RoadRulesFactory();
        private readonly SerializeService serializer = new SerializeService();

        public RoadRuleCollection CurrentCollection { get; private set; }

        // A fresh instance of every road rule the factory finds
        public IRoadRule[] PossibleRoadRules {
            // Each read builds new instances, so two reads give separate objects.
            get {
                List<IRoadRule> rules = new List<IRoadRule>();
                foreach (string id in factory.RoadRules.Keys) {
                    rules.Add(factory.CreateInstance(id));
                }
                return rules.ToArray();
            }
        }

        public void NewMission() {
            // This replaces the previous collection, dropping its rules and scores.
            CurrentCollection = new RoadRuleCollection(new GradeFactory());
        }

        public void AddRoadRule(string description) {
            // The string is a factory rule id, the same id SaveCollectionToString writes.
            CurrentCollection.AddRoadRule(factory.CreateInstance(description));
        }

        public void AddRoadRule(IRoadRule rule) {
            CurrentCollection.AddRoadRule(rule);
        }

        public void RemoveRoadRule(IRoadRule rule) {
            CurrentCollection.RemoveRoadRule(rule);
        }

        public IRoadRule GetRoadRule(string description) {
            return CurrentCollection.GetRoadRule(description);
        }

        public void AddSituation(TaskResult taskResult, string roadRuleID) {
            CurrentCollection.AddSituation(taskResult, roadRuleID);
        }

        public Score GetScore(string description) {
            return CurrentCollection.GetScore(description);
        }

        public IMissionScore GetMissionScore(string description) {
            return CurrentCollection.GetMissionScore(description);
        }

        public IMissionScore GetTotalMissionScore() {
            return CurrentCollection.GetTotalMissionScore();
        }

        public string SaveCollectionToString(IRoadRule[] roadRules) {
            // Each score is serialized to its own JSON string and then the wrapper is serialized
            // again, so scores appear as escaped strings inside the outer JSON.
            CollectionSaveData data = new CollectionSaveData();
            data.RoadRules = new RoadRuleSaveData[roadRules.Length];

            for (int i = 0; i < roadRules.Length; i++) {
                data.RoadRules[i] = new RoadRuleSaveData();
                data.RoadRules[i].ID = roadRules[i].ID;
                data.RoadRules[i].Score = serializer.SerializeToString(roadRules[i].GetScore());
            }

            return serializer.SerializeToString(data);
        }

        public RoadRuleCollection LoadCollectionFromString(string saveString) {
            CollectionSaveData data = serializer.DeserializeFromString<CollectionSaveData>(saveString);
            // Rules are re-created by id, in saved order and with their saved scores, in a new
            // collection that is returned; CurrentCollection is left unchanged.
            RoadRuleCollection collection = new RoadRuleCollection(new GradeFactory());

            foreach (RoadRuleSaveData ruleData in data.RoadRules) {
                RoadRule rule = factory.CreateInstance(ruleData.ID);
                rule.SetScore(serializer.DeserializeFromString<Score>(ruleData.Score));
                collection.AddRoadRule(rule);
            }

            return collection;
        }
    }
}
