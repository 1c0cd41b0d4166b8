/*
 * Plays stage 9 of the Game scene through taps on the talk window, the answer buttons and the
 * places. The tests check where each branch leads: building a name from two answers and confirming
 * it, the endings numbered 2 and 3, the clear that leads to Result, background changes, moves
 * between places, and how ending flags are written. start sets two save flags and loads the stage.
 * The helpers then walk the talk forward in a fixed order, because each tap only advances from the
 * state the previous one reached. Private members of Stg9 and StgBase are reached through
 * reflection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class Stg9Tests : TestScene
{
	/// <summary>
	/// An empty string stands for an unset flag. The GameManager reads both values into its bool
	/// fields when the stage loads.
	/// </summary>
	static Stg9 start(bool bSoredemo = true, bool bVoice = true)
	{
		PlayerPrefs.SetString("soredemoSiritai", bSoredemo ? "1" : "");
		PlayerPrefs.SetString("Stg1Voice", bVoice ? "1" : "");
		load("Game", 9);
		return GameObject.Find("SceneManager").GetComponent<Stg9>();
	}

	static GC_GameManager gm { get { return GameObject.Find("GameManager").GetComponent<GC_GameManager>(); } }
	static string talk { get { return label("TalkWindow/FullLabel"); } }

	/// <summary>
	/// Answer buttons are numbered from 1 inside the QuestionMenu clone. The tap helper fails the
	/// test unless Host.tap returns null.
	/// </summary>
	static void answer(int iAns)
	{
		tap("Bottom/QuestionMenu(Clone)/Ans" + iAns);
	}

	/// <summary>Through the opening to the name confirmation.</summary>
	static void name(int iSurname, int iGiven)
	{
		// The first tap closes the black opening screen, and the talk window tap moves on to the
		// surname question.
		tap("Tap");
		tap("TalkWindow");
		answer(iSurname);
		answer(iGiven);
	}

	/// <summary>Confirms "佐原 真依" and taps on until "我要……" asks.</summary>
	static void toLastQuestion()
	{
		// Answer 3 confirms the name. Five more taps then reach the final question.
		name(4, 2);
		answer(3);
		for (int i = 0; i < 5; i++)
		{
			tap("TalkWindow");
		}
		Assert.Equal("我要……", talk);
	}

	[Fact]
	public void TheStageOpensOnTheBlackScreenAndATapBeginsTalk1()
	{
		start();

		Assert.True(gm.bStg7SoredemoSiritai);
		Assert.True(gm.bStg1Voice);
		Assert.Equal("bg03", sprite("Bg").spriteName);
		Assert.True(AudioManager.instance.isPlaySound("higan"));
		Assert.Equal("“此岸归还”", label("BlackScreen/OpeningText(Clone)/Title"));

		tap("Tap");

		Assert.Null(find("BlackScreen"));
		Assert.Equal("台词1-1", talk);
	}

	[Fact]
	public void TheAnswersBuildTheNameAndTheRightOneLeadsToTalk68()
	{
		start();
		// Surname answer 4 and given-name answer 2 together produce "佐原 真依".
		name(4, 2);
		Assert.Equal("佐原 真依", gm.strChoiceName);

		answer(3);
		Assert.Equal("台词50-1", talk);
		tap("TalkWindow");

		Assert.Equal("台词68-1", talk);
		Assert.True(AudioManager.instance.isPlaySound("kowai"));
		Assert.False(AudioManager.instance.isPlaySound("higan"));
	}

	[Fact]
	public void AnotherNameEndsInEnding2()
	{
		start();
		name(1, 2);
		answer(3);
		tap("TalkWindow");

		// EndingFlg holds one 0 or 1 per ending. Ending 2 sets the second character and sends the
		// game to the Game scene with AppManager's ending flag set.
		Assert.Equal("010000000000", PlayerPrefs.GetString("EndingFlg"));
		Assert.True(AppManager.instance.bEndingFlg);
		Assert.Equal(2, AppManager.instance.iEndingNum);
		Assert.Equal("Game", AppManager.instance.strLoadScene);
		Assert.Equal("Load", Application.strRequestedLevel);
	}

	[Fact]
	public void NoAsksTheSurnameAgain()
	{
		start();
		name(4, 2);
		// Answer 4 rejects the name and asks for the surname again. Choosing 3 there stores only
		// the surname, "早良", before the given-name question.
		answer(4);
		Assert.Equal("台词37-1", talk);
		tap("TalkWindow");
		Assert.Equal("姓氏是………", talk);
		answer(3);
		Assert.Equal("早良", gm.strChoiceName);
		Assert.Equal("名字是……", talk);
	}

	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void State77WithASaveFlagMissingGoesToEnding3(bool bSoredemo, bool bVoice)
	{
		start(bSoredemo, bVoice);
		name(4, 2);
		answer(3);
		// If either save flag from start is unset, the second tap after confirming removes the
		// talk window and goes to ending 3.
		tap("TalkWindow");
		tap("TalkWindow");

		Assert.Null(find("TalkWindow"));
		Assert.Equal(3, AppManager.instance.iEndingNum);
		Assert.Equal("001000000000", PlayerPrefs.GetString("EndingFlg"));
	}

	[Theory]
	[InlineData(5, 9)]
	[InlineData(12, 12)]
	public void AnswerThreeClearsTheStage(int iClearBefore, int iClearAfter)
	{
		// The cleared count only rises. A save at 5 becomes 9, while a save already at 12 stays at
		// 12.
		PlayerPrefs.SetInt("ClearStgNum", iClearBefore);
		start();
		toLastQuestion();

		answer(3);
		Assert.Equal("台词100-1", talk);
		tap("TalkWindow");
		tap("TalkWindow");

		Assert.Equal("Result", AppManager.instance.strLoadScene);
		Assert.Equal(iClearAfter, PlayerPrefs.GetInt("ClearStgNum"));
		Assert.Equal(100, PlayerPrefs.GetInt("PlayingGame"));
	}

	[Fact]
	public void AnswerFourGoesToEnding3()
	{
		start();
		toLastQuestion();

		answer(4);
		Assert.Equal("台词179-1", talk);
		tap("TalkWindow");

		Assert.Equal(3, AppManager.instance.iEndingNum);
		Assert.Equal("Game", AppManager.instance.strLoadScene);
	}

	[Fact]
	public void TheBackgroundGreysAt87AndTurnsWhiteAt147()
	{
		start();
		name(4, 2);
		answer(3);
		tap("TalkWindow");
		tap("TalkWindow");
		// The background stays white two taps after the confirmation, turns 0.5 grey on the third,
		// and returns to white after answer 3 at the later question.
		Assert.Equal(Color.white, sprite("Bg").color);
		tap("TalkWindow");
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), sprite("Bg").color);
		tap("TalkWindow");
		tap("TalkWindow");
		answer(3);
		Assert.Equal(Color.white, sprite("Bg").color);
	}

	[Fact]
	public void MovingToTheToriiClearsItsDirt()
	{
		start();
		tap("Places/Torii");

		Assert.Equal("bg10", sprite("Bg").spriteName);
		Assert.Null(find("Bg/Torii_Yogore"));
		Assert.Equal("bg_torii_turu2", sprite("Bg/Turu").spriteName);
	}

	[Fact]
	public void AMoveIsRefusedWhenNotAllowedOrNotListed()
	{
		Stg9 stg = start();
		// Both fields are private members of StgBase, so the test reaches them by reflection and
		// changes the live Stg9 instance.
		FieldInfo fiMove = typeof(StgBase).GetField("bMoveInPossible", BindingFlags.Instance | BindingFlags.NonPublic);
		fiMove.SetValue(stg, false);
		tap("Places/Torii");
		Assert.Equal("bg03", sprite("Bg").spriteName);

		fiMove.SetValue(stg, true);
		List<GameObject> listPlace = (List<GameObject>)typeof(StgBase).GetField("listGoMovePossiblePlace", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(stg);
		// Taking the torii out of the list blocks only that move. The approach path remains in the
		// list and still changes the background to bg12.
		listPlace.Remove(gm.goTorii);
		tap("Places/Torii");
		Assert.Equal("bg03", sprite("Bg").spriteName);
		tap("Places/Sandou");
		Assert.Equal("bg12", sprite("Bg").spriteName);
	}

	[Fact]
	public void TheWaterBasinChangesItsStatuesAndShowsTheWater()
	{
		start();
		tap("ZmBg/KomainuZmMigi");

		Assert.Equal("bg_tyouzuya_zmoke_a2", sprite("ZmBg/KomainuZmMigi").spriteName);
		Assert.Equal("bg_tyouzuya_zmoke_un4", sprite("ZmBg/KomainuZmHidari").spriteName);
		// After the right statue is tapped, the left statue's collider is off, so tapping it again
		// does nothing.
		Assert.Equal("its collider is off", Host.tap("ZmBg/KomainuZmHidari"));

		tap("ZmBg/Tyouzu");
		Assert.Equal("bg_tyouzuya_zmoke_water3", sprite("ZmBg/ZmWater").spriteName);
	}

	[Fact]
	public void ATalkWithNoRowsLeavesTheCurrentTalk()
	{
		Stg9 stg = start();
		tap("Tap");

		// Talk 61 shows no line, so the talk window keeps "台词1-1" and the next tap carries on to
		// the surname question.
		call(stg, "ctrlTalk", 61, true, true);

		Assert.Equal("台词1-1", talk);
		tap("TalkWindow");
		Assert.Equal("姓氏是……", talk);
	}

	[Theory]
	[InlineData("", 1, "100000000000")]
	[InlineData("010000000000", 12, "010000000001")]
	public void AnEndingIsMarkedAtItsPosition(string strBefore, int iEnding, string strAfter)
	{
		PlayerPrefs.SetString("EndingFlg", strBefore);
		Stg9 stg = start();

		// The coroutine runs on the stage's own MonoBehaviour, and runUntilIdle runs it to
		// completion before the save is read. Ending n sets character n−1 of the 12-character
		// string. An empty save counts as all zeros, and flags already set are kept:
		// "010000000000" with ending 12 becomes "010000000001".
		stg.StartCoroutine((IEnumerator)call(stg, "scGoToEnding", iEnding, true));
		EngineLoop.runUntilIdle();

		Assert.Equal(strAfter, PlayerPrefs.GetString("EndingFlg"));
	}
}
