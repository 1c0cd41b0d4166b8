/*
 * Drives the stage-result screen. On start it plays the clear music and shows the cleared stage's
 * title sprite. It loads stamina and recovery ticket counts from PlayerPrefs into the gauge and
 * labels, or shows an infinite gauge when the unlimited purchase is owned. Button handlers then
 * advance to the next stage, spend stamina, use tickets, open the shop, help or consent panels, or
 * return to the title. Popups are built in two calls: setPopUp instantiates one and stores its
 * buttons in goTmp, goTmp2 and goTmp3, and setPopUpBtnAddFunc binds handler names to those stored
 * buttons, so the two must run back to back.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using MyLib;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using UnityEngine.Purchasing.MiniJSON;

public class ResultManager : MonoBehaviour
{
	public GameObject goTopObj;
	public GameObject goBottomObj;
	public GameObject goMiddleObj;
	public GameObject goAllNotActive;
	public GameObject goMask;
	private GameObject goSceneFadeOut;
	public GameObject goOverRay;
	public GameObject goBlackScreen;
	public GameObject goPopUpBack;
	public GameObject goFadeIn;
	public GameObject goFade;
	public GameObject goPowerText;
	/// <summary>
	/// The popup currently on screen, or null; every close path destroys it and then nulls it, so
	/// later checks such as the one in showShopMenu see it as gone.
	/// </summary>
	private GameObject goPopUp;
	/// <summary>
	/// Scratch references that setPopUp fills with the popup's button container and its two choice
	/// buttons (goTmp2, goTmp3), read by setPopUpBtnAddFunc and cleared by tmpNull.
	/// </summary>
	private GameObject goTmp;
	private GameObject goTmp2;
	private GameObject goTmp3;
	private GameObject goHelp;

	public GameObject goPowerGauge;
	public GameObject goResultTitle;
	public GameObject goParticle;

	private int iKaifukuTicketNum;					//回復チケットの枚数
	private int iKaifukuSenbeiTicketNum;			//回復チケットの枚数
	public GameObject goDangoNum;
	public GameObject goSenbeiNum;
	/// <summary>
	/// Used as the index of the help page being shown, and reset to 1 whenever the help panel
	/// closes.
	/// </summary>
	private int iHelpCounter;		            //Helpが開かれた回数
	/// <summary>
	/// Stage number captured at scene start. startNextBtn advances AppManager's stage number before
	/// the player confirms, so resetPopUp and setKaifukuAction put this value back when the player
	/// backs out.
	/// </summary>
	private int iBeforClearStgNum;

	public GameObject goDango;
	public GameObject goSenbei;

	public GameObject goNendNetiveAd;

	//課金周り
	public GameObject goPlaceLabel1;	//「続くシリーズ」
	public GameObject goPlaceLabel2;	//「無限だんごセット」
	public GameObject goPlaceLabel3;	//「ショートストーリー」
	public GameObject goPlaceLabel4;	//「パルプンテ」
	public GameObject goPlaceLabel5;	//「スキップボタン」
	public GameObject goPlaceLabel6;	//「もう広告は見たくない」

	public GameObject goKakinMenu;		//課金メニュー
	public GameObject goGrayScreen;		//グレー背景
	/// <summary>
	/// Lock overlays of the six shop buttons; disabling a collider stops taps on that item once it
	/// is owned.
	/// </summary>
	public GameObject goKakinBtn1Lock;
	public GameObject goKakinBtn2Lock;
	public GameObject goKakinBtn3Lock;
	public GameObject goKakinBtn4Lock;
	public GameObject goKakinBtn5Lock;
	public GameObject goKakinBtn6Lock;

	public GameObject goOnegai;		//「ごじんりょくお願いします」

	public GameObject goKojinDoui;

	//////////////////////////////////////////////////////////////////////////////////////////////////////
	//起動時に音楽ストップ
	//////////////////////////////////////////////////////////////////////////////////////////////////////
	void Start ()
	{
		//ゲームクリア後は再度選択する
		iBeforClearStgNum = AppManager.instance.iChallengeStgNum;

		// Clips that this class later plays by key are set up here first.
		AudioManager.instance._SetData("stageclear", enumSoundType.BGM, false, 1, false);
		AudioManager.instance._SetData("cancel", enumSoundType.SE, false, 1, false);
		AudioManager.instance._SetData("button", enumSoundType.SE, false, 1, false);
		AudioManager.instance._SetData("pera", enumSoundType.SE, false, 1, false);
		AudioManager.instance._SetData("start", enumSoundType.SE, false, 1, false);
		AudioManager.instance._SetData("get", enumSoundType.SE, false, 1, false);

		//音楽を鳴らす。
		AudioManager.instance._ALLSoundStop();
		AudioManager.instance._Play("stageclear");

		// Shows the title sprite of the stage just played, before setStgNum can change the number.
		setStgResult(AppManager.instance.iChallengeStgNum);

		// The purchase flag is compared as a string: with "0" the gauge shows stored stamina, with
		// "1" it shows infinity, and any other value leaves both untouched.
		if(PPManager.instance.getPPPurchase("yotumegami_mugen_odango") == "0")
		{
			iKaifukuTicketNum = PlayerPrefs.GetInt("kaifuku_ticket_dango");
			iKaifukuSenbeiTicketNum = PlayerPrefs.GetInt("kaifuku_ticket_senbei");
			goDangoNum.GetComponent<UILabel>().text = iKaifukuTicketNum.ToString();
			goSenbeiNum.GetComponent<UILabel>().text = iKaifukuSenbeiTicketNum.ToString();
		

			//現在の行動力の設定
			float fNowPower = PlayerPrefs.GetFloat("Sutamina");
			// Example: a stored 0.45 fills the gauge to 0.45 and the label reads 45/100.
			goPowerGauge.GetComponent<UISprite>().fillAmount = setMarumeProccese(fNowPower);
			float fPowerAfter1Btm = goPowerGauge.GetComponent<UISprite>().fillAmount;
			float fPowerAfter2Btm = fPowerAfter1Btm * 100;
			goPowerText.GetComponent<UILabel>().text = fPowerAfter2Btm.ToString()+"/100";
		}
		else
		if(PPManager.instance.getPPPurchase("yotumegami_mugen_odango") == "1")
		{
			goPowerText.GetComponent<UILabel>().text = "∞";
			goPowerGauge.GetComponent<UISprite>().fillAmount= 1;
			goDango.SetActive(false);
			goSenbei.SetActive(false);
		}

		//広告非表示を購入していなければnend表示する
		if(!AppManager.instance.bkakinNoAd)
		{
			goNendNetiveAd.SetActive(true);
		}

		// chkMovieShow is evaluated last, so its side effects (saving today's date, possibly
		// showing an interstitial) only happen when neither the ad-free nor the unlimited purchase
		// is owned.
		if(!AppManager.instance.bkakinNoAd &&
		   				!AppManager.instance.bMugenDango && chkMovieShow())
			StartCoroutine("scMovieStart");
	}

	//////////////////////////////////////////////////////////////////////////////////////////////////////
	//コルーチン
	//////////////////////////////////////////////////////////////////////////////////////////////////////
	private IEnumerator scMovieStart()
	{
		// The offer appears three seconds after the result screen opens.
		yield return new WaitForSeconds(3f);

		//mp4を毎回表示させる為、Infoが抜けるたびに確認。

		setPopUp(
		"观看视频广告\r\n并获得煎饼吗？        ",
		"YesNo");
		// Yes runs showMovie and No runs resetPopUp.
		setPopUpBtnAddFunc("Movie");
	}

	private void showMovie()
	{
		// Closes the offer before the request panel and the video start.
		Destroy(goPopUp);
		goPopUp = null;
		StartCoroutine("scMoviePR");
	}

	private IEnumerator scMoviePR()
	{
		// The request panel stays up for four seconds before playback begins.
		setMiddleObj("Common/onegai",ref goOnegai);
		yield return new WaitForSeconds(4f);
		
		//視聴完了時に報酬を付与できるプレイスメントの表示を開始する
		GameObject.Find("AdfurikunMovieRewardUtility").GetComponent<AdfurikunMovieRewardUtility>().onMovieWatched = ctrlPopUpAfterMovieCM;
		// Both lines find the same scene object by name; the completion callback is assigned
		// before playback starts.
		GameObject.Find("AdfurikunMovieRewardUtility").GetComponent<AdfurikunMovieRewardUtility>().playMovieReward();
	}

	//日付が変わっていれば、または抽選に当たれば動画広告を表示する
	public bool chkMovieShow()
	{
		// Year, month and day are each compared on their own against the values saved at the last
		// showing, and any one being greater counts as a new day. With nothing saved, GetInt
		// yields 0, so the first run counts as new.
		bool bNewDay = AppManager.instance.iYear > PlayerPrefs.GetInt("BeforeYear")
			|| AppManager.instance.iMonth > PlayerPrefs.GetInt("BeforeMonth")
			|| AppManager.instance.iDay > PlayerPrefs.GetInt("BeforeDay");

		if(bNewDay)
		{
			//表示した日付を記録する
			PlayerPrefs.SetInt("BeforeYear", AppManager.instance.iYear);
			PlayerPrefs.SetInt("BeforeMonth", AppManager.instance.iMonth);
			PlayerPrefs.SetInt("BeforeDay", AppManager.instance.iDay);
			return true;
		}

		// On a day already seen, a one-in-four draw can still show the offer.
		if(setLotteryGimmik(4))
		{
			return true;
		}

		//動画を出さない場合はインタースティシャルを表示する
		if(!AppManager.instance.bkakinNoAd)
		{
			// Reached only when chkMovieShow returns false, so in Start the interstitial and the
			// video offer never both appear.
			AdsManager.instance.ctrlShowInters(true, 9999f);
		}
		return false;
	}

	protected bool setLotteryGimmik(int iLotteryNum)
	{
		// Range with int bounds excludes the upper bound, so with 4 the draw is 0 to 3 and matches
		// 1 once in four on average.
		int iLottery = UnityEngine.Random.Range(0, iLotteryNum);
		return iLottery == 1;
	}

	//シーン移行
	public void moveTitleScene()
	{
		// Input stays blocked during the 3.5 second wait, so no other button can start a second
		// scene change.
		goAllNotActive.SetActive(true);
		AudioManager.instance._Play("button");
		StartCoroutine("scMoveTitleScene");
	}
	private IEnumerator scMoveTitleScene()
	{
		yield return new WaitForSeconds(3.5f);
		AppManager.instance.strLoadScene = "Title";
		AppManager.instance.setMoveScene("Load");
	}
	/// <summary>
	/// Undoes the input block and removes the fade-in overlay.
	/// </summary>
	public void touchAvailable()
	{
		goAllNotActive.SetActive(false);
		goFadeIn.SetActive(false);
	}



	/// <summary>
	/// Saves the rounded gauge, waits four seconds behind the fade, then loads the scene named by
	/// the first array element.
	/// </summary>
	private IEnumerator scGoToNextScene(string[] strNextSceneName)
	{
		//2015/5/24
		AudioManager.instance._Play("button");
		goAllNotActive.SetActive(true);
		goFade.SetActive(true);

		//使用した精神力を記録する
		float fUsePower = goPowerGauge.GetComponent<UISprite>().fillAmount;
		fUsePower = setMarumeProccese(fUsePower);
		//保存してまだ使われている処理
		PlayerPrefs.SetFloat("Sutamina", fUsePower);
		PlayerPrefs.Save();

		//以下でやりたい処理
		yield return new WaitForSeconds(4);

		AppManager.instance.strLoadScene = strNextSceneName[0];
		AppManager.instance.setMoveScene("Load");
	}

	private IEnumerator startGameStart()
	{
		// The flag is raised for the whole coroutine and lowered only after the scene change is
		// requested.
		AppManager.instance.bGameStartFlg = true;

		if(PPManager.instance.getPPPurchase("yotumegami_mugen_odango") == "0")
		{//一部ゲーム内課金機能のON・OFF
			float fUsePower = goPowerGauge.GetComponent<UISprite>().fillAmount;
			fUsePower = setMarumeProccese(fUsePower);

			// Example: a gauge of 0.2 before stage 10, which costs 0.3, opens the not-enough
			// popup; its Yes button leads to setKaifukuAction.
			if (fUsePower < chkUsePower())
			{
				AudioManager.instance._Play("button");
				// The cost confirmation popup is replaced, not stacked.
				Destroy(goPopUp);
				goPopUp = null;

				setPopUp(
					"精神力不足\r\n要立即回复吗？       "
					,"YesNo","Red");
				setPopUpBtnAddFunc("NotEnoughPower");

				yield break;
			}

			//バグ処理
			goPowerGauge.GetComponent<UISprite>().fillAmount -= chkUsePower();
			//使用した精神力を記録する
			float fUsedPower = goPowerGauge.GetComponent<UISprite>().fillAmount;
			// Example: a gauge of 0.6 at stage 6 (cost 0.25) leaves 0.35, which is saved and shown
			// as 35/100.
			fUsedPower = setMarumeProccese(fUsedPower);
			//保存してまだ使われている処理
			PlayerPrefs.SetFloat("Sutamina", fUsedPower);
			PlayerPrefs.Save();
			//ここからゲーム自体で使う処理
			fUsedPower *= 100;
			goPowerText.GetComponent<UILabel>().text = fUsedPower.ToString()+"/100";
		}

		//2015/5/24
		AudioManager.instance._Play("start");
				// Input stays blocked during the four second fade, so the start cannot be
				// triggered twice.
				goAllNotActive.SetActive(true);

		goFade.SetActive(true);
		yield return new WaitForSeconds(4);

		AppManager.instance.strLoadScene = "Start";
		AppManager.instance.setMoveScene("Load");

		AppManager.instance.bGameStartFlg = false;
	}

	/// <summary>
	/// Picks the stage to play next. The nested if has no braces, so once 14 or more stages are
	/// cleared the whole chain is skipped and the number stays the same. At stage 10 the stored
	/// BunkiStg string chooses 11 or 12; otherwise the number goes up by one, e.g. 6 to 7.
	/// </summary>
	private void setStgNum()
	{
		//ゲームクリア後は再度選択する
		if(PPManager.instance.iClearStgNum < 14)
			if(AppManager.instance.iChallengeStgNum == 10 && PlayerPrefs.GetString("BunkiStg") == "11")
			{
				AppManager.instance.iChallengeStgNum = 11;
			}
			else if(AppManager.instance.iChallengeStgNum == 10 && PlayerPrefs.GetString("BunkiStg") == "12")
			{
				AppManager.instance.iChallengeStgNum = 12;
			}
			else
			{
				AppManager.instance.iChallengeStgNum +=1;
			}
	}
	/// <summary>
	/// Returns the gauge fraction a stage costs. Numbers outside 2 to 14 cost 0, so the shortage
	/// check in startGameStart never triggers for them.
	/// </summary>
	private float chkUsePower()
	{
		float fPower= 0;
		switch(AppManager.instance.iChallengeStgNum)
		{
		case 2	:	fPower = 0.2f;	break;
		case 3	:	fPower = 0.2f;	break;
		case 4	:	fPower = 0.2f;	break;
		case 5	:	fPower = 0.2f;	break;
		case 6	:	fPower = 0.25f;	break;
		case 7	:	fPower = 0.25f;	break;
		case 8	:	fPower = 0.25f;	break;
		case 9	:	fPower = 0.25f;	break;
		case 10	:	fPower = 0.3f;	break;
		case 11	:	fPower = 0.25f;	break;
		case 12	:	fPower = 0.25f;	break;
		case 13	:	fPower = 0.25f;	break;
		case 14	:	fPower = 0.25f;	break;
		default	:	break;
		}
		return fPower;
	}
	/// <summary>
	/// Returns the stage name used in the confirmation popup, or an empty string outside 2 to 14.
	/// </summary>
	private string makeStgTitleText()
	{
		string strStgTitleText = string.Empty;
		switch(AppManager.instance.iChallengeStgNum)
		{
		case 2	:	strStgTitleText = "手水舍";	break;
		case 3	:	strStgTitleText = "楼门";	break;
		case 4	:	strStgTitleText = "东京";	break;
		case 5	:	strStgTitleText = "相良家";	break;
		case 6	:	strStgTitleText = "卷轴";	break;
		case 7	:	strStgTitleText = "墨与笔";	break;
		case 8	:	strStgTitleText = "形代";	break;
		case 9	:	strStgTitleText = "此岸归还";	break;
		case 10	:	strStgTitleText = "四目神 ";	break;
		case 11	:	strStgTitleText = "离别";	break;
		case 12	:	strStgTitleText = "相良家的过去";	break;		//チャレンジステージ・分岐　色んな意味で変化
		case 13	:	strStgTitleText = "悠真";	break;
		case 14	:	strStgTitleText = "田形 ";	break;
		default	:	break;
		}

		return strStgTitleText;
	}
	/// <summary>
	/// Instantiates the prefab at the path, parents it under the middle layer, stores it in the ref
	/// field and also returns it.
	/// </summary>
	protected GameObject setMiddleObj(string strPrefabPath , ref GameObject goObj)
	{
		goObj = MyMethod.setInstantiate(strPrefabPath);
		MyMethod.setParrent(ref goObj , ref goMiddleObj);
		return goObj;
	}

	/* ボタン */
	public void setRecovoryPower()
	{
		//回復チケット使用
		AudioManager.instance._Play("button");
		// Example: no dango, two senbei and a half-full gauge open the recovery popup; a full
		// gauge skips it.
		if(iKaifukuTicketNum != 0 || iKaifukuSenbeiTicketNum != 0)
		{
			if(goPowerGauge.GetComponent<UISprite>().fillAmount != 1)
			{
				setPopUp(
					"使用物品\r\n回复全部精神力吗？       "
					,"Recovery");
				setPopUpBtnAddFunc("Recovory");
				return;
			}
		}
		
		// Reached when both counts are zero or the gauge is already full; the shop then opens if
		// either count is zero.
		if(iKaifukuTicketNum == 0 || iKaifukuSenbeiTicketNum == 0)
		{
			showShopMenu();
		}
	}

	/* ボタン */
	private void showShopMenu()
	{
		string eventName = "Result_Relese";
		Dictionary<string,object> dic = new Dictionary<string,object>();
		dic.Add("showShopMenu","1");
		// Records an analytics event each time the shop is opened.
		Analytics.CustomEvent(eventName, dic);

		//ショップメニューオープン
		AudioManager.instance._Play("button");
		if(goPopUp != null)									//回復メニューを開いている場合を考慮して、お金が足りて回復する前に閉じる
		{
			Destroy(goPopUp);								//回復メニューがひらかれている間に、お金が足りて回復が終わってしまうとそのままもっていけちゃう対策
			goPopUp = null;
		}
		//課金項目のtextを現地価格に書き換え
		goPlaceLabel1.GetComponent<UILabel>().text	= AppManager.instance.strItem1Price;
		// The labels do not follow the item numbers in order: label 2 shows item 6's price, and
		// labels 3 to 6 show items 2 to 5.
		goPlaceLabel2.GetComponent<UILabel>().text	= AppManager.instance.strItem6Price;
		goPlaceLabel3.GetComponent<UILabel>().text	= AppManager.instance.strItem2Price;
		goPlaceLabel4.GetComponent<UILabel>().text	= AppManager.instance.strItem3Price;
		goPlaceLabel5.GetComponent<UILabel>().text	= AppManager.instance.strItem4Price;
		goPlaceLabel6.GetComponent<UILabel>().text	= AppManager.instance.strItem5Price;

		goKakinMenu.SetActive(true);
		goGrayScreen.SetActive(true);
		// Runs after the prices are written, so owned items overwrite their price with the
		// purchased text.
		chkKakinPurchased();
		chkAllNonActiveBtn();

		//広告非表示を購入していない場合ネイティブ広告は表示されている。
        if(!AppManager.instance.bkakinNoAd)
        {
            // The native ad is hidden while the shop covers the screen and is shown again by
            // closeShopMenu.
            goNendNetiveAd.SetActive(false);
        }
	}

	/* ボタン */
	private void closeShopMenu()
	{
		//ショップメニュー終了
		AudioManager.instance._Play("cancel");
		goKakinMenu.SetActive(false);
		goGrayScreen.SetActive(false);
		
		//広告非表示を購入していない場合ネイティブ広告は表示されている。
        if(!AppManager.instance.bkakinNoAd)
        {
            goNendNetiveAd.SetActive(true);
        }
	}

	//回復チケットを使った時の関数
	/* ボタン */
	public void startRecovoryPower(string[] strArrArgs)
	{
		// The amount arrives as the only argument, bound by setPopUpBtnAddFunc: "1.0" spends a
		// dango ticket and "0.2" spends a senbei ticket.
		AudioManager.instance._Play("get");
		goParticle.SetActive(true);
		// The flash effect is created before setPopUp because this overload clears goTmp, goTmp2
		// and goTmp3; calling it afterwards would leave the OK button unbound.
		setMiddleObj("Effect/FlashOne");
		Destroy(goPopUp);
		goPopUp = null;

		setPopUp(
			"精神力回复了！    "
			,"OK");
		setPopUpBtnAddFunc("RecovoryAfter");

		if(strArrArgs[0] == "1.0")
		{
			iKaifukuTicketNum--;
			// The new count is set but not flushed here; the PlayerPrefs.Save below writes it
			// together with the stamina.
			PlayerPrefs.SetInt("kaifuku_ticket_dango",iKaifukuTicketNum);
			goDangoNum.GetComponent<UILabel>().text = iKaifukuTicketNum.ToString();
			//回復する処理
		}
		else
		if(strArrArgs[0] == "0.2")
		{
			iKaifukuSenbeiTicketNum--;
			PlayerPrefs.SetInt("kaifuku_ticket_senbei",iKaifukuSenbeiTicketNum);
			goSenbeiNum.GetComponent<UILabel>().text = iKaifukuSenbeiTicketNum.ToString();
			//回復する処理
		}
		// The add is not capped here, but NGUI clamps fillAmount to 0..1: 0.9 plus 0.2 is shown and
		// saved as 1.
		goPowerGauge.GetComponent<UISprite>().fillAmount += float.Parse(strArrArgs[0], CultureInfo.InvariantCulture);
		//10カ所以上あった場合の対処
		float fPowerAfter1 = goPowerGauge.GetComponent<UISprite>().fillAmount;
		// Example: 0.35 plus 0.2 may come out as 0.55000001; rounding gives 0.55 and the label
		// 55/100.
		fPowerAfter1 = setMarumeProccese(fPowerAfter1);

		float fPowerAfter2 = fPowerAfter1 * 100;
		goPowerText.GetComponent<UILabel>().text = fPowerAfter2.ToString()+"/100";
		//保存してまだ使われている処理
		PlayerPrefs.SetFloat("Sutamina", fPowerAfter1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Rounds to two decimals only when the default text form is longer than three characters. For
	/// example, 0.8 ("0.8") is returned as is, 0.35 is rounded and stays 0.35, and 1.6000000014
	/// becomes 1.6.
	/// </summary>
	private float setMarumeProccese(float fTargetNum)
	{
		//スタミナバグ解消用「1.6000000014」みたいな形のものがなくなるようにするための処理
		if(fTargetNum.ToString().Length > 3)
		{
			fTargetNum = (float)System.Math.Round(fTargetNum,2);
			return fTargetNum;
		}
		else
		{
			return fTargetNum;
		}

	}
	/// <summary>
	/// Writes the current rounded gauge value to Sutamina; called on quit and when the app goes to
	/// the background.
	/// </summary>
	private void savePower()
	{
		//現在の精神力を保存する

		float fNowPower = goPowerGauge.GetComponent<UISprite>().fillAmount;
		//スタミナバグ解消
		fNowPower = setMarumeProccese(fNowPower);
		//保存
		PlayerPrefs.SetFloat("Sutamina", fNowPower);
		PlayerPrefs.Save();	
	}
	private void OnApplicationQuit()
	{
		//終了時の場合
		savePower();
	}
	
	//裏に回った時
	private void OnApplicationPause (bool bStatus)
	{
		//終了時の場合
	    if (bStatus)
		{
			savePower();
		}
		else
		{
		}
	}

	public void All_delete()
	{
		AudioManager.instance._Play("button");
		// Erases every PlayerPrefs key, including the stamina, ticket counts and saved ad dates
		// that this class reads.
		PlayerPrefs.DeleteAll();
	}
	public void All_kaihou()
	{
		AudioManager.instance._Play("button");
		// Stores fourteen 1 characters under ArchiveItem and sets the cleared stage count to 14.
		PlayerPrefs.SetString("ArchiveItem", "11111111111111");
		PPManager.instance.setPP("ClearStgNum", 14);
	}

	public void showHelpPopUp()
	{
		//ヘルプを表示する
		setMiddleObj("Common/Help",ref goHelp);
	}
	/// <summary>
	/// Closes help and resets the page counter, so the next opening starts from the first page
	/// again.
	/// </summary>
	public void closeHelpPopUpSetting()
	{
		AudioManager.instance._Play("cancel");
		Destroy(goHelp);
		goHelp = null;
		iHelpCounter = 1;
	}
	public void setNextHelp()
	{
		// With the counter at 1, taps show help2, help3 and help4; the tap that reaches 5 shows
		// help5 and closes the panel at once.
		iHelpCounter++;
		goHelp.GetComponent<UISprite>().spriteName = "help"+iHelpCounter.ToString();
		AudioManager.instance._Play("pera");

		//画像表示終了
		if(iHelpCounter == 5)
		{
			Destroy(goHelp);
			goHelp = null;
			// Releases the help sprites that are no longer referenced after the panel is
			// destroyed.
			Resources.UnloadUnusedAssets();
			iHelpCounter = 1;
		}
	}

	//ステージの進行度に合わせて、リザルトの画面を変える処理
	private void setStgResult(int iChallengeStgNum)
	{
		//ナンバリングがいるか確認。03のようになっていないと。
		if(iChallengeStgNum < 10)
		{
			// Pads single digits: stage 3 gives start03 and stage 12 gives start12.
			goResultTitle.GetComponent<UISprite>().spriteName = "start0"+iChallengeStgNum;
		}
		else
		{
			goResultTitle.GetComponent<UISprite>().spriteName = "start"+iChallengeStgNum;
		}
	}

	/* Popup */
	private void setPopUp(string strPopMessage,string strBtnType, string strYesBtnColor = "")
	{
		// Instantiates the popup into goPopUp and keeps a second reference in goTmp for the child
		// lookups below.
		goTmp = setMiddleObj("Common/PopUp" , ref goPopUp);

		//PopUpメッセージ
		goTmp.transform.FindChild("PopUpMessage").gameObject.GetComponent<UILabel>().text = strPopMessage;
		
		// For YesNo, goTmp2 and goTmp3 become the Yes and No buttons; OK and Kaifuku keep only
		// goTmp and return before the colour step.
		if(strBtnType == "YesNo")
		{
			goTmp.transform.FindChild("YesNo").gameObject.SetActive(true);
			goTmp = goTmp.transform.FindChild("YesNo").gameObject;
			goTmp2 = goTmp.transform.FindChild("Yes").gameObject;
			goTmp3 = goTmp.transform.FindChild("No").gameObject;
		}
		else
		if(strBtnType == "OK")
		{
			goTmp.transform.FindChild("OK").gameObject.SetActive(true);
			goTmp = goTmp.transform.FindChild("OK").gameObject;
			return;
		}
		else
		if(strBtnType == "Kaifuku")
		{
			goTmp.transform.FindChild("Kaifuku").gameObject.SetActive(true);
			goTmp = goTmp.transform.FindChild("Kaifuku").gameObject;
			return;
		}
		else
		if(strBtnType == "Recovery")
		{
			goTmp.transform.FindChild("Recovery").gameObject.SetActive(true);
			goTmp = goTmp.transform.FindChild("Recovery").gameObject;

			goTmp2 = goTmp.transform.FindChild("Recovery100").gameObject;
			goTmp3 = goTmp.transform.FindChild("Recovery20").gameObject;
			// A ticket type with none left is dimmed and made untappable; because of the else, at
			// most one of the two is dimmed per call.
			if(iKaifukuTicketNum == 0)
			{
				goTmp2.GetComponent<UISprite>().color = new Color32(255,255,255,120);	//タッチ不能なことがわかるように少し透明度下げる
				goTmp2.GetComponent<BoxCollider>().enabled = false;						//タッチ不能にする
			}
			else
			if(iKaifukuSenbeiTicketNum == 0)
			{
				goTmp3.GetComponent<UISprite>().color = new Color32(255,255,255,120);	//タッチ不能なことがわかるように少し透明度下げる
				goTmp3.GetComponent<BoxCollider>().enabled = false;						//タッチ不能にする
			}
			return;
		}
		
		// YesNo popups reach this point (the other known types return earlier); unless Red was
		// asked for, the default sprites are swapped in.
		if(strYesBtnColor != "Red")		//赤ボタンのバージョンでなければ、通常のボタンにしかえる
		{
			goTmp2.GetComponent<UISprite>().spriteName = "button_yes";
			goTmp3.GetComponent<UISprite>().spriteName = "button_no_red";
		}
	}
	/// <summary>
	/// Binds handler names and argument arrays to the buttons that setPopUp just stored, so it must
	/// be called right after setPopUp and before anything calls tmpNull. Recovory also shows the
	/// close cross, and NotEnoughPower passes its two optional targets, empty by default, to
	/// setKaifukuAction.
	/// </summary>
	private void setPopUpBtnAddFunc(
		string strReplayGamePop,
		string strTarget = "",
		string strTarget2 = "")
	{
		switch(strReplayGamePop)
		{
		case "startNextBtn"	: MyMethod.setBm(ref goTmp2,"startGameStart", MyDT.EnumBtnTarget.SceneManager,new string[]{"",}); MyMethod.setBm(ref goTmp3,"resetPopUp", MyDT.EnumBtnTarget.SceneManager,new string[]{"",}); break;
		case "Recovory"		: MyMethod.setBm(ref goTmp2,"startRecovoryPower", MyDT.EnumBtnTarget.SceneManager,new string[]{"1.0",}); MyMethod.setBm(ref goTmp3,"startRecovoryPower", MyDT.EnumBtnTarget.SceneManager,new string[]{"0.2",}); goPopUp.transform.FindChild("batu").gameObject.SetActive(true); break;
		case "RecovoryAfter": MyMethod.setBm(ref goTmp,"resetPopUp", MyDT.EnumBtnTarget.SceneManager,new string[]{"",}); break;
		case "NotEnoughPower": MyMethod.setBm(ref goTmp2,"setKaifukuAction", MyDT.EnumBtnTarget.SceneManager,new string[]{strTarget,strTarget2}); MyMethod.setBm(ref goTmp3,"resetPopUp", MyDT.EnumBtnTarget.SceneManager,new string[]{"",}); break;
		case "Movie"		: MyMethod.setBm(ref goTmp2,"showMovie", MyDT.EnumBtnTarget.SceneManager,new string[]{""}); MyMethod.setBm(ref goTmp3,"resetPopUp", MyDT.EnumBtnTarget.SceneManager,new string[]{"",}); break;
		case "MoveAfter"	: MyMethod.setBm(ref goTmp,"resetPopUp", MyDT.EnumBtnTarget.SceneManager,new string[]{"",}); break;
		default				: break;
		}
	}

	private void setKaifukuAction()
	{
		// With no tickets of either kind the shop opens and the stage number goes back, since the
		// start was abandoned.
		if(iKaifukuTicketNum == 0 && iKaifukuSenbeiTicketNum == 0)
		{
			//回復手段無い場合、課金画面へ。
			showShopMenu();
			AppManager.instance.iChallengeStgNum = iBeforClearStgNum;
		}
		else
		{
			// Otherwise the shortage popup is swapped for the recovery choice.
			Destroy(goPopUp);
			goPopUp = null;
			setPopUp(
				"使用物品\r\n回复全部精神力吗？       "
				,"Recovery");
			setPopUpBtnAddFunc("Recovory");
		}
	}
	
	/// <summary>
	/// Advances the stage number first, so chkUsePower and makeStgTitleText describe the next
	/// stage; the unlimited purchase skips the cost popup and starts at once.
	/// </summary>
	private void startNextBtn()
	{
		AudioManager.instance._Play("button");
		setStgNum();
		if(PPManager.instance.getPPPurchase("yotumegami_mugen_odango") == "1")
		{
			StartCoroutine("startGameStart");
		}
		else
		{
			// Example: for stage 6 the message shows the stage name and a cost of 25.
			setPopUp(
				makeStgTitleText()+
				"\r\n消费  "+chkUsePower()*100+"精神力进行游戏。   "
				,"YesNo","Red");
			setPopUpBtnAddFunc("startNextBtn");
		}
	}
	private void resetPopUp()
	{
		AudioManager.instance._Play("cancel");
		goParticle.SetActive(false);
		// Restores the stage number that startNextBtn may have advanced, so cancelling leaves it
		// as it was.
		AppManager.instance.iChallengeStgNum = iBeforClearStgNum;
		Destroy(goPopUp);
		goPopUp = null;
	}
	/// <summary>
	/// Creates a prefab under the middle layer without keeping a reference, then clears the shared
	/// temp fields.
	/// </summary>
	protected void setMiddleObj(string strPrefabPath)
	{
		goTmp = MyMethod.setInstantiate(strPrefabPath);
		MyMethod.setParrent(ref goTmp , ref goMiddleObj);
		tmpNull();
	}

	/* tmp変数初期化 */
	protected void tmpNull()
	{
		goTmp = null;
		goTmp2 = null;
		goTmp3 = null;
	}
	public void ctrlPopUpAfterMovieCM()
	{
		setPopUp(
		"获得煎饼！         "
		,"OK");
		// The OK button is bound to resetPopUp.
		setPopUpBtnAddFunc("MoveAfter");
		// The count is read again from PlayerPrefs instead of taken from the field. The reward is
		// then saved as that stored value plus one, and the field keeps the saved count.
		iKaifukuSenbeiTicketNum = PlayerPrefs.GetInt("kaifuku_ticket_senbei")+1;
		goSenbeiNum.GetComponent<UILabel>().text = iKaifukuSenbeiTicketNum.ToString();
		PlayerPrefs.SetInt("kaifuku_ticket_senbei",iKaifukuSenbeiTicketNum);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The full set marks all six items owned and disables every lock. Otherwise each owned
	/// purchase marks only its own labels, with the unlimited dango purchase covering labels 2 and
	/// 3.
	/// </summary>
	private void chkKakinPurchased()
	{
		//セット買いして揃った場合
		if(PPManager.instance.getPPPurchase("yotumegami_platinum_set") == "1")
		{
			//全開放
			goPlaceLabel1.GetComponent<UILabel>().text 	= AppManager.instance.strItemPurchased;
			goPlaceLabel2.GetComponent<UILabel>().text 	= AppManager.instance.strItemPurchased;
			goPlaceLabel3.GetComponent<UILabel>().text 	= AppManager.instance.strItemPurchased;
			goPlaceLabel4.GetComponent<UILabel>().text 	= AppManager.instance.strItemPurchased;
			goPlaceLabel5.GetComponent<UILabel>().text 	= AppManager.instance.strItemPurchased;
			goPlaceLabel6.GetComponent<UILabel>().text 	= AppManager.instance.strItemPurchased;
			goKakinBtn1Lock.GetComponent<BoxCollider>().enabled = false;
			goKakinBtn2Lock.GetComponent<BoxCollider>().enabled = false;
			goKakinBtn3Lock.GetComponent<BoxCollider>().enabled = false;
			goKakinBtn4Lock.GetComponent<BoxCollider>().enabled = false;
			goKakinBtn5Lock.GetComponent<BoxCollider>().enabled = false;
			goKakinBtn6Lock.GetComponent<BoxCollider>().enabled = false;
		}
		//それ以外
		else
		{
			//購入済みの場合
			if(PPManager.instance.getPPPurchase("yotumegami_mugen_odango") == "1")
			{
				goPlaceLabel2.GetComponent<UILabel>().text 	= AppManager.instance.strItemPurchased;
				goPlaceLabel3.GetComponent<UILabel>().text 	= AppManager.instance.strItemPurchased;
				goKakinBtn2Lock.GetComponent<BoxCollider>().enabled = false;
				goKakinBtn3Lock.GetComponent<BoxCollider>().enabled = false;
			}
			if(PPManager.instance.getPPPurchase("yotumegami_short_story") == "1")
			{
				goPlaceLabel4.GetComponent<UILabel>().text 	= AppManager.instance.strItemPurchased;
				goKakinBtn4Lock.GetComponent<BoxCollider>().enabled = false;
			}
			if(PPManager.instance.getPPPurchase("yotumegami_skip") == "1")
			{
				goPlaceLabel5.GetComponent<UILabel>().text 	= AppManager.instance.strItemPurchased;
				goKakinBtn5Lock.GetComponent<BoxCollider>().enabled = false;
			}
			if(PPManager.instance.getPPPurchase("yotumegami_noad") == "1")
			{
				goPlaceLabel6.GetComponent<UILabel>().text 	= AppManager.instance.strItemPurchased;
				goKakinBtn6Lock.GetComponent<BoxCollider>().enabled = false;
			}
		}
	}

	/// <summary>
	/// Marks the set item as bought when all four separate purchases are owned while the set itself
	/// is not.
	/// </summary>
	private void chkAllNonActiveBtn()
	{
		//セット買いして揃った場合
		if(AppManager.instance.bkakinNoAd		 &&
		   AppManager.instance.bkakinSkipBtn	 &&
		   AppManager.instance.bMugenDango		 &&
		   PPManager.instance.getPPPurchase("yotumegami_short_story") == "1" &&
		   !AppManager.instance.bPlatinaSet
		   )
		{
			//全開放
			goPlaceLabel1.GetComponent<UILabel>().text 	= AppManager.instance.strItemPurchased;
			goKakinBtn1Lock.GetComponent<BoxCollider>().enabled = false;
		}
	}

	/// <summary>
	/// The native ad is hidden while the consent panel is open and restored by resetKojinDouiPopUp.
	/// </summary>
	private void openKojinDouiPopUp()
	{
		//広告非表示を購入していない場合ネイティブ広告は表示されている。
        if(!AppManager.instance.bkakinNoAd)
        {
            goNendNetiveAd.SetActive(false);
        }

		setMiddleObj("Common/KojinDoui",ref goKojinDoui);
	}
	private void resetKojinDouiPopUp()
	{
		Destroy(goKojinDoui);
		goKojinDoui = null;
		
		//広告非表示を購入していない場合ネイティブ広告は表示されている。
        if(!AppManager.instance.bkakinNoAd)
        {
            goNendNetiveAd.SetActive(true);
        }
	}
}
