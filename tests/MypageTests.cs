/*
 * Checks what the Mypage scene shows and saves: a first or later launch, the archive, which stage
 * and ending buttons the stage list locks given clear counts, branches and ending flags, the
 * resume prompt, the stamina cost of starting a stage and the ticket or shop path when stamina
 * falls short, the shop and short-story screens, resetting the save, debug buttons and saving
 * stamina on pause and quit. Each test writes PlayerPrefs first, mostly through later, then loads
 * the scene and taps objects by path. Results are read from labels, PlayerPrefs and
 * AppManager.instance.
 */
using System;
using UnityEngine;
using Xunit;

public class MypageTests : TestScene
{
	const string strList = "StgSelectMenu/Scroll View/BtnBase/";
	const string strPopUp = "Middle/PopUp(Clone)/";

	/// <summary>
	/// Marks the save as past its first launch and fills in stamina and tickets before loading.
	/// Stamina is a fraction, so the default 0.75 reads as 75/100, and nine cleared stages leave
	/// Stg9Btn open for the cost tests.
	/// </summary>
	static MonoBehaviour later(float fStamina = 0.75f, int iDango = 1, int iSenbei = 1, int iClearStgNum = 9)
	{
		PlayerPrefs.SetString("FirstKidou", "1");
		PlayerPrefs.SetFloat("Sutamina", fStamina);
		PlayerPrefs.SetInt("kaifuku_ticket_dango", iDango);
		PlayerPrefs.SetInt("kaifuku_ticket_senbei", iSenbei);
		PlayerPrefs.SetInt("ClearStgNum", iClearStgNum);
		return load("Mypage");
	}

	/// <summary>
	/// A button counts as locked when find returns its Lock child.
	/// </summary>
	static bool locked(string strButton)
	{
		return find(strList + strButton + "/Lock") != null;
	}

	[Fact]
	public void FirstLaunchSetsUpTheSaveAndShowsTheFirstPopup()
	{
		// With no FirstKidou key this is a first launch: the gauge starts full, ArchiveItem is
		// written as fourteen zeros and the first popup appears.
		load("Mypage");

		Assert.Equal("100/100", label("HeaderBack/PowerText"));
		Assert.Equal("0", label("HeaderBack/Dango/DangoNum"));
		Assert.Equal("00000000000000", PlayerPrefs.GetString("ArchiveItem"));
		// The clock standing at 1 shows that one second of engine time passed while the scene
		// started.
		Assert.Equal(1f, EngineLoop.fTime);
		Assert.StartsWith("为了推进游戏章节发展", label(strPopUp + "PopUpMessage"));
		Assert.True(AudioManager.instance.isPlaySound("title"));
		tap(strPopUp + "OK");
		Assert.Null(find("Middle/PopUp(Clone)"));
	}

	[Fact]
	public void ALaterLaunchShowsTheSaveAndRecordsToday()
	{
		PlayerPrefs.SetString("GalleryNew", "1");
		later();

		Assert.Equal("75/100", label("HeaderBack/PowerText"));
		Assert.Equal("1", label("HeaderBack/Senbei/SenbeiNum"));
		// BeforeDay holds only the day of the month.
		Assert.Equal(DateTime.Today.Day, PlayerPrefs.GetInt("BeforeDay"));
		Assert.NotNull(find("Menu/Gallery/GalleryNew"));
		Assert.Null(find("Middle/PopUp(Clone)"));

		// With unlimited dango bought, the gauge reads ∞ and the dango button is gone.
		PlayerPrefs.SetString("Purchase_yotumegami_mugen_odango", "1");
		load("Mypage");
		Assert.Equal("∞", label("HeaderBack/PowerText"));
		Assert.Null(find("HeaderBack/Dango"));
	}

