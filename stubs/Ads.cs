// Stand-in for the ads SDKs (Monetization and Advertisements): Initialize makes the placements
// ready, a shown ad is printed as a line and lasts 5 s of game time before it calls back, and the
// banner prints when it is shown or hidden. No ad service is reached.
using System;

namespace UnityEngine.Monetization
{
	public enum ShowResult { Failed, Skipped, Finished }

	public static class Monetization
	{
		static bool ready;

		/// <summary>
		/// How the next ads end; only a test's own call sets another.
		/// </summary>
		public static ShowResult result = ShowResult.Finished;

		public static void Initialize(string gameId, bool testMode) => ready = true;

		public static bool IsReady(string placementId) => ready;

		public static PlacementContent GetPlacementContent(string placementId) => ready ? new ShowAdPlacementContent(placementId) : null;
	}

	public class PlacementContent
	{
		public readonly string placementId;

		internal PlacementContent(string placementId) => this.placementId = placementId;
	}

	public class ShowAdPlacementContent : PlacementContent
	{
		internal ShowAdPlacementContent(string placementId) : base(placementId) { }

		public void Show(Action<ShowResult> finished = null)
		{
			Console.WriteLine("[ad] " + placementId);
			var result = Monetization.result;
			Engine.After(null, placementId, 5, 0, () => finished?.Invoke(result));
		}
	}
}

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		static bool ready;

		public static void Initialize(string gameId, bool testMode) => ready = true;

		public static bool IsReady(string placementId) => ready;

		public static class Banner
		{
			public static void Show(string placementId) => Console.WriteLine("[ad] banner shown");

			public static void Hide(bool destroy) => Console.WriteLine("[ad] banner hidden");
		}
	}
}
