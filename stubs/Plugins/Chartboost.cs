// Stand-in of the interstitial-ads SDK: caches and shows nothing.
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation();
	}

	public class Chartboost : MonoBehaviour
	{
		public static void cacheInterstitial(CBLocation location) { }
		public static void showInterstitial(CBLocation location) { }
	}
}