	[Fact]
	public void TheArchiveShowsItsItemsAndTheirDetail()
	{
		PlayerPrefs.SetString("ArchiveItem", "10100000000000");
		later();

		tap("Menu/Archive");
		// Two '1' characters among the fourteen give 2/14. Btn2 follows the third character,
		// counting from zero, so it is open, while Btn1 sits on a '0' and stays covered.
		Assert.Equal("完成率： 2/14", label("ArchiveMenu/CompRitu"));
		Assert.Null(find("ArchiveMenu/Scroll View/BtnBase/Btn2/Lock"));
		Assert.StartsWith("covered by", Host.tap("ArchiveMenu/Scroll View/BtnBase/Btn1"));

		tap("ArchiveMenu/Scroll View/BtnBase/Btn2");
		Assert.Equal("archive_03", sprite("Middle/ArchiveItemDetail(Clone)/ArchiveImage").spriteName);
		Assert.StartsWith("装饰在相良家的照片", label("Middle/ArchiveItemDetail(Clone)/Scroll View/Logtext"));
		tap("Middle/ArchiveItemDetail(Clone)/Back");
		Assert.NotNull(find("ArchiveMenu"));
		tap("ArchiveMenu/Close");
		Assert.Null(find("ArchiveMenu"));
	}

	[Fact]
	public void TheStageListUnlocksByTheSave()
	{
		PlayerPrefs.SetString("EndingFlg", "100000000000");
		// Two cleared stages open Stg3Btn but not Stg4Btn. Only the first EndingFlg character is
		// set, so ED1 opens and ED2 stays locked.
		later(iClearStgNum: 2);

		tap("Menu/StgSelect");

		Assert.False(locked("Stg3Btn"));
		Assert.True(locked("Stg4Btn"));
		Assert.False(locked("ED1"));
		Assert.True(locked("ED2"));
		tap(strList + "ED2/Hint");
		Assert.Equal("为没有正确回答自己重要之物之人打开的道路     ", label(strPopUp + "PopUpMessage"));
		tap(strPopUp + "OK");
		Assert.NotNull(find("StgSelectMenu"));
	}

	/// <summary>
	/// No clears leave only stage 1 open. Ten clears open stage 10 but not 11. A BunkiStg of 12
	/// opens stage 12 while 11 stays shut. Twelve clears with Stg11Clear set open 11 while 14 stays
	/// shut.
	/// </summary>
	[Theory]
	[InlineData(0, "", "", "Stg1Btn", "Stg2Btn")]
	[InlineData(10, "", "", "Stg10Btn", "Stg11Btn")]
	[InlineData(10, "12", "", "Stg12Btn", "Stg11Btn")]
	[InlineData(12, "", "1", "Stg11Btn", "Stg14Btn")]
	public void TheUnlockTableAndItsBranches(int iClearStgNum, string strBunki, string strStg11Clear, string strOpen, string strShut)
	{
		PlayerPrefs.SetString("BunkiStg", strBunki);
		PlayerPrefs.SetString("Stg11Clear", strStg11Clear);
		later(iClearStgNum: iClearStgNum);

		tap("Menu/StgSelect");

		Assert.False(locked(strOpen));
		Assert.True(locked(strShut));
	}

	/// <summary>
	/// The sixth EndingFlg character shows Dammy2's title and the seventh shows Dammy's, each on
	/// its own.
	/// </summary>
	[Theory]
	[InlineData("000001000000", false, true)]
	[InlineData("000000100000", true, false)]
	[InlineData("000001100000", true, true)]
	[InlineData("000000000000", false, false)]
	public void DammyTitlesFollowEndings6And7(string strEndingFlg, bool bDammy, bool bDammy2)
	{
		PlayerPrefs.SetString("EndingFlg", strEndingFlg);
		later();

		tap("Menu/StgSelect");

		Assert.Equal(bDammy, find(strList + "Dammy/StgTitle") != null);
		Assert.Equal(bDammy2, find(strList + "Dammy2/StgTitle") != null);
	}

