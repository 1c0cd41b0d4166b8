using System.Collections;
using System.Collections.Generic;
using MyLib;
using UnityEngine;

/// <summary>
/// The stage engine each stage class derives from. It sits on the object "SceneManager", reaches
/// the scene through GC_GameManager, plays the stage's talk data (Resources CSV/StgN) a line a tap
/// and moves the stage between the shrine's places.
/// </summary>
public abstract class StgBase : MonoBehaviour
{
	protected GC_GameManager GC_GameManager;
	protected GameObject goBg;
	protected GameObject goZmBg;
	protected GameObject goOpeningText;
	protected GameObject goQuestionMenu;

	protected List<string> listStrItem = new List<string>();
	protected int iNowBg;
	protected bool bMoveInPossible;
	protected List<GameObject> listGoMovePossiblePlace = new List<GameObject>();
	protected string strBeforBGMName;
	protected bool bBgGlayColor;

	string[,] strArrTalkData;
	List<string[]> listTalkRow = new List<string[]>();
	int iTalkLine;

	void Awake()
	{
		GC_GameManager = GameObject.Find("GameManager").GetComponent<GC_GameManager>();
		goBg = GC_GameManager.goBg;
		goZmBg = GC_GameManager.goZmBg;

		AwakeStg();
	}

	void Start()
	{
		StartStg();
	}

	protected abstract void AwakeStg();

	protected abstract void StartStg();

	protected void setCsvData()
	{
		TextAsset taTalkCsvFile = Resources.Load("CSV/Stg" + AppManager.instance.iChallengeStgNum) as TextAsset;
		strArrTalkData = MyCSV.CSVLoad(ref taTalkCsvFile);
	}

	#region Bg

	protected void setObjBaseBg3()
	{
		setObjBaseBg(3);
	}

	/// <summary>
	/// The torii's dirt and vine belong to background 10 only.
	/// </summary>
	void setObjBaseBg(int iBg)
	{
		goBg.GetComponent<UISprite>().spriteName = "bg" + iBg.ToString("00");
		goBg.transform.FindChild("Torii_Yogore").gameObject.SetActive(iBg == 10);
		goBg.transform.FindChild("Turu").gameObject.SetActive(iBg == 10);
	}

	protected virtual void setObjOpteBg3()
	{
	}

	protected virtual void setObjOpteBg10()
	{
	}

	/// <summary>
	/// A place's button: strArrArgs[0] is its background number, [1] the place's object name.
	/// </summary>
	protected void setMovePlace(string[] strArrArgs)
	{
		if (!bMoveInPossible || !listGoMovePossiblePlace.Contains(GameObject.Find(strArrArgs[1])))
		{
			return;
		}

		iNowBg = int.Parse(strArrArgs[0]);
		setObjBaseBg(iNowBg);

		switch (iNowBg)
		{
			case 3:
				setObjOpteBg3();
				break;
			case 10:
				setObjOpteBg10();
				break;
		}
	}

	protected void setButtonColorGray()
	{
		GC_GameManager.goChoiceBg.GetComponent<UISprite>().color = new Color32(128, 128, 128, 255);
	}

	#endregion

	#region BlackScreen

	/// <summary>
	/// The opening text on the black screen; after fWait seconds the tap shows, and a tap on it
	/// starts the stage's coroutine strNextMethod.
	/// </summary>
	protected IEnumerator scBlackScreenText(string strTitle, string strText1, string strText2, float fWait, string strNextMethod, string strArg)
	{
		GC_GameManager.goBlackScreen.SetActive(true);
		goOpeningText = MyMethod.setInstantiate("Common/OpeningText");
		MyMethod.setParrent(ref goOpeningText, ref GC_GameManager.goBlackScreen);

		goOpeningText.transform.FindChild("Title").GetComponent<UILabel>().text = strTitle;
		goOpeningText.transform.FindChild("Text1").GetComponent<UILabel>().text = strText1;
		goOpeningText.transform.FindChild("Text2").GetComponent<UILabel>().text = strText2;

		yield return new WaitForSeconds(fWait);

		GC_GameManager.goTap.SetActive(true);
		MyMethod.setBm(ref GC_GameManager.goTap, strNextMethod, MyDT.EnumBtnTarget.SceneManager, new string[] { strArg });
	}

	protected void resetBlackScreenText()
	{
		GC_GameManager.goBlackScreen.SetActive(false);
		GC_GameManager.goTap.SetActive(false);
	}

	protected GameObject setBottomObj(string strPrefabPath)
	{
		GameObject goObj = MyMethod.setInstantiate(strPrefabPath);
		MyMethod.setParrent(ref goObj, ref GC_GameManager.goBottomObj);

		return goObj;
	}

	#endregion

	#region Talk

	/// <summary>
	/// Opens the talk window on talk iTalkNo's first line and waits for a tap to show each next
	/// line; a talk with no rows shows nothing.
	/// </summary>
	protected void ctrlTalk(int iTalkNo, bool bOpenTalkWindow, bool bTapToNextLine)
	{
		List<string[]> listRow = new List<string[]>();

		for (int i = 0; i < strArrTalkData.GetLength(0); i++)
		{
			if (strArrTalkData[i, (int)GC_GameManager.enumTalkData.iTalkNo] == iTalkNo.ToString())
			{
				string[] strArrRow = new string[strArrTalkData.GetLength(1)];

				for (int j = 0; j < strArrRow.Length; j++)
				{
					strArrRow[j] = strArrTalkData[i, j];
				}
				listRow.Add(strArrRow);
			}
		}

		if (listRow.Count == 0)
		{
			return;
		}

		listTalkRow = listRow;
		iTalkLine = 0;
		GC_GameManager.C_TalkObj.goParrent.SetActive(true);
		showTalkLine();
	}

