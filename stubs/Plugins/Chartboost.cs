// Stand-in of the interstitial-ads SDK: prints what it is asked to cache or show; shows nothing.
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation();
	}

	public class Chartboost : MonoBehaviour
	{
		public static void cacheInterstitial(CBLocation location)
		{
			Debug.Log("Chartboost.cacheInterstitial");
		}

		public static void showInterstitial(CBLocation location)
		{
			Debug.Log("Chartboost.showInterstitial");
		}
	}
}