	/// <summary>
	/// Only a real stage number in PlayingGame brings the prompt; 0 and 100 open the list directly.
	/// </summary>
	[Theory]
	[InlineData(5, true)]
	[InlineData(0, false)]
	[InlineData(100, false)]
	public void AStageInProgressAsksToResume(int iPlayingGame, bool bPrompt)
	{
		PlayerPrefs.SetInt("PlayingGame", iPlayingGame);
		later();

		tap("Menu/StgSelect");

		Assert.Equal(bPrompt, find("Middle/PopUp(Clone)") != null);
		Assert.Equal(!bPrompt, find("StgSelectMenu") != null);
	}

	[Fact]
	public void ResumingCostsNothingAndNoClearsTheStageInProgress()
	{
		PlayerPrefs.SetInt("PlayingGame", 5);
		later();
		tap("Menu/StgSelect");
		tap(strPopUp + "YesNo/No");
		// No writes 100, the value that brings no prompt on the next visit.
		Assert.Equal(100, PlayerPrefs.GetInt("PlayingGame"));
		Assert.NotNull(find("StgSelectMenu"));

		PlayerPrefs.SetInt("PlayingGame", 5);
		later();
		tap("Menu/StgSelect");
		tap(strPopUp + "YesNo/Yes");
		Assert.Equal(5, AppManager.instance.iChallengeStgNum);
		// Resuming spends nothing, so the gauge keeps 75/100 and the next scene is Start.
		Assert.Equal("75/100", label("HeaderBack/PowerText"));
		Assert.Equal("Start", AppManager.instance.strLoadScene);
	}

	[Theory]
	[InlineData(0.25f, true)]
	[InlineData(0.24f, false)]
	public void StartingAStageSpendsItsCostWhenThereIsEnough(float fStamina, bool bStarts)
	{
		commaDecimals();
		later(fStamina);
		tap("Menu/StgSelect");
		tap(strList + "Stg9Btn");
		// Stage 9 costs 25, so 0.25 of stamina is just enough and leaves 0, while 0.24 falls short
		// and brings the shortage popup.
		Assert.StartsWith("此岸归还\r\n消费  25精神力", label(strPopUp + "PopUpMessage"));

		tap(strPopUp + "YesNo/Yes");

		Assert.Equal(bStarts, Application.strRequestedLevel == "Load");
		if (bStarts)
		{
			Assert.Equal(0f, PlayerPrefs.GetFloat("Sutamina"));
			Assert.Equal(9, PlayerPrefs.GetInt("PlayingGame"));
			Assert.Equal(9, AppManager.instance.iChallengeStgNum);
		}
		else
		{
			Assert.StartsWith("精神力不足", label(strPopUp + "PopUpMessage"));
		}
	}

	[Fact]
	public void TooLittleStaminaLeadsToTheTicketsOrTheShop()
	{
		commaDecimals();
		// With 0.05 stamina, no dango and one senbei, the first Yes accepts the cost and the
		// second accepts recovery. Recovery100 is off without a dango, and the senbei adds 0.20:
		// 0.05 + 0.20 = 0.25, shown as 25/100.
		later(0.05f, 0, 1);
		tap("Menu/StgSelect");
		tap(strList + "Stg9Btn");
		tap(strPopUp + "YesNo/Yes");
		tap(strPopUp + "YesNo/Yes");
		Assert.Equal("its collider is off", Host.tap(strPopUp + "Recovery/Recovery100"));
		tap(strPopUp + "Recovery/Recovery20");
		Assert.Equal(0, PlayerPrefs.GetInt("kaifuku_ticket_senbei"));
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("Sutamina"));
		tap(strPopUp + "OK");
		Assert.Equal("25/100", label("HeaderBack/PowerText"));
		Assert.NotNull(find("StgSelectMenu"));

