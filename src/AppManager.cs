using System;
using UnityEngine;

/// <summary>
/// The values the managers share across scenes. It lives on an object that an earlier scene
/// makes and keeps, so instance is set in Awake; PPManager wakes before it.
/// </summary>
public class AppManager : MonoBehaviour
{
	public static AppManager instance;

	public int iChallengeStgNum;
	public string strLoadScene;
	public bool bGameStartFlg;
	public int iProfileNum;
	public bool bProfileFlg;
	public bool bEndingFlg;
	public int iEndingNum;
	public bool bStg11Clear;
	public int iKaifukuTicketNum;
	public int iKaifukuSenbeiTicketNum;

	// Today
	public int iYear;
	public int iMonth;
	public int iDay;

	// Purchases, read from the saved ones
	public bool bkakinNoAd;
	public bool bkakinSkipBtn;
	public bool bMugenDango;
	public bool bPlatinaSet;

	// No store answers here, so the shop prices keep these defaults.
	public string strItem1Price = "---";
	public string strItem2Price = "---";
	public string strItem3Price = "---";
	public string strItem4Price = "---";
	public string strItem5Price = "---";
	public string strItem6Price = "---";
	public string strItemPurchased = "已购买";

	void Awake()
	{
		instance = this;

		DateTime dtToday = DateTime.Today;
		iYear = dtToday.Year;
		iMonth = dtToday.Month;
		iDay = dtToday.Day;

		bkakinNoAd = PPManager.instance.getPPPurchase("yotumegami_noad") == "1";
		bkakinSkipBtn = PPManager.instance.getPPPurchase("yotumegami_skip") == "1";
		bMugenDango = PPManager.instance.getPPPurchase("yotumegami_mugen_odango") == "1";
		bPlatinaSet = PPManager.instance.getPPPurchase("yotumegami_platinum_set") == "1";
	}

	/// <summary>
	/// Asks the engine for the scene; callers go through "Load" with strLoadScene set to the scene
	/// that follows it.
	/// </summary>
	public void setMoveScene(string strSceneName)
	{
		Application.LoadLevel(strSceneName);
	}
}
