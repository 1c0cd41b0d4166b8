/*
 * Drives the Gallery scene through TestScene's helpers and checks what it shows and where it
 * leads: card counts read from flag strings in PlayerPrefs, each card's detail with its profile
 * text and full-body, face and eye sprites, face cycling, tab switching, closing, the help and
 * hint popups and the scenes requested on leaving. Most tests store flags, load the scene, then
 * tap objects by path and read labels and sprites. The last test calls MyCSV.CSVLoad on its own.
 */
using MyLib;
using UnityEngine;
using Xunit;

public class GalleryTests : TestScene
{
	const string strDetail = "GalleryDetail/Card1Set/FullBody";

	/// <summary>
	/// Card 1 gets two '1' characters and card 2 gets one; no string is stored for card 3, so it
	/// stays locked.
	/// </summary>
	void openWithFlags()
	{
		PlayerPrefs.SetString("GalleryCard1Flg", "110000000");
		PlayerPrefs.SetString("GalleryCard2Flg", "100000000");
		load("Gallery");
	}

	[Fact]
	public void OpeningCountsFlagsAndPlaysTheGalleryBgm()
	{
		openWithFlags();

		// The three '1' characters across the two flag strings give the 3 of 3/18.
		Assert.Equal("3/18", label("GalleryMenu/CardCompRitu"));
		// Card 1's two set flags show as CardNum2On and card 2's single one shows as CardNum1On.
		Assert.NotNull(find("GalleryMenu/Card1/CardNum2On"));
		Assert.Null(find("GalleryMenu/Card1/CardNum1On"));
		Assert.NotNull(find("GalleryMenu/Card2/CardNum1On"));
		Assert.Null(find("GalleryMenu/Card2/Lock"));
		Assert.NotNull(find("GalleryMenu/Card3/Lock"));
		Assert.True(AudioManager.instance.isPlaySound("gallery"));
	}

	[Fact]
	public void WithNoSavedFlagsEveryCardStaysLockedAndATapIsIgnored()
	{
		load("Gallery");

		Assert.Equal("0/18", label("GalleryMenu/CardCompRitu"));
		tap("GalleryMenu/Card1");
		Assert.Null(find("GalleryDetail"));
	}

	[Fact]
	public void OpeningACardShowsItsProfileArtAndCard2Lock()
	{
		openWithFlags();

		tap("GalleryMenu/Card2");

		Assert.Equal("Name04", label("GalleryDetail/Card1Set/Name"));
		Assert.Equal("Notes04\nline2", label("GalleryDetail/Card1Set/Etc"));
		Assert.Equal("chara04", sprite(strDetail).spriteName);
		Assert.Equal("chara04_face01", sprite(strDetail + "/Face").spriteName);
		Assert.Equal("chara04_me1", sprite(strDetail + "/Eye").spriteName);
		Assert.Equal("Chara04", sprite(strDetail).atlas.gameObject.name);
		Assert.NotNull(find("GalleryDetail/Tab2Off/Card2Lock"));
		// When the detail is opened from card 2, the second tab carries Card2Lock and its tap is
		// expected to be reported as covered; when opened from card 1 below, the lock is gone.
		Assert.StartsWith("covered by", Host.tap("GalleryDetail/Tab2Off"));

		tap("GalleryMenu/Card1");
		Assert.Null(find("GalleryDetail/Tab2Off/Card2Lock"));
		Assert.NotNull(find("GalleryDetail/FaceUp"));
	}

	[Fact]
	public void FacesWrapAtTheFaceCount()
	{
		openWithFlags();
		tap("GalleryMenu/Card1");

		// Card 1 opens on chara03_face01, so stepping down from the first face wraps to face05,
		// and stepping up from face05 comes back to face01.
		tap("GalleryDetail/FaceDown");
		Assert.Equal("chara03_face05", sprite(strDetail + "/Face").spriteName);
		tap("GalleryDetail/FaceUp");
		Assert.Equal("chara03_face01", sprite(strDetail + "/Face").spriteName);
		tap("GalleryDetail/FaceUp");
		Assert.Equal("chara03_face02", sprite(strDetail + "/Face").spriteName);
	}