		// With 0.1 stamina and no tickets at all, the recovery Yes leads to the shop instead.
		later(0.1f, 0, 0);
		tap("Menu/StgSelect");
		tap(strList + "Stg9Btn");
		tap(strPopUp + "YesNo/Yes");
		tap(strPopUp + "YesNo/Yes");
		Assert.NotNull(find("KakinMenu"));
	}

	[Fact]
	public void UnlimitedDangoStartsWithoutACost()
	{
		PlayerPrefs.SetString("Purchase_yotumegami_mugen_odango", "1");
		later();
		tap("Menu/StgSelect");
		tap(strList + "Stg9Btn");
		Assert.Equal("Start", AppManager.instance.strLoadScene);
		// Unlimited dango skips the cost popup and leaves the stored 0.75 untouched.
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("Sutamina"));
	}

	[Fact]
	public void ASeenEndingReplays()
	{
		// Only the second ending has been seen, so ED2 replays it as ending 2 in the Game scene.
		PlayerPrefs.SetString("EndingFlg", "010000000000");
		later();
		tap("Menu/StgSelect");
		tap(strList + "ED2");
		Assert.True(AppManager.instance.bEndingFlg);
		Assert.Equal(2, AppManager.instance.iEndingNum);
		Assert.Equal("Game", AppManager.instance.strLoadScene);
	}

	[Fact]
	public void ADangoRefillsTheGauge()
	{
		// With one dango and no senbei, Recovery20 is off, and Recovery100 fills 0.5 up to 1.0 and
		// uses up the dango.
		later(0.5f, 1, 0);
		tap("HeaderBack/Dango");
		Assert.Equal("its collider is off", Host.tap(strPopUp + "Recovery/Recovery20"));
		tap(strPopUp + "Recovery/Recovery100");
		Assert.Equal("100/100", label("HeaderBack/PowerText"));
		Assert.Equal("0", label("HeaderBack/Dango/DangoNum"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("Sutamina"));
	}

	[Fact]
	public void TheShopMarksWhatWasBought()
	{
		PlayerPrefs.SetString("Purchase_yotumegami_skip", "1");
		later();
		tap("HeaderBack/Shop");
		// Only the skip item is bought, so slot 5 shows the bought text and its button is locked,
		// while slot 1 shows ---.
		Assert.Equal("---", label("KakinMenu/PlaceLabel1"));
		Assert.Equal("已购买", label("KakinMenu/PlaceLabel5"));
		Assert.Equal("its collider is off", Host.tap("KakinMenu/KakinBtn5Lock"));
		tap("KakinMenu/Close");
		Assert.Null(find("KakinMenu"));
	}

	[Fact]
	public void TheShortStorySetAndItsPrompts()
	{
		later();
		tap("Menu/SShatena");
		tap(strPopUp + "YesNo/Yes");
		Assert.NotNull(find("KakinMenu"));
		tap("KakinMenu/SSExplain");
		Assert.StartsWith("特别短篇故事", label(strPopUp + "PopUpMessage"));
		tap(strPopUp + "OK");
		Assert.NotNull(find("KakinMenu"));

		// Unpaid, the set's lock takes the tap.
		Assert.StartsWith("covered by", Host.tap("Menu/SSSet"));
		Assert.Null(find("Middle/SSSet(Clone)"));

		// The purchase is stored and Mypage is loaded again so the set reads it.
		PPManager.instance.setPPPurchase("yotumegami_short_story");
		load("Mypage");
		tap("Menu/SSSet");
		Assert.NotNull(find("Middle/SSSet(Clone)/Lockmoji"));
		// Bought, but an ending is missing: the endings lock lies over the characters.
		Assert.StartsWith("covered by", Host.tap("Middle/SSSet(Clone)/Chara05"));
		Assert.Null(Application.strRequestedLevel);
		tap("Middle/SSSet(Clone)/Close");
		Assert.Null(find("Middle/SSSet(Clone)"));

		// With all twelve endings seen, Lockmoji is gone and a character opens its short story as
		// profile 5.
		PlayerPrefs.SetString("EndingFlg", "111111111111");
		tap("Menu/SSSet");
		Assert.Null(find("Middle/SSSet(Clone)/Lockmoji"));
		tap("Middle/SSSet(Clone)/Chara05");
		Assert.Equal(5, AppManager.instance.iProfileNum);
		Assert.Equal("Game", AppManager.instance.strLoadScene);
	}

	[Fact]
	public void ResettingTheSaveLocksTheCoversAgain()
	{
		MypageManager mm = (MypageManager)later(iClearStgNum: 5);
		// Kaihou raises ClearStgNum to 13.
		tap("Menu/Kaihou");
		Assert.Equal(13, PlayerPrefs.GetInt("ClearStgNum"));
		tap("Menu/StgSelect");
		Assert.False(locked("Stg5Btn"));

		tap("Menu/Syokika");
		tap(strPopUp + "YesNo/No");
		Assert.Null(find("Middle/PopUp(Clone)"));
		tap("Menu/Syokika");
		tap(strPopUp + "YesNo/Yes");

		Assert.Equal(0, PlayerPrefs.GetInt("ClearStgNum"));
		Assert.Equal("000000000000", PlayerPrefs.GetString("EndingFlg"));
		// activeSelf reads each Lock's own flag whatever the state of its parents; resetting turns
		// the locks back on.
		Assert.True(mm.goStg5Btn.transform.FindChild("Lock").gameObject.activeSelf);
		Assert.True(mm.goED1.transform.FindChild("Lock").gameObject.activeSelf);
	}

	[Fact]
	public void DebugButtonsSavePurchases()
	{
		later();
		// Puratina records the no-ad purchase and shows the gauge as ∞; Dango adds one ticket to
		// the one later stored.
		tap("Debug/Puratina");
		Assert.Equal("∞", label("HeaderBack/PowerText"));
		Assert.Equal("1", PPManager.instance.getPPPurchase("yotumegami_noad"));
		tap("Debug/Dango");
		Assert.Equal(2, PlayerPrefs.GetInt("kaifuku_ticket_dango"));
	}

	[Fact]
	public void LeavingSavesTheStamina()
	{
		later();
		tap("Menu/Gallery");
		Assert.Equal("Gallery", AppManager.instance.strLoadScene);

		later();
		tap("Menu/Title");
		Assert.Equal("Title", AppManager.instance.strLoadScene);

		// Recovery20 lifts 0.5 to 0.7 in the scene. The saved value is zeroed before the pause and
		// before quitting, so reading 0.7 afterwards shows the scene writes its own value back
		// each time.
		later(0.5f);
		tap("HeaderBack/Dango");
		tap(strPopUp + "Recovery/Recovery20");
		PlayerPrefs.SetFloat("Sutamina", 0f);
		EngineLoop.sendToAll("OnApplicationPause", true);
		Assert.Equal(0.7f, PlayerPrefs.GetFloat("Sutamina"));
		PlayerPrefs.SetFloat("Sutamina", 0f);
		tap("Menu/Quit");
		Assert.True(Application.bQuitRequested);
		EngineLoop.sendToAll("OnApplicationQuit", null);
		Assert.Equal(0.7f, PlayerPrefs.GetFloat("Sutamina"));
	}

	/// <summary>
	/// 0.456 rounds to 0.46, and the float sum 0.1f + 0.2f comes back equal to 0.3f.
	/// </summary>
	[Theory]
	[InlineData(0.7f, 0.7f)]
	[InlineData(0.456f, 0.46f)]
	[InlineData(0.1f + 0.2f, 0.3f)]
	public void StaminaIsRoundedToTwoPlaces(float fIn, float fOut)
	{
		MonoBehaviour mb = later();
		Assert.Equal(fOut, (float)call(mb, "setMarumeProccese", fIn));
	}
}
