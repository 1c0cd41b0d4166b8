namespace MyLib
{
	public class MyDT
	{
		/// <summary>
		/// The object a button's handler is looked up on, by its name.
		/// </summary>
		public enum EnumBtnTarget
		{
			SceneManager,
		}
	}
}
