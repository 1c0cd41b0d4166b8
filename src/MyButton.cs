using UnityEngine;

namespace MyLib
{
	/// <summary>
	/// The button that MyMethod.setBm sets up. A tap (NGUI's OnClick) sends strMethod with
	/// strArrArgs to the target object, where a handler returning IEnumerator starts as a coroutine.
	/// </summary>
	public class MyButton : MonoBehaviour
	{
		public string strMethod;
		public MyDT.EnumBtnTarget enumTarget;
		public string[] strArrArgs;

		void OnClick()
		{
			GameObject.Find(enumTarget.ToString()).SendMessage(strMethod, strArrArgs);
		}
	}
}