	[Fact]
	public void TabsSwitchBetweenTheCards()
	{
		openWithFlags();
		tap("GalleryMenu/Card1");

		tap("GalleryDetail/Tab2Off");
		Assert.Equal("gallery_03", sprite("GalleryDetail/Card2Set/Setteiga").spriteName);
		Assert.Null(find("GalleryDetail/Card1Set"));

		tap("GalleryDetail/Tab1Off");
		Assert.NotNull(find("GalleryDetail/Card1Set"));
		Assert.Null(find("GalleryDetail/Card2Set"));
	}

	[Fact]
	public void ClosingPlaysTheTweensBackAndClearsTheAtlasesHalfASecondLater()
	{
		openWithFlags();
		tap("GalleryMenu/Card1");
		tap("GalleryDetail/FaceUp");
		// The clock is read before Back so the assertion below can show that closing waited
		// exactly 0.5 seconds of engine time.
		float fBefore = EngineLoop.fTime;

		tap("GalleryDetail/Back");

		Assert.Equal(-1, find("GalleryDetail").GetComponent<TweenPosition>().direction);
		Assert.Null(sprite(strDetail).atlas);
		Assert.Equal(0.5f, EngineLoop.fTime - fBefore, 3);
		// Although FaceUp had moved card 1 to face02, reopening with card 2 starts again at
		// face01.
		tap("GalleryMenu/Card2");
		Assert.Equal("chara04_face01", sprite(strDetail + "/Face").spriteName);
	}

	[Fact]
	public void HelpOpensAndCloses()
	{
		load("Gallery");

		tap("Header/Help");
		Assert.NotNull(find("Middle/HelpGallery(Clone)"));
		tap("Middle/HelpGallery(Clone)/Close");
		Assert.Null(find("Middle/HelpGallery(Clone)"));
	}

	[Fact]
	public void AHintShowsItsPopupAndOkClosesIt()
	{
		load("Gallery");

		tap("GalleryMenu/Card2/Hint");
		Assert.Equal("①「楼门」之章\r\n②「四目神」之章 ", label("Middle/PopUp(Clone)/PopUpMessage"));
		tap("Middle/PopUp(Clone)/OK");
		Assert.Null(find("Middle/PopUp(Clone)"));
	}

	[Fact]
	public void LeavingGoesThroughLoadToTheNextScene()
	{
		load("Gallery");
		tap("Header/Menu");
		// Leaving requests the Load scene and keeps the real destination in
		// AppManager.strLoadScene, and the gallery music stops.
		Assert.Equal("Load", Application.strRequestedLevel);
		Assert.Equal("Mypage", AppManager.instance.strLoadScene);
		Assert.False(AudioManager.instance.isPlaySound("gallery"));

		openWithFlags();
		tap("GalleryMenu/Card1");
		tap("GalleryDetail/Card1Set/ShortStory");
		Assert.Equal("Game", AppManager.instance.strLoadScene);
		Assert.Equal(3, AppManager.instance.iProfileNum);
		Assert.True(AppManager.instance.bProfileFlg);

		load("Gallery");
		tap("Header/Start");
		Assert.Equal("Game", AppManager.instance.strLoadScene);
		Assert.False(AppManager.instance.bGameStartFlg);
	}

	[Fact]
	public void AnUnknownCharacterClearsTheAtlases()
	{
		GalleryManager gm = (GalleryManager)load("Gallery");
		call(gm, "setFullBody", "3");
		Assert.NotNull(gm.goFullBody.GetComponent<UISprite>().atlas);

		// Character 3 has an atlas; 99 clears both atlases while the eye sprite name is still
		// built from the number, giving chara99_me1.
		call(gm, "setFullBody", "99");

		Assert.Null(gm.goFullBody.GetComponent<UISprite>().atlas);
		Assert.Null(gm.goEye.GetComponent<UISprite>().atlas);
		Assert.Equal("chara99_me1", gm.goEye.GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void CsvLoadFillsShortRowsAndReadsCrLf()
	{
		TextAsset ta = new TextAsset("a,b,c\r\nd\r\n");

		// The trailing CRLF adds no third row, and the one-field row "d" is padded with empty
		// strings out to the first row's three columns.
		string[,] strArrData = MyCSV.CSVLoad(ref ta);

		Assert.Equal(2, strArrData.GetLength(0));
		Assert.Equal("c", strArrData[0, 2]);
		Assert.Equal(string.Empty, strArrData[1, 2]);
	}
}
