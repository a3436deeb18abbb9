/*
 * Records each task result a rule receives and rebuilds its Score after every addition from the
 * running count of results. Subclasses set ID and UIName in their constructors.
 */
using System;
using System.Collections.Generic;
using WelbeVel.RoadRules.Api;

namespace WelbeVel.RoadRules.Impl {
	public abstract class RoadRule : IRoadRule {

		public string ID { get; private set; }
		public string UIName { get; private set; }

		protected Score Score;
		protected List<TaskResult> TotalResults;

		public RoadRule() {
			TotalResults = new List<TaskResult>();
		}

		/// <summary>
		/// By default counts successes: results Succes, Failed, Succes give Score(0, 3, 2).
		/// </summary>
		protected void CalculateScore(TaskResult taskResult = TaskResult.Succes) {
			Score = new Score (0, TotalResults.Count, GetTotalResult(taskResult));
		}

		/// <summary>
		/// A non-empty id is stored lowercased, while an empty one falls back to defaultID
		/// unchanged.
		/// </summary>
		protected void SetID(string id, string defaultID) {
			if(id != string.Empty) {
				ID = id.ToLower ();
				return;
			}
			ID = defaultID;
		}

		protected void SetUIName(string uiName) {
			UIName = uiName;
		}

		protected int GetTotalResult(TaskResult taskResult) {
			int total = 0;

			foreach(TaskResult result in TotalResults) {
				if(result == taskResult) {
					total++;
				}
			}

			return total;
		}

		public virtual void AddSituation(TaskResult taskResult) {
			TotalResults.Add (taskResult);
			CalculateScore ();
		}

		public virtual Score GetScore() {
			return Score;
		}

		public void SetScore(Score score) {
			Score = score;
		}
	}
}
