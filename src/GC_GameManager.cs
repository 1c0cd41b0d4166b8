using UnityEngine;

/// <summary>
/// The Game scene's manager, on its object "GameManager". It holds what the scene wires and
/// starts the class of the stage being played on the object "SceneManager".
/// </summary>
public class GC_GameManager : MonoBehaviour
{
	/// <summary>
	/// The columns of a row of a stage's talk data.
	/// </summary>
	public enum enumTalkData
	{
		iTalkNo,
		iSelectStateName,
		iText,
		iBGM,
		iSE,
		iAns1,
		iAns2,
		iAns3,
		iAns4,
		iNextTalkNo,
	}

	/// <summary>
	/// The arguments an answer button passes to the stage's setQuestionAns.
	/// </summary>
	public enum enumTalkDataMenu
	{
		iAnsData,
	}

	public GameObject goBlackScreen;
	public GameObject goAllNotActive;
	public GameObject goTap;
	public GameObject goBottomObj;
	public GameObject goBg;
	public GameObject goZmBg;
	public GameObject goChoiceBg;

	// Places
	public GameObject goTorii;
	public GameObject goTyouzusya;
	public GameObject goSandou;
	public GameObject goRoumon;
	public GameObject goEmakakesyo;
	public GameObject goHaidenmae;
	public GameObject goMassya;
	public GameObject goHaidennai;
	public GameObject goHondenmae;

	// Talk window
	public TalkObj C_TalkObj;
	public UILabel uilFullLabel;

	public string strChoiceName;
	public bool bStg7SoredemoSiritai;
	public bool bStg1Voice;

	void Start()
	{
		switch (AppManager.instance.iChallengeStgNum)
		{
			case 9:
				GameObject.Find("SceneManager").AddComponent<Stg9>();
				break;
		}
	}
}
