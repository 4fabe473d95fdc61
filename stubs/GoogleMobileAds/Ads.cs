// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): no network, Show prints what would be shown.
using System;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition { Bottom }

	public class BannerView
	{
		public BannerView(string adUnitId, AdSize size, AdPosition position) { }
		public void Show() { Console.WriteLine("[ads] banner"); }
	}

	public class InterstitialAd
	{
		public InterstitialAd(string adUnitId) { }
		public void Show() { Console.WriteLine("[ads] fullscreen"); }
	}
}
