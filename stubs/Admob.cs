// Stand-in for the AdMob service and the rest of Google's ads plug-in: no ad is shown here.
using UnityEngine;

namespace NewAdmob
{
	public class Admob
	{
		public static void ShowInterstitial() { Debug.Log("Admob: an interstitial ad was asked for; none is shown here"); }
	}
}

namespace GoogleMobileAds.Api
{
	public class AdSize { }

	public class AdRequest { }
}
