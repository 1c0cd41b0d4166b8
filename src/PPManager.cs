using UnityEngine;

/// <summary>
/// The saved progress and purchases. A purchase is saved as "1" under "Purchase_" and its
/// product id, apart from the rest of the save, so that the home menu's reset keeps it; the
/// stage-clear screen's All_delete (PlayerPrefs.DeleteAll) wipes purchases too.
/// </summary>
public class PPManager : MonoBehaviour
{
	public static PPManager instance;

	public int iClearStgNum;

	void Awake()
	{
		instance = this;
		getPP("ClearStgNum");
	}

	public int getPP(string strKey)
	{
		int iValue = PlayerPrefs.GetInt(strKey);

		if (strKey == "ClearStgNum")
		{
			iClearStgNum = iValue;
		}
		return iValue;
	}

	public void setPP(string strKey, int iValue)
	{
		PlayerPrefs.SetInt(strKey, iValue);
		PlayerPrefs.Save();
		getPP(strKey);
	}

	/// <summary>
	/// "1" when bought, else "0".
	/// </summary>
	public string getPPPurchase(string strProductId)
	{
		string strPurchase = PlayerPrefs.GetString("Purchase_" + strProductId);

		return strPurchase == string.Empty ? "0" : strPurchase;
	}

	public void setPPPurchase(string strProductId)
	{
		PlayerPrefs.SetString("Purchase_" + strProductId, "1");
		PlayerPrefs.Save();
	}
}
