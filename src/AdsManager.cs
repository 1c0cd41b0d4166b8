using UnityEngine;

/// <summary>
/// Asks the ad network for its ads.
/// </summary>
public class AdsManager : MonoBehaviour
{
	public static AdsManager instance;

	void Awake()
	{
		instance = this;
	}

	public void ctrlShowInters(bool bShow, float fSeconds)
	{
		AdNetworkInterstitial.show(bShow, fSeconds);
	}
}
