using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads a scene through the example's host with an empty save of the test's own.
/// </summary>
public abstract class TestScene
{
	protected TestScene()
	{
		PlayerPrefs.strFilePath = Path.Combine(Path.GetTempPath(), "tests-" + GetType().Name + ".prefs");
		PlayerPrefs.reload();
		PlayerPrefs.DeleteAll();
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
	}

	/// <summary>A device whose locale writes decimals with a comma and groups digits with a dot.</summary>
	protected static void commaDecimals()
	{
		CultureInfo ci = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		ci.NumberFormat.NumberDecimalSeparator = ",";
		ci.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = ci;
	}

	protected static MonoBehaviour load(string strScene, int iStage = 0)
	{
		return Host.load(strScene, iStage);
	}

	protected static void tap(string strPath)
	{
		Assert.Null(Host.tap(strPath));
	}

	protected static GameObject find(string strPath)
	{
		return EngineLoop.allObjects().FirstOrDefault(go => go.activeInHierarchy && Host.pathOf(go) == strPath);
	}

	protected static string label(string strPath)
	{
		return find(strPath).GetComponent<UILabel>().text;
	}

	protected static UISprite sprite(string strPath)
	{
		return find(strPath).GetComponent<UISprite>();
	}

	protected static object call(MonoBehaviour mb, string strMethod, params object[] arrArg)
	{
		return mb.GetType().GetMethod(strMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(mb, arrArg);
	}
}
