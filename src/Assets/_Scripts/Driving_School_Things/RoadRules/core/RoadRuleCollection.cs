using System;
using System.Collections.Generic;
using WelbeVel.RoadRules.Api;

namespace WelbeVel.RoadRules.Impl {
	/// <summary>
	/// Holds the rules of one mission. Lookups compare each rule's ID to the given string with
	/// Equals.
	/// </summary>
	public class RoadRuleCollection {
		private List<IRoadRule> roadRules;
		private IGradeFactory gradeFactory;

		public RoadRuleCollection(IGradeFactory factory) : this(null, factory) {
		}

		/// <summary>
		/// A list that is passed in is kept by reference, so later changes by the caller show up
		/// here; null gets a fresh empty list.
		/// </summary>
		public RoadRuleCollection(List<IRoadRule> rules, IGradeFactory factory) {
			if(rules != null) {
				roadRules = rules;
			}

			if(rules == null) {
				roadRules = new List<IRoadRule>();
			}

			gradeFactory = factory;
		}

		/// <summary>
		/// Add road rule to roadRules
		/// </summary>
		/// <param name="rule">road rule to add</param>
		public void AddRoadRule(IRoadRule rule) {
			if(rule == null) {
				throw new ArgumentNullException ("rule");
			}

			roadRules.Add (rule);
		}

		/// <summary>
		/// Remove road rule from possible roadRules
		/// </summary>
		/// <param name="rule">road rule to remove</param>
		public void RemoveRoadRule(IRoadRule rule) {
			if(rule == null) {
				throw new ArgumentNullException ("rule");
			}

			roadRules.Remove (rule);
		}

		/// <summary>
		/// Get a specific road rule with a description
		/// </summary>
		/// <param name="description">road rule id</param>
		/// <returns>road rule</returns>
		public IRoadRule GetRoadRule(string description) {
			if(description == null) {
				throw new ArgumentNullException ("description");
			}

			// The first rule with a matching ID wins; null is returned when none matches.
			foreach(IRoadRule rule in roadRules) {
				if(rule.ID.Equals (description)) {
					return rule;
				}
			}

			return null;
		}

		/// <summary>
		/// Get all road rules
		/// </summary>
		/// <returns>roadRules</returns>
		public List<IRoadRule> GetAllRoadRules() {
			if(roadRules == null) {
				throw new NullReferenceException ("roadRules");
			}

			return roadRules;
		}

		/// <summary>
		/// Get score from a specific road rule
		/// </summary>
		/// <param name="description">road rule id</param>
		/// <returns>road rule score</returns>
		public Score GetScore(string description) {
			if(description == null) {
				throw new ArgumentNullException ("description");
			}

			IRoadRule rule = null;
			Score score = new Score();

			// get score from rule
			foreach(IRoadRule lRule in this.roadRules) {
				if(lRule.ID.Equals (description)) {
					rule = lRule;
				}
			}

			if(rule != null) {
				score = rule.GetScore ();
			}

			return score;
		}

		public IMissionScore GetMissionScore(string description) {
			if(description == null) {
				throw new ArgumentNullException ("description");
			}

			return new MissionScore (GetScore (description), this.gradeFactory);
		}

		/// <summary>
		/// Sums every rule's ScoreValue and passes it with the rule count. An empty collection
		/// gives a count and a sum of 0.
		/// </summary>
		public IMissionScore GetTotalMissionScore() {
			float accumStars = 0f;

			foreach(IRoadRule roadRule in roadRules) {
				accumStars += roadRule.GetScore ().ScoreValue;
			}

			Score score = new Score (0, roadRules.Count, accumStars);

			return new MissionScore (score, this.gradeFactory);
		}

		public void AddSituation(TaskResult taskResult, string roadRuleID) {
			if(roadRuleID == null) {
				throw new ArgumentNullException ("roadRuleID");
			}

			// add situation to roadrule
			foreach(IRoadRule roadRule in roadRules) {
				if(roadRule.ID.Equals (roadRuleID)) {
					roadRule.AddSituation (taskResult);
					break;
				}
			}
		}
	}
}
