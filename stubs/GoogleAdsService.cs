// Stand-in for the ad service (GoogleAdsService): no ads are shown. Each request is logged, and a
// reward request is answered "not rewarded" unless a test's own call to AnswerRewards(true) says
// otherwise.
using System;
using UnityEngine;

public class GoogleAdsService : MonoBehaviour
{
	bool m_Rewards;

	public void AnswerRewards(bool rewarded)
	{
		m_Rewards = rewarded;
	}

	public void RequestBanner()
	{
		Debug.Log("GoogleAdsService: banner requested");
	}

	public void RequestInterstitial()
	{
		Debug.Log("GoogleAdsService: interstitial requested");
	}

	public void RequestReward(Action<bool> callback)
	{
		Debug.Log("GoogleAdsService: reward requested, rewarded " + m_Rewards);
		callback(m_Rewards);
	}
}
