// The short host: it does the engine's part and no more. It builds a scene from its text form
// (Scenes/NAME.view), puts the scene's manager on its object, starts it, delivers taps (NGUI's
// OnClick) read one a line from standard input, moves the clock on after each until no coroutine
// waits, and prints the screen as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using MyLib;
using UnityEngine;

public static class Host
{
	static readonly string[] strArrKeptObject = { "PPManager", "AppManager", "AudioManager", "AdsManager" };
	static Dictionary<AudioSource, int> dicOneShot = new Dictionary<AudioSource, int>();
	static int iInterstitialShown;
	static int iMoviePlayed;
	static MonoBehaviour mbManager;

	/// <summary>
	/// Builds the scene with the objects that earlier scenes leave (the managers), the stage
	/// number standing for AppManager.iChallengeStgNum, and starts it.
	/// </summary>
	public static MonoBehaviour load(string strScene, int iStage)
	{
		EngineLoop.reset();
		Debug.listLog.Clear();
		dicOneShot.Clear();
		iInterstitialShown = AdNetworkInterstitial.iShowCount;
		iMoviePlayed = 0;

		new GameObject("PPManager").AddComponent<PPManager>();
		new GameObject("AppManager").AddComponent<AppManager>();
		new GameObject("AudioManager").AddComponent<AudioManager>();
		new GameObject("AdsManager").AddComponent<AdsManager>();
		EngineLoop.startPending();
		AppManager.instance.iChallengeStgNum = iStage;

		Dictionary<string, GameObject> dicField = new Dictionary<string, GameObject>();
		ViewText.read(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Scenes", strScene + ".view")), null,
			(strField, go) => dicField[strField] = go);

		string strManagerObject = strScene == "Game" ? "GameManager" : "SceneManager";
		Type type = Type.GetType((strScene == "Game" ? "GC_GameManager" : strScene + "Manager") + ", Game");
		GameObject goManager = GameObject.Find(strManagerObject) ?? new GameObject(strManagerObject);
		mbManager = (MonoBehaviour)goManager.AddComponent(type);

		foreach (KeyValuePair<string, GameObject> kv in dicField)
		{
			object target = mbManager;
			string[] strArrName = kv.Key.Split('.');
			for (int i = 0; i < strArrName.Length - 1; i++)
			{
				FieldInfo fiOwner = target.GetType().GetField(strArrName[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (fiOwner.GetValue(target) == null)
				{
					fiOwner.SetValue(target, Activator.CreateInstance(fiOwner.FieldType));
				}
				target = fiOwner.GetValue(target);
			}
			FieldInfo fi = target.GetType().GetField(strArrName.Last(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			fi.SetValue(target, fi.FieldType == typeof(GameObject) ? kv.Value : (object)kv.Value.GetComponent(fi.FieldType));
		}

		EngineLoop.startPending();
		// The scene's fade-in ends by calling touchAvailable, as NGUI's tween end would.
		if (type.GetMethod("touchAvailable") != null)
		{
			goManager.SendMessage("touchAvailable");
		}
		EngineLoop.runUntilIdle();
		return mbManager;
	}

	/// <summary>
	/// Taps the object at that path (or the one active object whose path ends with it) and moves
	/// the clock on. Returns what kept the tap from arriving, or null.
	/// </summary>
	public static string tap(string strPath)
	{
		List<GameObject> listFound = EngineLoop.allObjects().Where(go => go.activeInHierarchy && pathOf(go) == strPath).ToList();
		if (listFound.Count == 0)
		{
			listFound = EngineLoop.allObjects().Where(go => go.activeInHierarchy && pathOf(go).EndsWith("/" + strPath)).ToList();
		}
		if (listFound.Count != 1)
		{
			return listFound.Count == 0 ? "nothing active at " + strPath : "more than one " + strPath + ": " + string.Join(", ", listFound.Select(pathOf));
		}
		GameObject goTapped = listFound[0];
		GameObject goBlocker = (GameObject)mbManager.GetType().GetField("goAllNotActive").GetValue(mbManager);
		if (goBlocker != null && goBlocker.activeInHierarchy)
		{
			return "blocked: " + pathOf(goBlocker) + " covers the screen";
		}
		if (goTapped.GetComponent<BoxCollider>() != null && !goTapped.GetComponent<BoxCollider>().enabled)
		{
			return "its collider is off";
		}
		// A child with a collider and no button of its own (a lock) is drawn over it and takes the tap;
		// so does a sibling like that with a higher widget depth, as NGUI gives the touch to the widget on top.
		List<GameObject> listCover = childrenOf(goTapped.transform);
		if (goTapped.transform.parent != null)
		{
			listCover.AddRange(childrenOf(goTapped.transform.parent).Where(go => depthOf(go) > depthOf(goTapped)));
		}
		foreach (GameObject goCover in listCover)
		{
			if (goCover.activeSelf && goCover.GetComponent<BoxCollider>() != null && goCover.GetComponent<BoxCollider>().enabled
				&& goCover.GetComponent<MyButton>() == null)
			{
				return "covered by " + pathOf(goCover);
			}
		}
		if (goTapped.GetComponent<MyButton>() == null)
		{
			return "no button at " + strPath;
		}
		goTapped.SendMessage("OnClick");
		EngineLoop.runUntilIdle();
		return null;
	}

	static List<GameObject> childrenOf(Transform tr)
	{
		return Enumerable.Range(0, tr.childCount).Select(i => tr.GetChild(i).gameObject).ToList();
	}

	static int depthOf(GameObject go)
	{
		return go.GetComponent<UIWidget>() == null ? 0 : go.GetComponent<UIWidget>().depth;
	}

	public static string pathOf(GameObject go)
	{
		return go.transform.parent == null ? go.name : pathOf(go.transform.parent.gameObject) + "/" + go.name;
	}

	/// <summary>
	/// The active objects with their label texts and sprite names, the sounds, what the ad
	/// network was asked for, the engine's error lines and the scene change asked for.
	/// </summary>
	public static string screen()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("---- t=" + EngineLoop.fTime.ToString("0.##") + "s");
		foreach (GameObject go in EngineLoop.listRoot.Where(go => !strArrKeptObject.Contains(go.name)))
		{
			describe(go, 0, sb);
		}
		Transform trSound = AudioManager.instance.transform;
		for (int i = 0; i < trSound.childCount; i++)
		{
			AudioSource asSound = trSound.GetChild(i).gameObject.GetComponent<AudioSource>();
			if (asSound.isPlaying)
			{
				sb.AppendLine("sound playing: " + asSound.gameObject.name + " (volume " + asSound.volume + ")");
			}
			int iBefore;
			dicOneShot.TryGetValue(asSound, out iBefore);
			if (asSound.iOneShotCount != iBefore)
			{
				sb.AppendLine("sound played: " + asSound.gameObject.name);
			}
			dicOneShot[asSound] = asSound.iOneShotCount;
		}
		if (AdNetworkInterstitial.iShowCount != iInterstitialShown)
		{
			sb.AppendLine("ad network: interstitial asked for (" + AdNetworkInterstitial.strLastRequest + ")");
			iInterstitialShown = AdNetworkInterstitial.iShowCount;
		}
		GameObject goMovie = GameObject.Find("AdfurikunMovieRewardUtility");
		if (goMovie != null && goMovie.GetComponent<AdfurikunMovieRewardUtility>().iPlayCount != iMoviePlayed)
		{
			sb.AppendLine("ad network: reward movie played and reported watched");
			iMoviePlayed = goMovie.GetComponent<AdfurikunMovieRewardUtility>().iPlayCount;
		}
		Debug.listLog.ForEach(s => sb.AppendLine("engine error: " + s));
		Debug.listLog.Clear();
		if (Application.strRequestedLevel != null)
		{
			AppManager am = AppManager.instance;
			sb.AppendLine("scene change: " + Application.strRequestedLevel + " (strLoadScene=" + am.strLoadScene
				+ ", iChallengeStgNum=" + am.iChallengeStgNum + ", bEndingFlg=" + am.bEndingFlg + ", iEndingNum=" + am.iEndingNum
				+ ", bProfileFlg=" + am.bProfileFlg + ", iProfileNum=" + am.iProfileNum + ")");
		}
		if (Application.bQuitRequested)
		{
			sb.AppendLine("application quit");
		}
		return sb.ToString();
	}

	static void describe(GameObject go, int iDepth, StringBuilder sb)
	{
		if (!go.activeSelf)
		{
			return;
		}
		List<string> listPart = new List<string>();
		UILabel uil = go.GetComponent<UILabel>();
		if (uil != null)
		{
			listPart.Add("\"" + uil.text.Replace("\r", "").Replace("\n", "\\n") + "\"");
		}
		UISprite uis = go.GetComponent<UISprite>();
		if (uis != null && !string.IsNullOrEmpty(uis.spriteName))
		{
			listPart.Add("sprite=" + uis.spriteName);
		}
		if (uis != null && uis.atlas != null)
		{
			listPart.Add("atlas=" + uis.atlas.gameObject.name);
		}
		if (uis != null && uis.fillAmount != 1f)
		{
			listPart.Add("fill=" + uis.fillAmount);
		}
		UIWidget uiw = go.GetComponent<UIWidget>();
		if (uiw != null && !uiw.color.Equals(Color.white))
		{
			listPart.Add("color=" + uiw.color);
		}
		if (go.GetComponent<BoxCollider>() != null && !go.GetComponent<BoxCollider>().enabled)
		{
			listPart.Add("collider off");
		}
		foreach (Type type in new Type[] { typeof(TweenPosition), typeof(TweenColor) })
		{
			UITweener tw = (UITweener)go.GetComponent(type);
			if (tw != null && tw.enabled)
			{
				listPart.Add(type.Name + (tw.direction > 0 ? " forward" : " reverse"));
			}
		}
		MyButton btn = go.GetComponent<MyButton>();
		if (btn != null)
		{
			listPart.Add("tap: " + btn.strMethod + (btn.strArrArgs == null ? "" : " " + string.Join(",", btn.strArrArgs)));
		}
		sb.AppendLine(new string(' ', iDepth * 2) + go.name + (listPart.Count == 0 ? "" : "  " + string.Join("  ", listPart)));
		for (int i = 0; i < go.transform.childCount; i++)
		{
			describe(go.transform.GetChild(i).gameObject, iDepth + 1, sb);
		}
	}

	/// <summary>
	/// dotnet run --project example -- SCENE [STAGE]; then one tap a line: an object's path,
	/// "!pause" (the app goes to the background) or "!resume".
	/// </summary>
	static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- Mypage|Gallery|Result|Game [stage]");
			return 2;
		}
		Console.WriteLine("save file: " + PlayerPrefs.strFilePath);
		load(args[0], args.Length > 1 ? int.Parse(args[1]) : 0);
		Console.Write(screen());

		string strLine;
		while (Application.strRequestedLevel == null && !Application.bQuitRequested && (strLine = Console.ReadLine()) != null)
		{
			strLine = strLine.Trim();
			if (strLine.Length == 0 || strLine.StartsWith("#"))
			{
				continue;
			}
			Console.WriteLine("> " + strLine);
			try
			{
				string strRefused = null;
				if (strLine == "!pause" || strLine == "!resume")
				{
					EngineLoop.sendToAll("OnApplicationPause", strLine == "!pause");
					EngineLoop.runUntilIdle();
				}
				else
				{
					strRefused = tap(strLine);
				}
				if (strRefused != null)
				{
					Console.WriteLine("(tap not delivered: " + strRefused + ")");
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("exception: " + ex.GetType().Name + ": " + ex.Message);
			}
			Console.Write(screen());
		}
		// Application.Quit() or the end of input closes the app in this scene, and Unity tells every
		// object so; after a scene change the app goes on.
		if (Application.strRequestedLevel == null)
		{
			EngineLoop.sendToAll("OnApplicationQuit", null);
		}
		PlayerPrefs.Save();
		return 0;
	}
}
