/*
 * Runs a character gallery screen. On start it loads a profile CSV from Resources, registers and
 * plays sounds, and unlocks gallery cards from two PlayerPrefs digit strings, showing how many of
 * the 18 cards are unlocked. Picking a card slides the menu and detail panels with TweenPosition,
 * puts one atlas on the body, face and eye sprites, builds sprite names such as "chara05_face01",
 * and fills the profile labels from the CSV row. The face buttons step a shared iFaceCounter that
 * wraps between 1 and a maximum passed in their arguments. Popups and help panels are instantiated
 * under goMiddleObj, and the shared scratch fields goTmp, goTmp2 and goTmp3 carry objects from
 * setPopUp to setPopUpBtnAddFunc, so those two must run in that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System;
using MyLib;

#region TalkObj
/// <summary>
/// Groups the objects and components of a display with a full-body part and a face-icon part.
/// </summary>
public class TalkObj
{
	public GameObject goParrent;
	public GameObject goFullLabel;
	public GameObject goFullBodyBase;
	public UISprite uisFullBodyBase;
	public GameObject goFullBodyFace;
	public UISprite uisFullBodyFace;
	public GameObject goFaceLabel;
	public UILabel uilFaceLabel;
	public GameObject goFaceIconBase;
	public UISprite uisFaceIconBase;
	public GameObject goFaceIconFace;
	public UISprite uisFaceIconFace;
	/// <summary>
	/// Sets all twelve reference fields to null explicitly, which is also their default value.
	/// </summary>
	public TalkObj()
	{
		goParrent = null;
		goFullLabel = null;
		goFullBodyBase = null;
		goFullBodyFace = null;
		goFaceLabel = null;
		uilFaceLabel = null;
		goFaceIconBase = null;
		goFaceIconFace = null;
		uisFullBodyBase = null;
		uisFullBodyFace = null;
		uisFaceIconBase = null;
		uisFaceIconFace = null;
	}
}
#endregion

/// <summary>
/// Holds its own UI state in fields, and its methods are reached by name through MyMethod.setBm
/// bindings and Unity callbacks.
/// </summary>
public class GalleryManager : MonoBehaviour
{
	#region Inspector
	public GameObject goTopObj;
	public GameObject goBottomObj;
	public GameObject goMiddleObj;
	public GameObject goAllNotActive;
	public GameObject goMask;
	GameObject goSceneFadeOut;
	public GameObject goOverRay;
	public GameObject goBlackScreen;
	public GameObject goPopUpBack;
	public GameObject goFadeIn;
	public GameObject goFade;

	/// <summary>
	/// Scratch references that several methods overwrite. Their value is only meaningful right
	/// after the method that last set them.
	/// </summary>
	GameObject goTmp;
	GameObject goTmp2;
	GameObject goTmp3;
	#region GalleryMenu
	public GameObject goGalleryMenu;
	public GameObject goGalleryDetail;
	public GameObject goFullBody;
	public GameObject goFace;
	public GameObject goEye;

	/// <summary>
	/// One atlas per character number. setFullBody picks one by the zero-padded number, and any
	/// number without a case gets a null atlas.
	/// </summary>
	public UIAtlas uiaFullBodyChara_30;
	public UIAtlas uiaFullBodyChara_40;
	public UIAtlas uiaFullBodyChara_13;
	public UIAtlas uiaFullBodyChara_04;
	public UIAtlas uiaFullBodyChara_05;
	public UIAtlas uiaFullBodyChara_06;
	public UIAtlas uiaFullBodyChara_10;
	public UIAtlas uiaFullBodyChara_09;
	public UIAtlas uiaFullBodyChara_03;
	public UIAtlas uiaFullBodyChara_07;
	public UIAtlas uiaFullBodyChara_14;
	public UIAtlas uiaFullBodyChara_08;
	public UIAtlas uiaFullBodyChara_12;



	public TweenPosition twpTmp;
	/// <summary>
	/// False until the first showGallery. That first call enables the panel tweens, and later calls
	/// replay them forward after resetGalleryDetail has reversed them.
	/// </summary>
	public bool bGalleryShow;
	public GameObject goCard1on;
	public GameObject goCard1off;
	public GameObject goCard2on;
	public GameObject goCard2off;
	/// <summary>
	/// Current face index, 1-based. The face buttons wrap it between 1 and iMaxFaceNum, and
	/// resetGalleryDetail sets it back to 1.
	/// </summary>
	int iFaceCounter = 1;


	public TextAsset taProfileCsvFile;
	public TextAsset taAfterStoryCsvFile;
	/// <summary>
	/// Profile table from MyCSV.CSVLoad. setProfile reads row = character number and columns 0 to
	/// 8.
	/// </summary>
	public string[,] strProfileTmpLoadText = null;
	public string[,] strAfterStoryTmpLoadText = null;
	public GameObject goName;
	public GameObject goNameRoma;
	public GameObject goBrithDay;
	public GameObject goSeiza;
	public GameObject goAge;
	public GameObject goHobby;
	public GameObject goFavoriteFood;
	public GameObject goEtc;
	public GameObject goCard1Set;
	public GameObject goCard2Set;
	public GameObject goShortStoryBtn;
	public GameObject goCharaExplain;
	public GameObject goCardCompRitu;
	public GameObject goCard2Lock;
	GameObject goHelpGallery;

	public GameObject goFaceUp;
	public GameObject goFaceDown;
	/// <summary>
	/// Upper bound for iFaceCounter, parsed again from the button arguments on every face button
	/// press.
	/// </summary>
	int iMaxFaceNum;

	public GameObject goPopUp;

	#endregion

	#endregion

	#region Start

	void Awake()
	{

	}

	/// <summary>
	/// The CSV must be loaded before any card can be shown, because setProfile indexes
	/// strProfileTmpLoadText directly.
	/// </summary>
	void Start()
	{
		if (AppManager.instance.iChallengeStgNum == 0)
		{
		}

		if (!AppManager.instance.bkakinNoAd)
		{
		}
		else if (AppManager.instance.bkakinNoAd)
		{
		}

		setProfileCsvData();




		// Sounds are registered with _SetData before any _Play call uses their names.
		AudioManager.instance._SetData("gallery", enumSoundType.BGM, false, 1, true);
		AudioManager.instance._SetData("cancel", enumSoundType.SE, false, 1f, false);
		AudioManager.instance._SetData("button", enumSoundType.SE, false, 0.7f, false);
		AudioManager.instance._SetData("pera", enumSoundType.SE, false, 1f, false);


		// Stops whatever is playing, then starts the gallery track, so only the gallery BGM
		// remains.
		AudioManager.instance._ALLSoundStop();

		AudioManager.instance._Play("gallery");

		makeGallerySelect();
	}

	/// <summary>
	/// Raises bGameStartFlg, fades out the "title" sound over 3 s, blocks input with goAllNotActive
	/// and shows the fade. After 4 s it loads "Game" through the "Load" scene and clears the flag.
	/// </summary>
	IEnumerator startGameStart()
	{
		AppManager.instance.bGameStartFlg = true;
		AudioManager.instance._StopEffect("title", 3.0f);

		goAllNotActive.SetActive(true);
		goFade.SetActive(true);
		yield return new WaitForSeconds(4.0f);

		AppManager.instance.strLoadScene = "Game";
		AppManager.instance.setMoveScene("Load");

		AppManager.instance.bGameStartFlg = false;
	}

	/// <summary>
	/// Lifts the input blocker and hides the fade-in overlay, making the screen touchable again.
	/// </summary>
	public void touchAvailable()
	{
		goAllNotActive.SetActive(false);
		goFadeIn.SetActive(false);

	}

	#endregion

	#region Gallery

	/// <summary>
	/// Expected arguments: [0] character number, [1] card button number, [2] suffix for the
	/// "Setteiga" sprite, [3] number of faces. The page sound plays even when the card turns out to
	/// be locked.
	/// </summary>
	void showGallery(string[] strArrArgs)
	{
		AudioManager.instance._Play("pera");

		// An active "Lock" child marks a locked card, and nothing else happens for it.
		if (goGalleryMenu.transform.FindChild("Card" + strArrArgs[1] + "/Lock").gameObject.activeSelf)
		{
			return;
		}

		chkCard2(strArrArgs[1]);

		if (!bGalleryShow)
		{
			goGalleryMenu.GetComponent<TweenPosition>().enabled = true;
			goGalleryDetail.GetComponent<TweenPosition>().enabled = true;
			bGalleryShow = true;
		}
		else if (bGalleryShow)
		{
			goGalleryMenu.GetComponent<TweenPosition>().PlayForward();
			goGalleryDetail.GetComponent<TweenPosition>().PlayForward();
		}

		goGalleryDetail.SetActive(true);


		// Cancels a pending scResetChara from a recent close. Otherwise it could null the atlases
		// set just below about 0.5 s after reopening. It works by name because resetGalleryDetail
		// starts the coroutine with a string.
		StopCoroutine("scResetChara");
		// setFullBody must run first because it assigns the atlases the body, face and eye sprite
		// names refer to.
		setFullBody(strArrArgs[0]);
		setBody(strArrArgs[0]);
		setFace("1", strArrArgs[0]);

		setProfile(strArrArgs[0]);
		setSetteiga(strArrArgs[2]);

		// Both face buttons get the character number and face count as their arguments, which
		// setFaceUp and setFaceDown read as [0] and [1].
		MyMethod.setBm(ref goFaceUp, "setFaceUp", MyDT.EnumBtnTarget.SceneManager, new string[] { strArrArgs[0], strArrArgs[3] }, false);
		MyMethod.setBm(ref goFaceDown, "setFaceDown", MyDT.EnumBtnTarget.SceneManager, new string[] { strArrArgs[0], strArrArgs[3] }, false);
	}

	/// <summary>
	/// An active "CardNum2On" child on the chosen card unlocks the second card tab and shows the
	/// face buttons. Otherwise the tab lock is shown and the face buttons stay as
	/// resetGalleryDetail left them.
	/// </summary>
	void chkCard2(string strBtnNum)
	{
		goTmp = goGalleryMenu.transform.FindChild("Card" + strBtnNum).gameObject;

		if (goTmp.transform.FindChild("CardNum2On").gameObject.activeSelf)
		{
			goCard2Lock.SetActive(false);

			goFaceUp.SetActive(true);
			goFaceDown.SetActive(true);
		}
		else
		{
			goCard2Lock.SetActive(true);
		}
	}

	/// <summary>
	/// Each digit position i in the two flag strings belongs to card i+1. Example: Card1
	/// "110000000" and Card2 "100000000" give card 1 both marks (+2) and card 2 one mark (+1), so
	/// the label reads "3/18".
	/// </summary>
	void makeGallerySelect()
	{
		int iTmpCounter = 0;

		string strTmpCard1Flg = PlayerPrefs.GetString("GalleryCard1Flg");
		string strTmpCard2Flg = PlayerPrefs.GetString("GalleryCard2Flg");

		// A missing PlayerPrefs key yields an empty string, which is treated as nine zeros (all
		// locked).
		if (strTmpCard1Flg == string.Empty || strTmpCard1Flg == null)
		{
			strTmpCard1Flg = "000000000";
		}

		if (strTmpCard2Flg == string.Empty || strTmpCard2Flg == null)
		{
			strTmpCard2Flg = "000000000";
		}

		// The Card2 string is indexed at the same positions, so it needs at least as many digits
		// as the positions checked here.
		for (int i = 0; i < strTmpCard1Flg.Length; i++)
		{
			// Only the first nine positions are used, matching Card1 to Card9.
			if (i > 8)
			{
				break;
			}

			// First-only unlock shows the single mark. A '0' in the first string leaves the card
			// as the prefab has it.
			if (strTmpCard1Flg.Substring(i, 1) == "1" && strTmpCard2Flg.Substring(i, 1) == "0")
			{
				goTmp = goGalleryMenu.transform.FindChild("Card" + (i + 1).ToString()).gameObject;
				goTmp.transform.FindChild("Lock").gameObject.SetActive(false);
				goTmp.transform.FindChild("CardNum1On").gameObject.SetActive(true);
				iTmpCounter++;
			}
			else if (strTmpCard1Flg.Substring(i, 1) == "1" && strTmpCard2Flg.Substring(i, 1) == "1")
			{
				goTmp = goGalleryMenu.transform.FindChild("Card" + (i + 1).ToString()).gameObject;
				goTmp.transform.FindChild("Lock").gameObject.SetActive(false);
				goTmp.transform.FindChild("CardNum1On").gameObject.SetActive(false);
				goTmp.transform.FindChild("CardNum2On").gameObject.SetActive(true);
				iTmpCounter += 2;
			}
		}
		// 18 is the total for nine cards at up to two marks each.
		goCardCompRitu.GetComponent<UILabel>().text = iTmpCounter.ToString() + "/18";
	}

	/// <summary>
	/// A single-digit number gets a leading zero, so "5" becomes "05" and selects
	/// uiaFullBodyChara_05.
	/// </summary>
	protected void setFullBody(string strCharaNum)
	{

		if (strCharaNum.Length == 1)
		{
			strCharaNum = strCharaNum.Insert(0, "0");

		}
		goFullBody.SetActive(true);


		switch (strCharaNum)
		{
			case "30":
				goFullBody.GetComponent<UISprite>().atlas = uiaFullBodyChara_30;
				goFace.GetComponent<UISprite>().atlas = uiaFullBodyChara_30;
				goEye.GetComponent<UISprite>().atlas = uiaFullBodyChara_30;
				break;

			case "40":
				goFullBody.GetComponent<UISprite>().atlas = uiaFullBodyChara_40;
				goFace.GetComponent<UISprite>().atlas = uiaFullBodyChara_40;
				goEye.GetComponent<UISprite>().atlas = uiaFullBodyChara_40;
				break;

			case "04":
				goFullBody.GetComponent<UISprite>().atlas = uiaFullBodyChara_04;
				goFace.GetComponent<UISprite>().atlas = uiaFullBodyChara_04;
				goEye.GetComponent<UISprite>().atlas = uiaFullBodyChara_04;
				break;
			case "05":
				goFullBody.GetComponent<UISprite>().atlas = uiaFullBodyChara_05;
				goFace.GetComponent<UISprite>().atlas = uiaFullBodyChara_05;
				goEye.GetComponent<UISprite>().atlas = uiaFullBodyChara_05;
				break;
			case "06":
				goFullBody.GetComponent<UISprite>().atlas = uiaFullBodyChara_06;
				goFace.GetComponent<UISprite>().atlas = uiaFullBodyChara_06;
				goEye.GetComponent<UISprite>().atlas = uiaFullBodyChara_06;
				break;
			case "10":
				goFullBody.GetComponent<UISprite>().atlas = uiaFullBodyChara_10;
				goFace.GetComponent<UISprite>().atlas = uiaFullBodyChara_10;
				goEye.GetComponent<UISprite>().atlas = uiaFullBodyChara_10;
				break;
			case "09":
				goFullBody.GetComponent<UISprite>().atlas = uiaFullBodyChara_09;
				goFace.GetComponent<UISprite>().atlas = uiaFullBodyChara_09;
				goEye.GetComponent<UISprite>().atlas = uiaFullBodyChara_09;
				break;
			case "03":
				goFullBody.GetComponent<UISprite>().atlas = uiaFullBodyChara_03;
				goFace.GetComponent<UISprite>().atlas = uiaFullBodyChara_03;
				goEye.GetComponent<UISprite>().atlas = uiaFullBodyChara_03;
				break;
			case "07":
				goFullBody.GetComponent<UISprite>().atlas = uiaFullBodyChara_07;
				goFace.GetComponent<UISprite>().atlas = uiaFullBodyChara_07;
				goEye.GetComponent<UISprite>().atlas = uiaFullBodyChara_07;
				break;
			case "08":
				goFullBody.GetComponent<UISprite>().atlas = uiaFullBodyChara_08;
				goFace.GetComponent<UISprite>().atlas = uiaFullBodyChara_08;
				goEye.GetComponent<UISprite>().atlas = uiaFullBodyChara_08;
				break;
			case "12":
				goFullBody.GetComponent<UISprite>().atlas = uiaFullBodyChara_12;
				goFace.GetComponent<UISprite>().atlas = uiaFullBodyChara_12;
				goEye.GetComponent<UISprite>().atlas = uiaFullBodyChara_12;
				break;
			case "13":
				goFullBody.GetComponent<UISprite>().atlas = uiaFullBodyChara_13;
				goFace.GetComponent<UISprite>().atlas = uiaFullBodyChara_13;
				goEye.GetComponent<UISprite>().atlas = uiaFullBodyChara_13;
				break;
			case "14":
				goFullBody.GetComponent<UISprite>().atlas = uiaFullBodyChara_14;
				goFace.GetComponent<UISprite>().atlas = uiaFullBodyChara_14;
				goEye.GetComponent<UISprite>().atlas = uiaFullBodyChara_14;
				break;

			default:
				goFullBody.GetComponent<UISprite>().atlas = null;
				goFace.GetComponent<UISprite>().atlas = null;
				goEye.GetComponent<UISprite>().atlas = null;
				break;
		}

		if (goFullBody.activeSelf)
		{
			// For "05" the eye starts on "chara05_me1", and the animation cycles sprites prefixed
			// "chara05_me".
			goEye.GetComponent<UISprite>().spriteName = "chara" + strCharaNum + "_me1";

			// パラパラ漫画の切り替え
			goEye.GetComponent<UISpriteAnimation>().namePrefix = "chara" + strCharaNum + "_me";
		}

	}


	/// <summary>
	/// Pads both numbers, so ("1", "5") gives "chara05_face01". An empty face number has length 0,
	/// skips padding, and clears the face sprite name.
	/// </summary>
	protected void setFace(string strFaceNum, string strCharaNum)
	{
		if (strCharaNum.Length == 1)
		{
			strCharaNum = strCharaNum.Insert(0, "0");
		}

		if (strFaceNum.Length == 1)
		{
			strFaceNum = strFaceNum.Insert(0, "0");

		}
		if (strFaceNum == string.Empty || strFaceNum == null)
		{
			goFace.GetComponent<UISprite>().spriteName = string.Empty;
			return;
		}

		goFace.GetComponent<UISprite>().spriteName = "chara" + strCharaNum + "_face" + strFaceNum;
	}

	/// <summary>
	/// Steps forward and wraps. With 3 faces the counter goes 1 → 2 → 3 → 1.
	/// </summary>
	protected void setFaceUp(string[] strArrArgs)
	{
		AudioManager.instance._Play("button");

		iMaxFaceNum = int.Parse(strArrArgs[1]);
		string strCharaNum = strArrArgs[0];

		if (strCharaNum.Length == 1)
		{
			strCharaNum = strCharaNum.Insert(0, "0");
		}

		if (iFaceCounter >= iMaxFaceNum)
		{
			iFaceCounter = 1;
		}
		else
		{
			iFaceCounter++;
		}

		string strTmpFaceNum = iFaceCounter.ToString();

		// Pads to two digits so 7 becomes "07", matching the "_faceNN" sprite names.
		if (strTmpFaceNum.Length == 1)
		{
			strTmpFaceNum = strTmpFaceNum.Insert(0, "0");
		}

		goFace.GetComponent<UISprite>().spriteName = "chara" + strCharaNum + "_face" + strTmpFaceNum;
	}

	/// <summary>
	/// Steps backward and wraps. With 3 faces the counter goes 1 → 3 → 2 → 1.
	/// </summary>
	protected void setFaceDown(string[] strArrArgs)
	{
		AudioManager.instance._Play("button");

		iMaxFaceNum = int.Parse(strArrArgs[1]);
		string strCharaNum = strArrArgs[0];

		if (strCharaNum.Length == 1)
		{
			strCharaNum = strCharaNum.Insert(0, "0");
		}

		if (iFaceCounter <= 1)
		{
			iFaceCounter = iMaxFaceNum;
		}
		else
		{
			iFaceCounter--;
		}

		string strTmpFaceNum = iFaceCounter.ToString();

		if (strTmpFaceNum.Length == 1)
		{
			strTmpFaceNum = strTmpFaceNum.Insert(0, "0");
		}

		goFace.GetComponent<UISprite>().spriteName = "chara" + strCharaNum + "_face" + strTmpFaceNum;
	}

	/// <summary>
	/// The body sprite is just "chara" plus the padded number, for example "chara05".
	/// </summary>
	private void setBody(string strCharaNum)
	{
		if (strCharaNum.Length == 1)
		{
			strCharaNum = strCharaNum.Insert(0, "0");
		}

		goFullBody.GetComponent<UISprite>().spriteName = "chara" + strCharaNum;
	}

	/// <summary>
	/// Restores the card 1 tab, hides the face buttons, resets the face counter and plays both
	/// panel tweens in reverse.
	/// </summary>
	void resetGalleryDetail()
	{
		AudioManager.instance._Play("cancel");

		goCard1on.SetActive(true);
		goCard1off.SetActive(false);
		goCard2on.SetActive(false);
		goCard2off.SetActive(true);
		goCard1Set.SetActive(true);
		goCard2Set.SetActive(false);

		goFaceUp.SetActive(false);
		goFaceDown.SetActive(false);

		iFaceCounter = 1;

		goGalleryMenu.GetComponent<TweenPosition>().PlayReverse();
		goGalleryDetail.GetComponent<TweenPosition>().PlayReverse();

		// The atlases are cleared only after the coroutine's 0.5 s wait. showGallery stops it if
		// the detail panel is reopened sooner.
		StartCoroutine("scResetChara");
	}

	void resetChara()
	{
		goFullBody.GetComponent<UISprite>().atlas = null;
		goFace.GetComponent<UISprite>().atlas = null;
		goEye.GetComponent<UISprite>().atlas = null;
	}

	IEnumerator scResetChara()
	{
		yield return new WaitForSeconds(0.5f);
		resetChara();
	}

	/// <summary>
	/// [0] is the target scene and [1] is the fade time in seconds. The time is parsed with the
	/// invariant culture so "1.5" parses the same on every device locale, and it sets the audio
	/// fade, the visual fade duration and the wait.
	/// </summary>
	IEnumerator scGoToNextScene(string[] strNextSceneName)
	{
		AudioManager.instance._Play("button");
		AudioManager.instance._StopEffect("gallery", float.Parse(strNextSceneName[1], CultureInfo.InvariantCulture));

		goAllNotActive.SetActive(true);
		goFade.SetActive(true);
		goFade.GetComponent<TweenAlpha>().duration = float.Parse(strNextSceneName[1], CultureInfo.InvariantCulture);

		yield return new WaitForSeconds(float.Parse(strNextSceneName[1], CultureInfo.InvariantCulture));

		AppManager.instance.strLoadScene = strNextSceneName[0];
		AppManager.instance.setMoveScene("Load");
	}




	/// <summary>
	/// Shows the first card tab and the face buttons.
	/// </summary>
	public void setCard1()
	{
		AudioManager.instance._Play("pera");

		goCard1on.SetActive(true);
		goCard1off.SetActive(false);
		goCard2on.SetActive(false);
		goCard2off.SetActive(true);
		goCard1Set.SetActive(true);
		goCard2Set.SetActive(false);

		goFaceUp.SetActive(true);
		goFaceDown.SetActive(true);
	}

	/// <summary>
	/// Shows the second card tab. The face buttons keep their current visibility.
	/// </summary>
	public void setCard2()
	{
		AudioManager.instance._Play("pera");

		goCard1on.SetActive(false);
		goCard1off.SetActive(true);
		goCard2on.SetActive(true);
		goCard2off.SetActive(false);
		goCard1Set.SetActive(false);
		goCard2Set.SetActive(true);
	}

	/// <summary>
	/// Loads the text asset at Resources "CSV/Profile" and parses it into the row/column table.
	/// </summary>
	protected void setProfileCsvData()
	{
		// CSVのリソース取得
		taProfileCsvFile = Resources.Load("CSV/Profile") as TextAsset;
		// CSVデータのロード
		strProfileTmpLoadText = MyCSV.CSVLoad(ref taProfileCsvFile);
	}

	/// <summary>
	/// Keeps the instance in goHelpGallery so closeHelpGallery can destroy it.
	/// </summary>
	void setHelpGallery()
	{
		AudioManager.instance._Play("button");

		setMiddleObj("Common/HelpGallery", ref goHelpGallery);
	}

	void closeHelpGallery()
	{
		AudioManager.instance._Play("cancel");

		Destroy(goHelpGallery);
		goHelpGallery = null;
	}

	/// <summary>
	/// Sets the sprite of the "Setteiga" child in the second card set to "gallery_" plus the given
	/// suffix.
	/// </summary>
	void setSetteiga(string strCharaName)
	{
		goCard2Set.transform.FindChild("Setteiga").gameObject.GetComponent<UISprite>().spriteName = "gallery_" + strCharaName;

	}

	/// <summary>
	/// Parsing to int lets "5" and "05" both address row 5. Columns 7 and 8 store line breaks as
	/// '@', which are turned into '\n'.
	/// </summary>
	void setProfile(string strCharaNum)
	{
		int iTmpCharaNum = int.Parse(strCharaNum);

		goName.GetComponent<UILabel>().text = strProfileTmpLoadText[iTmpCharaNum, 0];
		goNameRoma.GetComponent<UILabel>().text = strProfileTmpLoadText[iTmpCharaNum, 1];
		goBrithDay.GetComponent<UILabel>().text = strProfileTmpLoadText[iTmpCharaNum, 2];
		goSeiza.GetComponent<UILabel>().text = strProfileTmpLoadText[iTmpCharaNum, 3];
		goAge.GetComponent<UILabel>().text = strProfileTmpLoadText[iTmpCharaNum, 4];
		goHobby.GetComponent<UILabel>().text = strProfileTmpLoadText[iTmpCharaNum, 5];
		goFavoriteFood.GetComponent<UILabel>().text = strProfileTmpLoadText[iTmpCharaNum, 6];
		goEtc.GetComponent<UILabel>().text = strProfileTmpLoadText[iTmpCharaNum, 7].Replace('@', '\n');
		goCharaExplain.GetComponent<UILabel>().text = strProfileTmpLoadText[iTmpCharaNum, 8].Replace('@', '\n');

	}

	/// <summary>
	/// Blocks input and spawns the FadeOut prefab. After 3 s it passes the character number and
	/// bProfileFlg to AppManager and loads "Game" through "Load".
	/// </summary>
	protected IEnumerator scGoToShortStory(string[] strArrArgs)
	{
		goAllNotActive.SetActive(true);
		setMiddleObj("Common/FadeOut");

		AudioManager.instance._Play("button");
		yield return new WaitForSeconds(3.0f);

		AppManager.instance.iProfileNum = int.Parse(strArrArgs[0]);//読み込みたいキャラのナンバー
		AppManager.instance.bProfileFlg = true;//プロフィールから全会話を開始するフラグ
		AppManager.instance.strLoadScene = "Game";
		AppManager.instance.setMoveScene("Load");
	}

	/// <summary>
	/// This overload leaves the new instance in goTmp. The next one stores it in the caller's field
	/// and returns it.
	/// </summary>
	protected void setMiddleObj(string strPrefabPath)
	{
		goTmp = MyMethod.setInstantiate(strPrefabPath);
		MyMethod.setParrent(ref goTmp, ref goMiddleObj);
	}
	protected GameObject setMiddleObj(string strPrefabPath, ref GameObject goObj)
	{
		goObj = MyMethod.setInstantiate(strPrefabPath);
		MyMethod.setParrent(ref goObj, ref goMiddleObj);

		return goObj;
	}


	/// <summary>
	/// Keys "1" to "9" open a two-line hint popup with an OK button, and any other key does
	/// nothing.
	/// </summary>
	public void showHint(string[] strArrArgs)
	{
		AudioManager.instance._Play("button");

		switch (strArrArgs[0])
		{
			case "1":
				setPopUp("①「手水舍」之章\r\n②「手水舍」之章", "OK", string.Empty);
				// Relies on setPopUp, just called, having left the OK button in goTmp.
				setPopUpBtnAddFunc("Hint");
				break;
			case "2":
				setPopUp("①「楼门」之章\r\n②「四目神」之章 ", "OK", string.Empty);
				setPopUpBtnAddFunc("Hint");
				break;
			case "3":
				setPopUp("①「卷轴」之章\r\n②？？？", "OK", string.Empty);
				setPopUpBtnAddFunc("Hint");
				break;
			case "4":
				setPopUp("①「墨与笔」之章\r\n②「墨与笔」之章", "OK", string.Empty);
				setPopUpBtnAddFunc("Hint");
				break;
			case "5":
				setPopUp("①「形代」之章\r\n②「形代」之章", "OK", string.Empty);
				setPopUpBtnAddFunc("Hint");
				break;
			case "6":
				setPopUp("①「东京」之章\r\n②「东京」之章", "OK", string.Empty);
				setPopUpBtnAddFunc("Hint");
				break;
			case "7":
				setPopUp("①？？？\r\n②「四目神」之章 ", "OK", string.Empty);
				setPopUpBtnAddFunc("Hint");
				break;
			case "8":
				setPopUp("①“镜”\r\n②“最后”的居所 ", "OK", string.Empty);
				setPopUpBtnAddFunc("Hint");
				break;
			case "9":
				setPopUp("①「离别」之章\r\n②「四目神」之章 ", "OK", string.Empty);
				setPopUpBtnAddFunc("Hint");
				break;
			default:
				break;
		}
	}



	/// <summary>
	/// "OK", "Kaifuku" and "Recovery" return right after their setup. Only "YesNo" goes on to the
	/// button sprite step at the end, using goTmp2 and goTmp3.
	/// </summary>
	void setPopUp(string strPopMessage, string strBtnType, string strYesBtnColor)
	{
		setMiddleObj("Common/PopUp", ref goPopUp);

		goPopUp.transform.FindChild("PopUpMessage").gameObject.GetComponent<UILabel>().text = strPopMessage;

		if (strBtnType == "YesNo")
		{
			goPopUp.transform.FindChild("YesNo").gameObject.SetActive(true);

			goTmp = goPopUp.transform.FindChild("YesNo").gameObject;

			goTmp2 = goTmp.transform.FindChild("Yes").gameObject;
			goTmp3 = goTmp.transform.FindChild("No").gameObject;
		}
		else if (strBtnType == "OK")
		{
			goPopUp.transform.FindChild("OK").gameObject.SetActive(true);

			goTmp = goPopUp.transform.FindChild("OK").gameObject;
			return;
		}
		else if (strBtnType == "Kaifuku")
		{
			goPopUp.transform.FindChild("Kaifuku").gameObject.SetActive(true);

			goTmp = goPopUp.transform.FindChild("Kaifuku").gameObject;
			return;
		}
		else if (strBtnType == "Recovery")
		{
			goPopUp.transform.FindChild("Recovery").gameObject.SetActive(true);

			goTmp = goPopUp.transform.FindChild("Recovery").gameObject;

			goTmp2 = goTmp.transform.FindChild("Recovery100").gameObject;
			goTmp3 = goTmp.transform.FindChild("Recovery20").gameObject;

			//回復兼切符の数が0以下だったら
			if (AppManager.instance.iKaifukuTicketNum == 0) //回復100の切符
			{
				goTmp2.GetComponent<UISprite>().color = new Color32(255, 255, 255, 120);
				goTmp2.GetComponent<BoxCollider>().enabled = false;
			}
			else if (AppManager.instance.iKaifukuSenbeiTicketNum == 0) //回復20の切符
			{
				goTmp3.GetComponent<UISprite>().color = new Color32(255, 255, 255, 120);
				goTmp3.GetComponent<BoxCollider>().enabled = false;
			}
			return;
		}

		if (strYesBtnColor == "Red")
		{
		}
		else
		{
			goTmp2.GetComponent<UISprite>().spriteName = "button_yes";
			goTmp3.GetComponent<UISprite>().spriteName = "button_no_red";
		}
	}

	/// <summary>
	/// Only "Hint" binds anything. It makes the button in goTmp call resetPopUp with one
	/// empty-string argument.
	/// </summary>
	void setPopUpBtnAddFunc(string strReplayGamePop, string strTarget = "", string strTarget2 = "")
	{
		switch (strReplayGamePop)
		{
			case "Hint":
				MyMethod.setBm(ref goTmp, "resetPopUp", MyDT.EnumBtnTarget.SceneManager, new string[] { string.Empty }, false);
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Hides the popup backdrop, then destroys the popup and clears the reference so a later
	/// setPopUp starts fresh.
	/// </summary>
	void resetPopUp()
	{
		AudioManager.instance._Play("cancel");

		goPopUpBack.SetActive(false);
		Destroy(goPopUp);
		goPopUp = null;
	}
	#endregion

}