	/// <summary>
	/// The talk window's button. A question waits for its answer instead.
	/// </summary>
	protected void setNextTalk()
	{
		if (goQuestionMenu != null)
		{
			return;
		}

		iTalkLine++;

		if (iTalkLine < listTalkRow.Count)
		{
			showTalkLine();
			return;
		}

		GC_GameManager.C_TalkObj.goParrent.SetActive(false);
		setEndTalkOption(listTalkRow[listTalkRow.Count - 1]);
	}

	void showTalkLine()
	{
		string[] strArrRow = listTalkRow[iTalkLine];

		if (chkEndingFlg(strArrRow))
		{
			GC_GameManager.C_TalkObj.goParrent.SetActive(false);
			return;
		}

		setNextTalkOpt(strArrRow);

		if (strArrRow[(int)GC_GameManager.enumTalkData.iBGM] != string.Empty)
		{
			AudioManager.instance._StopEffect(strBeforBGMName, 1.0f);
			AudioManager.instance._Play(strArrRow[(int)GC_GameManager.enumTalkData.iBGM]);
			strBeforBGMName = strArrRow[(int)GC_GameManager.enumTalkData.iBGM];
		}

		if (strArrRow[(int)GC_GameManager.enumTalkData.iSE] != string.Empty)
		{
			AudioManager.instance._Play(strArrRow[(int)GC_GameManager.enumTalkData.iSE]);
		}

		GC_GameManager.uilFullLabel.text = strArrRow[(int)GC_GameManager.enumTalkData.iText];

		for (int i = 0; i < 4; i++)
		{
			if (strArrRow[(int)GC_GameManager.enumTalkData.iAns1 + i] != string.Empty)
			{
				setQuestionMenu(strArrRow);
				return;
			}
		}
	}

	/// <summary>
	/// Answers Ans1..Ans4 of a question row; an empty answer is hidden.
	/// </summary>
	void setQuestionMenu(string[] strArrRow)
	{
		goQuestionMenu = setBottomObj("Common/QuestionMenu");

		for (int i = 1; i <= 4; i++)
		{
			GameObject goAns = goQuestionMenu.transform.FindChild("Ans" + i).gameObject;
			string strAns = strArrRow[(int)GC_GameManager.enumTalkData.iAns1 + i - 1];

			goAns.SetActive(strAns != string.Empty);
			goAns.transform.FindChild("Label").GetComponent<UILabel>().text = strAns;
			MyMethod.setBm(ref goAns, "setQuestionAns", MyDT.EnumBtnTarget.SceneManager, new string[] { i.ToString() });
		}
	}

	protected virtual void setEndTalkOption(string[] strArrArg)
	{
		StartCoroutine("scAutoFadeMoveTalk", strArrArg);
	}

	/// <summary>
	/// true when the stage takes over at this row, so the talk stops.
	/// </summary>
	protected virtual bool chkEndingFlg(string[] strArrArgs)
	{
		return false;
	}

	protected virtual void setNextTalkOpt(string[] strArrRow)
	{
	}

	/// <summary>
	/// Fades, then goes on to talk iNextTalkNo where the data has it.
	/// </summary>
	protected IEnumerator scAutoFadeMoveTalk(string[] strArrArg)
	{
		GC_GameManager.goAllNotActive.SetActive(true);
		GameObject goFade = setBottomObj("Common/FadeInOut4");

		yield return new WaitForSeconds(4f);

		Destroy(goFade);
		GC_GameManager.goAllNotActive.SetActive(false);

		int iNextTalkNo;

		if (int.TryParse(strArrArg[(int)GC_GameManager.enumTalkData.iNextTalkNo], out iNextTalkNo))
		{
			ctrlTalk(iNextTalkNo, true, true);
		}
	}

	#endregion

	#region SceneChange

	/// <summary>
	/// Marks ending iEndingNum seen in "EndingFlg" (position iEndingNum - 1), fades out and goes
	/// to the ending through "Load".
	/// </summary>
	protected IEnumerator scGoToEnding(int iEndingNum, bool bFadeOut)
	{
		char[] chArrEndingFlg = PlayerPrefs.GetString("EndingFlg").PadRight(12, '0').ToCharArray();
		chArrEndingFlg[iEndingNum - 1] = '1';
		PlayerPrefs.SetString("EndingFlg", new string(chArrEndingFlg));
		PlayerPrefs.Save();

		GC_GameManager.goAllNotActive.SetActive(true);
		setBottomObj("Common/FadeInOut4");
		yield return new WaitForSeconds(4f);

		AppManager.instance.bEndingFlg = true;
		AppManager.instance.iEndingNum = iEndingNum;
		AppManager.instance.strLoadScene = "Game";
		AppManager.instance.setMoveScene("Load");
	}

	/// <summary>
	/// Saves the clear ("ClearStgNum" raised to this stage, no stage in progress) and goes to
	/// "Result" through "Load".
	/// </summary>
	protected IEnumerator scGoToResult()
	{
		if (PPManager.instance.getPP("ClearStgNum") < AppManager.instance.iChallengeStgNum)
		{
			PPManager.instance.setPP("ClearStgNum", AppManager.instance.iChallengeStgNum);
		}
		PlayerPrefs.SetInt("PlayingGame", 100);
		PlayerPrefs.Save();

		GC_GameManager.goAllNotActive.SetActive(true);
		setBottomObj("Common/FadeInOut4");
		yield return new WaitForSeconds(4f);

		AppManager.instance.strLoadScene = "Result";
		AppManager.instance.setMoveScene("Load");
	}

	#endregion
}
