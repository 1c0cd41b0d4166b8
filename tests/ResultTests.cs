/*
 * Checks the Result scene that follows a cleared stage: what it shows on opening, the daily movie
 * offer against the interstitial ad, purchases that remove limits or ads, recovery items, the cost
 * of going on to the next stage, and the menu buttons. Each test sets save values through
 * PlayerPrefs, loads the scene with open, then drives it with taps on object paths and checks
 * labels, sprites and saved values. The save's Before date and the random seed chosen by sameDay
 * together decide whether the offer popup or an interstitial appears, so tests that must not see
 * the popup call sameDay(false) first.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultTests : TestScene
{
	const string strPopUp = "Middle/PopUp(Clone)/";

	/// <summary>A player who saw today's offer already, with a draw that wins or loses.</summary>
	static void sameDay(bool bWinDraw)
	{
		// Storing today's date as the last offer day means the scene sees the offer as already
		// shown today and falls back to the random draw.
		PlayerPrefs.SetInt("BeforeYear", DateTime.Today.Year);
		PlayerPrefs.SetInt("BeforeMonth", DateTime.Today.Month);
		PlayerPrefs.SetInt("BeforeDay", DateTime.Today.Day);
		// Picks the first seed from 0 to 99 for which a System.Random with that seed draws 1 from
		// 0–3 exactly when a winning draw is wanted. First throws if no seed in that range
		// matches.
		UnityEngine.Random.InitState(Enumerable.Range(0, 100).First(i => (new System.Random(i).Next(0, 4) == 1) == bWinDraw));
	}

	/// <summary>
	/// Stamina is a fraction of the bar, so the default 0.75 reads as "75/100". The two ticket
	/// counts start at zero unless given.
	/// </summary>
	static MonoBehaviour open(int iStage = 9, float fStamina = 0.75f, int iDango = 0, int iSenbei = 0)
	{
		PlayerPrefs.SetFloat("Sutamina", fStamina);
		PlayerPrefs.SetInt("kaifuku_ticket_dango", iDango);
		PlayerPrefs.SetInt("kaifuku_ticket_senbei", iSenbei);
		return load("Result", iStage);
	}

	[Fact]
	public void OpeningShowsTheStageTheSaveAndTheOffer()
	{
		// The save is empty here, with no earlier offer day, so the offer popup appears and the
		// day is written as today.
		open(12, iSenbei: 2);

		Assert.Equal("start12", sprite("ResultTitle").spriteName);
		Assert.True(AudioManager.instance.isPlaySound("stageclear"));
		Assert.Equal("75/100", label("Header/PowerText"));
		Assert.Equal("2", label("Header/Senbei/SenbeiNum"));
		Assert.NotNull(find("NendNetiveAd"));
		Assert.Equal(3f, EngineLoop.fTime);
		Assert.StartsWith("观看视频广告", label(strPopUp + "PopUpMessage"));
		Assert.Equal(DateTime.Today.Day, PlayerPrefs.GetInt("BeforeDay"));
	}

	[Theory]
	[InlineData(true, true, false)]
	[InlineData(false, false, true)]
	public void OnTheSameDayTheDrawDecidesBetweenOfferAndInterstitial(bool bWinDraw, bool bOffer, bool bInterstitial)
	{
		sameDay(bWinDraw);
		int iShown = AdNetworkInterstitial.iShowCount;

		open();

		// A won draw shows the offer and no interstitial. A lost draw shows no offer and raises
		// the interstitial count by exactly one.
		Assert.Equal(bOffer, find("Middle/PopUp(Clone)") != null);
		Assert.Equal(bInterstitial, AdNetworkInterstitial.iShowCount == iShown + 1);
	}

	[Fact]
	public void PurchasesShowInfinityAndTakeTheAdsAway()
	{
		PlayerPrefs.SetString("Purchase_yotumegami_mugen_odango", "1");
		sameDay(false);
		int iShown = AdNetworkInterstitial.iShowCount;
		// On this first opening the draw is lost, yet the unlimited purchase still keeps the
		// interstitial count unchanged.
		open();
		Assert.Equal("∞", label("Header/PowerText"));
		Assert.Null(find("Header/Dango"));
		Assert.Equal(iShown, AdNetworkInterstitial.iShowCount);

		PlayerPrefs.SetString("Purchase_yotumegami_noad", "1");
		open();
		Assert.Null(find("NendNetiveAd"));
		Assert.Null(find("Middle/PopUp(Clone)"));
	}

	[Fact]
	public void AWatchedMovieGivesASenbeiThatCanBeUsed()
	{
		// With no earlier day saved, the offer opens. Answering Yes gives one senbei ticket, which
		// then refills 20 from 50 to 70.
		open(fStamina: 0.5f);
		tap(strPopUp + "YesNo/Yes");
		Assert.NotNull(find("Middle/onegai(Clone)"));
		Assert.Equal("获得煎饼！         ", label(strPopUp + "PopUpMessage"));
		Assert.Equal("1", label("Header/Senbei/SenbeiNum"));
		Assert.Equal(1, PlayerPrefs.GetInt("kaifuku_ticket_senbei"));
		tap(strPopUp + "OK");

		// Uses the recovery under a locale with comma decimals, so the stamina text must still
		// read 70/100.
		commaDecimals();
		tap("Header/Senbei");
		tap(strPopUp + "Recovery/Recovery20");
		Assert.Equal("70/100", label("Header/PowerText"));
		Assert.Equal(0, PlayerPrefs.GetInt("kaifuku_ticket_senbei"));
	}

	[Fact]
	public void NoClosesTheOffer()
	{
		open();
		tap(strPopUp + "YesNo/No");
		Assert.Null(find("Middle/PopUp(Clone)"));
	}

	[Fact]
	public void TheNextStageStartsWithEnoughStamina()
	{
		sameDay(false);
		open();

		// Next asks for a confirmation. Yes takes the stage 10 cost of 0.3 from 0.75, leaving
		// 0.45, and loads Start through the Load level.
		tap("Menu/Next");
		Assert.Equal("四目神 \r\n消费  30.000002精神力进行游戏。   ", label(strPopUp + "PopUpMessage"));
		tap(strPopUp + "YesNo/Yes");

		Assert.Equal(0.45f, PlayerPrefs.GetFloat("Sutamina"));
		Assert.Equal(10, AppManager.instance.iChallengeStgNum);
		Assert.Equal("Start", AppManager.instance.strLoadScene);
		Assert.Equal("Load", Application.strRequestedLevel);
	}

	[Theory]
	[InlineData("11", 11)]
	[InlineData("12", 12)]
	[InlineData("", 11)]
	public void FromStage10TheBranchDecidesTheNextStage(string strBunki, int iNext)
	{
		PlayerPrefs.SetString("BunkiStg", strBunki);
		sameDay(false);
		open(10);
		// Next sets the following stage before any confirmation. From stage 10, BunkiStg "12"
		// leads to 12, and both "11" and an empty value lead to 11.
		tap("Menu/Next");
		Assert.Equal(iNext, AppManager.instance.iChallengeStgNum);
	}

	[Fact]
	public void BackingOutPutsTheStageBack()
	{
		sameDay(false);
		open(fStamina: 0.1f);
		// Tapping Next moves the stage number ahead, and No puts it back to 9.
		tap("Menu/Next");
		tap(strPopUp + "YesNo/No");
		Assert.Equal(9, AppManager.instance.iChallengeStgNum);

		tap("Menu/Next");
		// Stamina 0.1 is below the 0.3 cost, so a shortage popup appears. Its Yes opens the shop,
		// which hides the native ad until the shop closes, and the stage stays at 9.
		tap(strPopUp + "YesNo/Yes");
		Assert.StartsWith("精神力不足", label(strPopUp + "PopUpMessage"));
		tap(strPopUp + "YesNo/Yes");
		Assert.NotNull(find("KakinMenu"));
		Assert.Null(find("NendNetiveAd"));
		Assert.Equal(9, AppManager.instance.iChallengeStgNum);
		tap("KakinMenu/Close");
		Assert.NotNull(find("NendNetiveAd"));
	}

	[Fact]
	public void UnlimitedDangoStartsAtOnce()
	{
		PlayerPrefs.SetString("Purchase_yotumegami_mugen_odango", "1");
		open();
		// With unlimited dango, Next needs no confirmation and leaves stamina at 0.75.
		tap("Menu/Next");
		Assert.Equal("Start", AppManager.instance.strLoadScene);
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("Sutamina"));
	}

	[Theory]
	[InlineData(1, 0f)]
	[InlineData(2, 0.2f)]
	[InlineData(10, 0.3f)]
	[InlineData(14, 0.25f)]
	[InlineData(15, 0f)]
	public void TheCostTableAtItsEdges(int iStage, float fCost)
	{
		MonoBehaviour mb = open();
		AppManager.instance.iChallengeStgNum = iStage;
		// chkUsePower reads the stage number from AppManager, so setting it after loading is
		// enough to check each value in the table.
		Assert.Equal(fCost, (float)call(mb, "chkUsePower"));
	}

	[Fact]
	public void ADangoRefillsAndTheShopMarksPurchases()
	{
		PlayerPrefs.SetString("Purchase_yotumegami_short_story", "1");
		sameDay(false);
		open(fStamina: 0.2f, iDango: 1);
		// When the popup comes from a dango, only the full refill responds. Recovery20 reports a
		// disabled collider, and Recovery100 raises 0.2 to 100/100 and uses up the one dango.
		tap("Header/Dango");
		Assert.Equal("its collider is off", Host.tap(strPopUp + "Recovery/Recovery20"));
		tap(strPopUp + "Recovery/Recovery100");
		Assert.Equal("100/100", label("Header/PowerText"));
		Assert.Equal(0, PlayerPrefs.GetInt("kaifuku_ticket_dango"));
		tap(strPopUp + "OK");

		// The bought short-story item is marked as purchased in slot 4, and its lock button no
		// longer accepts taps.
		tap("Header/Shop");
		Assert.Equal("已购买", label("KakinMenu/PlaceLabel4"));
		Assert.Equal("---", label("KakinMenu/PlaceLabel3"));
		Assert.Equal("its collider is off", Host.tap("KakinMenu/KakinBtn4Lock"));
	}

	[Fact]
	public void HelpPagesThroughFivePicturesAndCloses()
	{
		sameDay(false);
		open();
		tap("Menu/Help");
		Assert.Equal("help1", sprite("Middle/Help(Clone)").spriteName);
		// The first tap after opening still shows help1, so closing the help takes five taps in
		// all.
		tap("Middle/Help(Clone)");
		Assert.Equal("help1", sprite("Middle/Help(Clone)").spriteName);
		for (int i = 0; i < 4; i++)
		{
			tap("Middle/Help(Clone)");
		}
		Assert.Null(find("Middle/Help(Clone)"));

		// The counter starts again at 1, so a second opening still shows its first page, and so
		// does one after a close half-way.
		tap("Menu/Help");
		Assert.Equal("help1", sprite("Middle/Help(Clone)").spriteName);
		tap("Middle/Help(Clone)");
		tap("Middle/Help(Clone)/Close");
		Assert.Null(find("Middle/Help(Clone)"));
		tap("Menu/Help");
		Assert.Equal("help1", sprite("Middle/Help(Clone)").spriteName);
		tap("Middle/Help(Clone)");
		Assert.Equal("help2", sprite("Middle/Help(Clone)").spriteName);
	}

	[Fact]
	public void TheConsentViewHidesTheAdWhileOpen()
	{
		sameDay(false);
		open();
		tap("Menu/KojinDoui");
		Assert.Null(find("NendNetiveAd"));
		tap("Middle/KojinDoui(Clone)/Close");
		Assert.Null(find("Middle/KojinDoui(Clone)"));
		Assert.NotNull(find("NendNetiveAd"));
	}

	[Fact]
	public void ResetUnlockLeaveAndSaveOnPause()
	{
		sameDay(false);
		open(fStamina: 0.5f);
		tap("Menu/Kaihou");
		Assert.Equal(14, PlayerPrefs.GetInt("ClearStgNum"));
		tap("Menu/Syokika");
		Assert.Equal(0, PlayerPrefs.GetInt("ClearStgNum"));

		// A pause writes the current stamina to the save. Each scene button then sets the matching
		// scene name on AppManager.
		EngineLoop.sendToAll("OnApplicationPause", true);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("Sutamina"));
		tap("Menu/Mypage");
		Assert.Equal("Mypage", AppManager.instance.strLoadScene);

		open();
		tap("Menu/Title");
		Assert.Equal("Title", AppManager.instance.strLoadScene);
	}
}
