// Stand-in for the ad service: no ad can be shown here, so each call is printed and a rewarded
// video counts as watched to the end.
using System;

public class GVAdsManager
{
	public static GVAdsManager instance = new GVAdsManager();

	public enum GVCBLocation { PlayBtn }

	public void RequestInterstitial() => Console.WriteLine("ads: interstitial requested");
	public void RequestRewardedVideo() => Console.WriteLine("ads: rewarded video requested");
	public void ShowInterstitial() => Console.WriteLine("ads: interstitial shown");
	public void showChartboostInterstitial(GVCBLocation location) => Console.WriteLine("ads: interstitial shown at " + location);

	public void ShowRewardedVideo(Action<string, string> callback)
	{
		Console.WriteLine("ads: rewarded video shown");
		callback("incentivized_result_complete", "");
	}
}
