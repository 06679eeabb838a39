// Stand-in for the GoodAd ad SDK (com.revolab.goodad): showing an ad only logs it.
using UnityEngine;

namespace com.revolab.goodad
{
	public static class GoodAdBinding
	{
		public static void showDefault() { Debug.Log("GoodAd: showDefault"); }
	}
}
