using UnityEngine;

namespace MyLib
{
	public static class MyMethod
	{
		/// <summary>
		/// Puts a MyButton on goBtn, or sets the one it has, so that a tap sends strMethod with
		/// strArrArgs to the target. bFlg is false at every call and is not read.
		/// </summary>
		public static void setBm(ref GameObject goBtn, string strMethod, MyDT.EnumBtnTarget enumTarget, string[] strArrArgs, bool bFlg = false)
		{
			MyButton btn = goBtn.GetComponent<MyButton>();

			if (btn == null)
			{
				btn = goBtn.AddComponent<MyButton>();
			}
			btn.strMethod = strMethod;
			btn.enumTarget = enumTarget;
			btn.strArrArgs = strArrArgs;
		}

		public static GameObject setInstantiate(string strPrefabPath)
		{
			return (GameObject)Object.Instantiate(Resources.Load(strPrefabPath));
		}

		public static void setParrent(ref GameObject goChild, ref GameObject goParrent)
		{
			goChild.transform.parent = goParrent.transform;
		}
	}
}
