// Stand-in for Unity Ads (the ads service, not rebuilt here): every ad is ready and shown in full.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		// Stand-in only: a test sets false for "no ad ready".
		public static bool Ready = true;

		public static bool IsReady(string placementId) { return Ready; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(Ready ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
