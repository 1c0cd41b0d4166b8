// Stand-in for the ad network SDK: no ad is shown here. The reward movie plays nothing and
// reports at once that it was watched; the interstitial only records that it was asked for.
using System;
using UnityEngine;

public class AdfurikunMovieRewardUtility : MonoBehaviour
{
	/// <summary>Called when a movie has been watched to the end.</summary>
	public Action onMovieWatched;
	public int iPlayCount;

	public void playMovieReward()
	{
		iPlayCount++;
		if (onMovieWatched != null)
		{
			onMovieWatched();
		}
	}
}

public static class AdNetworkInterstitial
{
	public static int iShowCount;
	public static string strLastRequest;

	public static void show(bool bShow, float fSeconds)
	{
		iShowCount++;
		strLastRequest = bShow + ", " + fSeconds;
	}
}
