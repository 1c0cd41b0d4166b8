using UnityEngine;

/// <summary>
/// The saved progress and purchases. A purchase is saved under its product id as "1".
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

	public string getPPPurchase(string strProductId)
	{
		return PlayerPrefs.GetString(strProductId);
	}

	public void setPPPurchase(string strProductId)
	{
		PlayerPrefs.SetString(strProductId, "1");
		PlayerPrefs.Save();
	}
}
