/*
 * Runs one stage of the game on top of StgBase. StartStg reads two saved PlayerPrefs flags, then
 * sets up the item sheet, the opening background, the places the player can move to and the audio
 * clips, and loads the CSV data. It then starts the opening coroutine, whose text screen is given
 * the name scStartStg, which goes on to open talk 1. After that, the base class calls the
 * overrides here as the talk moves on. setQuestionAns turns menu answers into a name stored in
 * GC_GameManager.strChoiceName and sets bNameQuestion. setEndTalkOption later reads that flag to
 * choose an ending or a further talk.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Stg9 : StgBase
{
    private bool bDemoFlg = false;

    //ST9ハンドブックの答えフラグ
    private bool bHandBookAns = false;
	//委嘱イベントフラグ
	private bool bScTroiKusaGimik = false;
	//鈴ギミックのデータ
	private string strSuzuGimikAns;

	// 苗字聞かれたフラグ
	private bool bNameQuestion = false;

    // アイテムデータ 前コマンドリスト，アイテム名，名前
    static Dictionary<string, int> dicArItemAct;

    // アイテムデータ アイテム名，前コマンドリスト
    static Dictionary<string, int> dicArActItem;

    // アイテムデータ キャラ名，会話番号
    static Dictionary<string, int> dicArCharaTalk;

 

    protected override void AwakeStg()
    {

    }

    protected override void StartStg()
    {
        //体験版「それでも，死体。」クリアフラグ代入
        if (PlayerPrefs.GetString("soredemoSiritai") == "1")
        {
            // Only the exact string "1" sets the flag. Any other stored value, or none, leaves the
            // static flag as it already was rather than clearing it.
            GC_GameManager.bStg7SoredemoSiritai = true;
        }

        //ボイスフラグ
        if (PlayerPrefs.GetString("Stg1Voice") == "1")
        {
            GC_GameManager.bStg1Voice = true;
        }

        //アイテムシート
        listStrItem.Add("item17");

        //ステージ初期背景
        iNowBg = 3;
        // iNowBg 3 matches the Bg3 setup methods called next; in this stage setObjOpteBg3 has an
        // empty body.
        setObjBaseBg3();
        setObjOpteBg3();

        //選択肢背景をグレーに設定
        setButtonColorGray();

        //移動可能にしておく
        bMoveInPossible = true;

        //移動可能地点の登録
        listGoMovePossiblePlace.Add(GC_GameManager.goTorii);
        listGoMovePossiblePlace.Add(GC_GameManager.goTyouzusya);
        listGoMovePossiblePlace.Add(GC_GameManager.goSandou);
        listGoMovePossiblePlace.Add(GC_GameManager.goRoumon);
        listGoMovePossiblePlace.Add(GC_GameManager.goEmakakesyo);
        listGoMovePossiblePlace.Add(GC_GameManager.goHaidenmae);
        listGoMovePossiblePlace.Add(GC_GameManager.goMassya);
        listGoMovePossiblePlace.Add(GC_GameManager.goHaidennai);
        listGoMovePossiblePlace.Add(GC_GameManager.goHondenmae);

        //BGM登録
        AudioManager.instance._SetData("tansaku", enumSoundType.BGM, false, 1.0f, true);
        AudioManager.instance._SetData("no", enumSoundType.BGM, false, 1.0f, true);
        AudioManager.instance._SetData("kowai", enumSoundType.BGM, false, 1.0f, true);
        AudioManager.instance._SetData("higan", enumSoundType.BGM, false, 1.0f, true);

        //SE登録
        AudioManager.instance._SetData("shine", enumSoundType.SE, false, 1.0f, false);
        AudioManager.instance._SetData("walk", enumSoundType.SE, false, 1.0f, false);
        AudioManager.instance._SetData("kaisou", enumSoundType.SE, false, 1.0f, false);
        AudioManager.instance._SetData("dash", enumSoundType.SE, false, 1.0f, false);
        AudioManager.instance._SetData("bashi", enumSoundType.SE, false, 1.0f, false);
        AudioManager.instance._SetData("pikon", enumSoundType.SE, false, 1.0f, false);
        AudioManager.instance._SetData("pikon2", enumSoundType.SE, false, 1.0f, false);
        AudioManager.instance._SetData("dosa", enumSoundType.SE, false, 1.0f, false);
        AudioManager.instance._SetData("pera", enumSoundType.SE, false, 1.0f, false);
        AudioManager.instance._SetData("katan", enumSoundType.SE, false, 1.0f, false);
        AudioManager.instance._SetData("heart", enumSoundType.SE, false, 1.0f, false);
        AudioManager.instance._SetData("safebutton", enumSoundType.SE, false, 1.0f, false);
        AudioManager.instance._SetData("keyopen", enumSoundType.SE, false, 1.0f, false);
        AudioManager.instance._SetData("match", enumSoundType.SE, false, 1.0f, false);
        AudioManager.instance._SetData("gako", enumSoundType.SE, false, 1.0f, false);
        AudioManager.instance._SetData("hontubo", enumSoundType.SE, false, 1.0f, false);
        AudioManager.instance._SetData("zaku", enumSoundType.SE, false, 1.0f, false);

        //BGM再生
        AudioManager.instance._Play("higan");
        // Records the track name alongside the _Play call, so the name always matches the track
        // that is playing.
        strBeforBGMName = "higan";

        // Runs to completion before scFirstAction starts, so the data is loaded before talk 1 can
        // be requested.
        setCsvData();

        //最初の演出
        StartCoroutine("scFirstAction");

    }

    protected override void setObjOpteBg3()
    {
    }

    protected override void setObjOpteBg10()
    {
        //鳥居背景だけ鳥居よごれ削除ゾーン
        goBg.transform.FindChild("Torii_Yogore").gameObject.SetActive(false);

        // FindChild gives null when the child is missing, so a background without "Turu" or
        // "Torii_Yogore" throws a NullReferenceException here.
        goBg.transform.FindChild("Turu").gameObject.GetComponent<UISprite>().spriteName
            = "bg_torii_turu2";
    }

    private IEnumerator scJikansaTalk(int iTalkNo, float fInterVal)
    {
        // Buttons turn gray at once, but the talk opens only after the delay; for example,
        // fInterVal 1.5 leaves the buttons gray for 1.5 seconds before talk iTalkNo shows.
        setButtonColorGray();

        yield return new WaitForSeconds(fInterVal);

        ctrlTalk(iTalkNo, true, true);
    }
	    
	//最初の演出
    private IEnumerator scFirstAction()
    {
        // The black screen is turned on before the 2-second wait, so the stage background is never
        // seen first.
        GC_GameManager.goBlackScreen.SetActive(true);

        //2秒待つ
        yield return new WaitForSeconds(2f);

        //黒い画面で表示する
        StartCoroutine(scBlackScreenText(
                "“此岸归还”",
                "一、准备两张形代、其中一张写上名字并对其吹气三回   ",
                "ニ、将写下名字的形代留在彼岸、让迷子口含无名形代、从门回到此岸     ",
                6.0f, "scStartStg", string.Empty));

        // StartCoroutine returns at the first yield of scBlackScreenText, so this runs while the
        // text screen is still going.
        GC_GameManager.goAllNotActive.SetActive(false);
    }

    public IEnumerator scStartStg()
    {
		AudioManager.instance._Play("button");
		// Raises the tap sprite's draw order for the transition that follows.
		GC_GameManager.goTap.GetComponent<UISprite>().depth = 100; 

        // Two 4-second waits come one after the other: the fade plays, the opening text is
        // removed, and talk 1 opens about 8 seconds after this coroutine starts.
        setBottomObj("Common/FadeInOut4");
        yield return new WaitForSeconds(4f);

        Destroy(goOpeningText);
        goOpeningText = null;
        resetBlackScreenText();

        yield return new WaitForSeconds(4f);

        ctrlTalk(1, true, true);

    }

    /// ///////////////////
    /// 選択肢ジャンプ
    /// /// ////////////////
    protected override void setEndTalkOption(string[] strArrArg)
    {
        // Starts for every ending option, before the switch and whatever its result; next-talk
        // numbers not listed below do nothing more here.
        StartCoroutine("scAutoFadeMoveTalk", strArrArg);

        //extgoで終了
        switch (strArrArg[(int)GC_GameManager.enumTalkData.iNextTalkNo])
        {
            //苗字聞かない
            case "61":
				// The two branches cover both values of the flag. With bNameQuestion false, ending
				// 2 plays; it becomes true only after "佐原 真依" is confirmed in setQuestionAns, and
				// then talk 68 opens.
				if (!bNameQuestion) {
					StartCoroutine (scGoToEnding (2, true));
				}
                //名前聞く
				else if (bNameQuestion) 
				{
					ctrlTalk (68, true, true);
				}

                break;
            //結果へ
			case "171":
				StartCoroutine ("scGoToResult");
				break;

            //成仏しないでエンドロール
			case "183":
				StartCoroutine (scGoToEnding (3, true));
				break;

        }        

    }


    /// <summary>
    /// Sets both guardian-dog close-up sprites and turns off their colliders, so they can no longer
    /// be clicked.
    /// </summary>
    private void setTyouzuZmKomainu()
    {
        goZmBg.transform.FindChild("KomainuZmMigi").GetComponent<UISprite>().spriteName
        = "bg_tyouzuya_zmoke_a2";

        goZmBg.transform.FindChild("KomainuZmHidari").GetComponent<UISprite>().spriteName
        = "bg_tyouzuya_zmoke_un4";

        goZmBg.transform.FindChild("KomainuZmMigi").GetComponent<BoxCollider>().enabled
        = false;

        goZmBg.transform.FindChild("KomainuZmHidari").GetComponent<BoxCollider>().enabled
        = false;
    }

    private void setTyouzuZmWater()
    {
        AudioManager.instance._Play("water");
        goZmBg.transform.FindChild("ZmWater").gameObject.SetActive(true);

        goZmBg.transform.FindChild("ZmWater").gameObject.GetComponent<UISprite>().spriteName
        = "bg_tyouzuya_zmoke_water3";
    }

    private bool setItemToChara(string strCharaNum)
    {
        // Always false, whatever character number is passed.
        return false;
    }

    private IEnumerator setQuestionAns(string[] strArrArgs)
    {

		// The pressed button is found by name from the answer number; for example, answer "3"
		// highlights the child "Ans3".
		AudioManager.instance._Play("button");
        //選択したボタンの色を濃くする
        goQuestionMenu.transform.FindChild("Ans" + strArrArgs[(int)GC_GameManager.enumTalkDataMenu.iAnsData]).gameObject.GetComponent<TweenColor>().enabled
            = true;

        //選択肢を消して背景を元に戻す
        GC_GameManager.goAllNotActive.SetActive(true);
        // For one second goAllNotActive stays on, and the menu is destroyed only after it goes off
        // again.
        yield return new WaitForSeconds(1f);
        GC_GameManager.goAllNotActive.SetActive(false);

        Destroy(goQuestionMenu);
        goQuestionMenu = null;

        GC_GameManager.C_TalkObj.goParrent.SetActive(false);

        
       
        //名前候補じゃない時
		if (GC_GameManager.uilFullLabel.text == "姓氏是……")
		{
			//早良
			if (strArrArgs [(int)GC_GameManager.enumTalkDataMenu.iAnsData] == "3") 
			{
				// A surname answer replaces strChoiceName. An answer outside 1–4 leaves the
				// earlier value in place, and talk 20 still opens.
				GC_GameManager.strChoiceName = "早良";
			}
			//佐原
			else if (strArrArgs [(int)GC_GameManager.enumTalkDataMenu.iAnsData] == "4") 
			{
				GC_GameManager.strChoiceName = "佐原";

			}
				
			//沙原
			else if (strArrArgs [(int)GC_GameManager.enumTalkDataMenu.iAnsData] == "2") 
			{
				GC_GameManager.strChoiceName = "沙原";
			}	
			//相良
			else if (strArrArgs [(int)GC_GameManager.enumTalkDataMenu.iAnsData] == "1") 
			{
				GC_GameManager.strChoiceName = "相良";
			}


			ctrlTalk (20, true, true);
		}
		else if(GC_GameManager.uilFullLabel.text == "名字是……")
		{
			//麻衣
			if (strArrArgs [(int)GC_GameManager.enumTalkDataMenu.iAnsData] == "3") 
			{
				// A given name is added after a space to the surname already stored; for example,
				// surname answer 4 and then given name answer 2 give "佐原 真依".
				GC_GameManager.strChoiceName +=  " 麻衣";
			}
			//真衣
			else if (strArrArgs [(int)GC_GameManager.enumTalkDataMenu.iAnsData] == "4") 
			{
				GC_GameManager.strChoiceName +=  " 真衣" ;

			}
				
			//真依
			else if (strArrArgs [(int)GC_GameManager.enumTalkDataMenu.iAnsData] == "2") 
			{
				GC_GameManager.strChoiceName += " 真依";
			}	
			//麻依
			else if (strArrArgs [(int)GC_GameManager.enumTalkDataMenu.iAnsData] == "1") 
			{
				GC_GameManager.strChoiceName += " 麻依" ;
			}

			ctrlTalk (27, true, true);
		}

		else if(GC_GameManager.uilFullLabel.text == "姓氏是………")
		{
			//早良
			if (strArrArgs [(int)GC_GameManager.enumTalkDataMenu.iAnsData] == "3") 
			{
				GC_GameManager.strChoiceName = "早良" ;
			}
			//佐原
			else if (strArrArgs [(int)GC_GameManager.enumTalkDataMenu.iAnsData] == "4") 
			{
				GC_GameManager.strChoiceName = "佐原" ;
			}
			//沙原
			else if (strArrArgs [(int)GC_GameManager.enumTalkDataMenu.iAnsData] == "2") 
			{
				GC_GameManager.strChoiceName = "沙原" ;
			}	
			//相良
			else if (strArrArgs [(int)GC_GameManager.enumTalkDataMenu.iAnsData] == "1") 
			{
				GC_GameManager.strChoiceName =  "相良" ;
			}

			ctrlTalk (20, true, true);

		}
		//名前候補だった時
		else if (GC_GameManager.uilFullLabel.text == "姓名是这个吗？")
		{
			
			//そうだ
			if (strArrArgs [(int)GC_GameManager.enumTalkDataMenu.iAnsData] == "3") 
			{
				// The talk is opened before the flag is set. The flag is read only later, when
				// setEndTalkOption handles next talk 61.
				ctrlTalk (50, true, true);

				//佐原 真依の時苗字も求められるフラグをtrue
				if (GC_GameManager.strChoiceName == "佐原 真依") 
				{
					bNameQuestion = true;
				}
			}
			//違う
			else if (strArrArgs [(int)GC_GameManager.enumTalkDataMenu.iAnsData] == "4") 
			{
				// For this prompt, an answer other than 3 or 4 opens no talk.
				ctrlTalk (37, true, true);
			}
		}

		else if (GC_GameManager.uilFullLabel.text == "我要……") {
			//いいや
			if (strArrArgs [(int)GC_GameManager.enumTalkDataMenu.iAnsData] == "3") 
			{
				ctrlTalk (100, true, true);
			}
			//救いたい
			else if (strArrArgs [(int)GC_GameManager.enumTalkDataMenu.iAnsData] == "4") 
			{
				ctrlTalk (179, true, true);
			}
		}

    }

    // エンディング分岐フラグチェック ture= 分岐あり false = 何もなし
    protected override bool chkEndingFlg(string[] strArrArgs)
    {
        //それでも，死体。クリアしてない場合とボイスを聞いてない時はバットエンドになる
        if (strArrArgs[(int)GC_GameManager.enumTalkData.iSelectStateName] == "77")
        {
            // Either flag missing is enough to force ending 3. For example, voice heard but the
            // other stage not cleared still gives ending 3, and true tells the caller the branch
            // was taken.
            if (!GC_GameManager.bStg7SoredemoSiritai || !GC_GameManager.bStg1Voice)
            {
                StartCoroutine(scGoToEnding(3, true));
                return true;
            }
        }
        
        // Also returned for state 77 when both flags are set, so the talk goes on normally.
        return false;
    }

    //話す順番を管理して，背景を切り替える場合の処理
    protected override void setNextTalkOpt(string[] strArrRow)
    {
        //木を投げるパート終わったら白黒に戻す
        if (strArrRow[(int)GC_GameManager.enumTalkData.iSelectStateName] == "87")
        {
            // States 87 and 140 both restart the background's color tween, with the gray flag set.
            bBgGlayColor = true;
            goBg.GetComponent<TweenColor>().enabled = true;
        }
		//泣きたいと答えた後
		else if(strArrRow[(int)GC_GameManager.enumTalkData.iSelectStateName] == "140")
		{
			bBgGlayColor = true;
			goBg.GetComponent<TweenColor>().enabled = true;
		} 

		//背景を白に切り替える
		else if(strArrRow[(int)GC_GameManager.enumTalkData.iSelectStateName] == "147")
		{
			// Sets the sprite tint to opaque white directly, without a tween.
			goBg.GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
		}
    }

}
