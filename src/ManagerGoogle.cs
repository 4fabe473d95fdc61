using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Shows the ads: a small banner at the bottom and a full-screen interstitial.
/// </summary>
public class ManagerGoogle : MonoBehaviour
{
	public static ManagerGoogle Instance;

	// Google's sample ad units.
	private string BannerId = "ca-app-pub-3940256099942544/6300978111";
	private string InterstitialId = "ca-app-pub-3940256099942544/1033173712";

	private void Awake()
	{
		Instance = this;
	}

	public void ShowSmallBanner()
	{
		BannerView banner = new BannerView(BannerId, AdSize.Banner, AdPosition.Bottom);
		banner.Show();
	}

	public void ShowFullscreenBanner()
	{
		InterstitialAd interstitial = new InterstitialAd(InterstitialId);
		interstitial.Show();
	}
}
