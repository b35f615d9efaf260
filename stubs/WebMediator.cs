// Stand-in for WebMediator, the bridge to the native ads and consent plugin. There is no native side: each request
// is answered, on the next tick, by calling the public method the plugin would call on the scripts of the
// GameObject named "Manager". Install is answered with the consent state, as the native side reports it after each
// start. IsEEA answers the start's option (eea); with ads_fail (the start's --ads-fail) each video or interstitial
// loads but fails to play or show, as on a network whose ads fail.
using System;
using UnityEngine;

public static class WebMediator
{
	public static bool no_native = true;
	public static bool eea;
	public static bool ads_fail;

	public static void Install(bool debug) { Console.WriteLine("WebMediator.Install " + debug); Answer("changedConsentState"); }
	public static void ShowBanner() { Console.WriteLine("WebMediator.ShowBanner"); }
	public static bool IsEEA() { return eea; }

	public static void LoadVideo() { Answer("videoAdLoaded", ""); }
	public static void PlayVideo() { Answer(ads_fail ? "videoAdFailedToPlay" : "videoAdPlayed", ""); }
	public static void LoadInterstitial() { Answer("interstitialAdLoaded", ""); }
	public static void ShowInterstitial() { Answer(ads_fail ? "interstitialAdFailedToShow" : "interstitialAdShowed", ""); }
	public static void SetConsentForm() { Answer("changedConsentState"); }

	static void Answer(string method, params object[] args)
	{
		Engine.Later(() =>
		{
			GameObject manager = GameObject.Find("Manager");
			if (manager == null) return;
			Type[] types = (args.Length == 0) ? Type.EmptyTypes : new[] { typeof(string) };
			foreach (MonoBehaviour b in manager.GetComponents<MonoBehaviour>())
			{
				System.Reflection.MethodInfo m = b.GetType().GetMethod(method, types);
				if (m == null) continue;
				try { m.Invoke(b, args); }
				catch (System.Reflection.TargetInvocationException e) { Engine.Report(e.InnerException); }
			}
		});
	}
}
