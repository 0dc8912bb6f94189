// Stand-in for the Adstir ad SDK: no ad network. Load reports OnLoad on a later frame; Show reports
// the video or interstitial as watched (OnComplete where there is one, then OnClose).
using System;
using UnityEngine;

public class AdstirVideoReward
{
	public static Action<int> OnLoad, OnFailToLoad, OnComplete, OnCancel, OnClose;
	public static int Shown;

	public static void Init(string media, int[] spots) { }
	public static void Load(int spot) { StandIn.Schedule(StandIn.DeltaTime, () => OnLoad?.Invoke(spot)); }
	public static void Show(int spot)
	{
		Shown++;
		StandIn.Schedule(StandIn.DeltaTime, () => { OnComplete?.Invoke(spot); OnClose?.Invoke(spot); });
	}
	public static void AndroidPause() { }
	public static void AndroidResume() { }
}

public class AdstirInterstitial
{
	public static Action<int> OnLoad, OnFailToLoad, OnCancel, OnClose;
	public static int Shown;

	public static void Init(string media, int[] spots) { }
	public static void Load(int spot) { StandIn.Schedule(StandIn.DeltaTime, () => OnLoad?.Invoke(spot)); }
	public static void Show(int spot) { Shown++; StandIn.Schedule(StandIn.DeltaTime, () => OnClose?.Invoke(spot)); }
	public static void AndroidPause() { }
	public static void AndroidResume() { }
}
