// Stand-in for Unity Analytics (UnityEngine.Analytics): events and user facts are only logged, in
// Analytics.Events, for the player and tests to read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum Gender { Male, Female, Unknown }
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static readonly List<string> Events = new List<string>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = eventData == null ? "" : string.Join(",", eventData.Select(p => p.Key + "=" + p.Value));
			Events.Add(customEventName + "(" + data + ")");
			Debug.Log("[Analytics] " + Events[Events.Count - 1]);
			return AnalyticsResult.Ok;
		}
		public static AnalyticsResult SetUserBirthYear(int birthYear) { Events.Add("BirthYear(" + birthYear + ")"); return AnalyticsResult.Ok; }
		public static AnalyticsResult SetUserGender(Gender gender) { Events.Add("Gender(" + gender + ")"); return AnalyticsResult.Ok; }
	}
}
