// Stand-in for the Igaworks/Adbrix analytics SDK (IgaworksUnityAOS): each call logs its event and
// values; nothing is sent.
using UnityEngine;

namespace IgaworksUnityAOS
{
	public static class IgaworksUnityPluginAOS
	{
		static void Send(string call, params object[] values) { Debug.Log("Igaworks." + call + "(" + string.Join(", ", values) + ")"); }

		public static void InitPlugin() { Send("InitPlugin"); }

		public static class Common
		{
			public static void startSession() { Send("Common.startSession"); }

			public static void endSession() { Send("Common.endSession"); }
		}

		public static class Adbrix
		{
			public enum Currency { KR_KRW }

			public static void firstTimeExperience(string name) { Send("Adbrix.firstTimeExperience", name); }

			public static void retention(string name) { Send("Adbrix.retention", name); }

			public static void purchase(string orderId, string productId, string productName, double price, int quantity, Currency currency, string category)
			{
				Send("Adbrix.purchase", orderId, productId, productName, price, quantity, currency, category);
			}
		}
	}
}
