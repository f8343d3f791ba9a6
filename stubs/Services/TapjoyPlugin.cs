// Stand-in for the Tapjoy Unity plugin: the offer wall cannot open without network; the call is logged.
using UnityEngine;

public static class TapjoyPlugin
{
	public static void ShowOffers() { Debug.Log("TapjoyPlugin.ShowOffers: offer wall unavailable"); }
}
