// Stand-in for the Unity engine (UnityEngine and the namespaces the game names in its using
// lines). It holds only the members the game's code calls, with Unity's meaning, and a small
// loop (EngineLoop) through which a host builds scenes and moves the clock. No engine runs here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>Takes a GameObject out of its parent and stops the coroutines under it.</summary>
		public static void Destroy(Object obj)
		{
			// Only a GameObject is handled in this stub, so a component passed in stays attached,
			// unlike Unity, which removes a destroyed component from its object.
			GameObject go = obj as GameObject;
			if (go == null)
			{
				return;
			}
			// The object is marked and taken out of the scene at once here, while Unity destroys
			// it only at the end of the current frame.
			go.markDestroyed();
			go.transform.parent = null;
		}

		/// <summary>Copies a loaded view into the scene as "name(Clone)".</summary>
		public static Object Instantiate(Object original)
		{
			GameObject go = ((GameObject)original).copy(null);
			go.name = original.name + "(Clone)";
			return go;
		}
	}

	public class GameObject : Object
	{
		bool bActive = true;
		internal bool bDestroyed;
		public Transform transform;
		internal List<Component> listComponent = new List<Component>();

		public GameObject(string strName) : this(strName, true)
		{
		}

		internal GameObject(string strName, bool bInScene)
		{
			name = strName;
			transform = new Transform();
			transform.gameObject = this;
			if (bInScene)
			{
				EngineLoop.listRoot.Add(this);
			}
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return bActive; } }
		public bool activeInHierarchy
		{
			get { return bActive && !bDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool bValue)
		{
			bActive = bValue;
		}

		public T GetComponent<T>() where T : Component
		{
			return listComponent.OfType<T>().FirstOrDefault();
		}

		public Component GetComponent(Type type)
		{
			return listComponent.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>A new MonoBehaviour gets Awake and Start at the engine's next step.</summary>
		public Component AddComponent(Type type)
		{
			return add((Component)Activator.CreateInstance(type));
		}

		Component add(Component c)
		{
			c.gameObject = this;
			listComponent.Add(c);
			if (c is MonoBehaviour)
			{
				// Awake waits for EngineLoop.startPending in this stub, unlike Unity, which runs
				// Awake inside AddComponent when the object is active.
				EngineLoop.listPending.Add((MonoBehaviour)c);
			}
			return c;
		}

		/// <summary>The first live, active object of that name.</summary>
		public static GameObject Find(string strName)
		{
			return EngineLoop.allObjects().FirstOrDefault(go => go.name == strName && go.activeInHierarchy);
		}

		public void SendMessage(string strMethodName)
		{
			SendMessage(strMethodName, null);
		}

		/// <summary>Calls the named method on each MonoBehaviour that has one, with the value where
		/// it takes one parameter; a method returning IEnumerator runs as a coroutine.</summary>
		public void SendMessage(string strMethodName, object value)
		{
			bool bReceived = false;
			foreach (MonoBehaviour mb in listComponent.OfType<MonoBehaviour>().ToList())
			{
				bReceived |= EngineLoop.callMethod(mb, strMethodName, value);
			}
			if (!bReceived)
			{
				Debug.LogError("SendMessage " + strMethodName + " has no receiver!");
			}
		}

		internal void markDestroyed()
		{
			bDestroyed = true;
			foreach (Transform tr in transform.listChild)
			{
				tr.gameObject.markDestroyed();
			}
		}

		internal GameObject copy(Transform trParent)
		{
			GameObject go = new GameObject(name, trParent == null);
			go.bActive = bActive;
			go.transform.parent = trParent;
			foreach (Component c in listComponent)
			{
				go.add(c.copy());
			}
			foreach (Transform tr in transform.listChild.ToList())
			{
				tr.gameObject.copy(go.transform);
			}
			return go;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		internal Component copy()
		{
			return (Component)MemberwiseClone();
		}
	}

	public class Transform : Component
	{
		Transform trParent;
		internal List<Transform> listChild = new List<Transform>();

		public Transform parent
		{
			get { return trParent; }
			set
			{
				if (trParent != null)
				{
					trParent.listChild.Remove(this);
				}
				else
				{
					EngineLoop.listRoot.Remove(gameObject);
				}
				trParent = value;
				if (value != null)
				{
					value.listChild.Add(this);
				}
				else if (!gameObject.bDestroyed)
				{
					EngineLoop.listRoot.Add(gameObject);
				}
			}
		}

		public int childCount { get { return listChild.Count; } }

		public Transform GetChild(int iIndex)
		{
			return listChild[iIndex];
		}

		/// <summary>Follows a path such as "YesNo/Yes"; null when a part is missing.</summary>
		public Transform FindChild(string strPath)
		{
			Transform tr = this;
			foreach (string strName in strPath.Split('/'))
			{
				tr = tr.listChild.FirstOrDefault(c => c.gameObject.name == strName);
				if (tr == null)
				{
					return null;
				}
			}
			return tr;
		}
	}

	public class Behaviour : Component
	{
		bool bEnabled = true;
		public virtual bool enabled { get { return bEnabled; } set { bEnabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.start(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		/// <summary>The value is passed only where the method takes a parameter; a name that no
		/// coroutine method has is reported and nothing starts.</summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo mi = EngineLoop.findMethod(GetType(), methodName);
			if (mi == null || mi.ReturnType != typeof(IEnumerator))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			Coroutine c = StartCoroutine((IEnumerator)mi.Invoke(this, mi.GetParameters().Length == 1 ? new object[] { value } : null));
			c.strName = methodName;
			return c;
		}

		/// <summary>Stops this object's coroutines that were started by that name.</summary>
		public void StopCoroutine(string methodName)
		{
			EngineLoop.stop(this, methodName);
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float fWake;
		internal Coroutine waitFor;
		internal bool bDone;
		internal string strName;
	}

	public class WaitForSeconds
	{
		internal float fSeconds;

		public WaitForSeconds(float seconds)
		{
			fSeconds = seconds;
		}
	}

	public class BoxCollider : Behaviour
	{
	}

	public class TextAsset : Object
	{
		public TextAsset(string strText)
		{
			text = strText;
		}

		public string text { get; private set; }
	}

	public class AudioClip : Object
	{
	}

	/// <summary>No sound device here: a source keeps only its state.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>How often PlayOneShot ran (a clipless one-shot ends at once).</summary>
		public int iOneShotCount;

		public void Play()
		{
			// isPlaying turns true even with no clip set, unlike Unity, where a source without a
			// clip does not play.
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip audioClip)
		{
			iOneShotCount++;
		}
	}

	public static class Resources
	{
		/// <summary>Resources/path.view as a GameObject, .csv or .txt as a TextAsset, else null.</summary>
		public static Object Load(string strPath)
		{
			string strFile = Path.Combine(AppContext.BaseDirectory, "Resources", strPath);
			string strName = Path.GetFileName(strPath);
			if (File.Exists(strFile + ".view"))
			{
				GameObject go = new GameObject(strName, false);
				ViewText.read(File.ReadAllLines(strFile + ".view"), go.transform, null);
				return go;
			}
			foreach (string strExt in new string[] { ".csv", ".txt" })
			{
				if (File.Exists(strFile + strExt))
				{
					return new TextAsset(File.ReadAllText(strFile + strExt)) { name = strName };
				}
			}
			return null;
		}

		/// <summary>
		/// Nothing is freed and nothing is returned, unlike Unity, which unloads assets and returns
		/// an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}
	}

	/// <summary>Unity's saved preferences, kept in one file: PlayerPrefs.strFilePath, set by the
	/// PLAYERPREFS_FILE environment variable or else beside the program.</summary>
	public static class PlayerPrefs
	{
		public static string strFilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
			?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.prefs");
		static Dictionary<string, object> dicData;

		static Dictionary<string, object> data
		{
			get
			{
				if (dicData == null)
				{
					dicData = new Dictionary<string, object>();
					if (File.Exists(strFilePath))
					{
						foreach (string strLine in File.ReadAllLines(strFilePath))
						{
							int iEq = strLine.IndexOf('=');
							int iColon = iEq < 0 ? -1 : strLine.LastIndexOf(':', iEq);
							if (iColon < 0)
							{
								continue;
							}
							string strValue = strLine.Substring(iEq + 1);
							switch (strLine.Substring(iColon + 1, iEq - iColon - 1))
							{
								case "int": dicData[strLine.Substring(0, iColon)] = int.Parse(strValue, CultureInfo.InvariantCulture); break;
								case "float": dicData[strLine.Substring(0, iColon)] = float.Parse(strValue, CultureInfo.InvariantCulture); break;
								default: dicData[strLine.Substring(0, iColon)] = strValue; break;
							}
						}
					}
				}
				return dicData;
			}
		}

		/// <summary>Forgets what is in memory, so the next read comes from strFilePath.</summary>
		public static void reload()
		{
			dicData = null;
		}

		public static int GetInt(string key) { object o; return data.TryGetValue(key, out o) && o is int ? (int)o : 0; }
		public static float GetFloat(string key) { object o; return data.TryGetValue(key, out o) && o is float ? (float)o : 0f; }
		public static string GetString(string key) { object o; return data.TryGetValue(key, out o) && o is string ? (string)o : ""; }
		public static void SetInt(string key, int value) { data[key] = value; }
		public static void SetFloat(string key, float value) { data[key] = value; }
		public static void SetString(string key, string value) { data[key] = value ?? ""; }
		public static void DeleteKey(string key) { data.Remove(key); }
		public static void DeleteAll() { data.Clear(); }

		public static void Save()
		{
			File.WriteAllLines(strFilePath, data.Select(kv => kv.Key + ":"
				+ (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "="
				+ Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
		}
	}

	public static class Random
	{
		static System.Random rnd = new System.Random();

		public static void InitState(int seed)
		{
			rnd = new System.Random(seed);
		}

		/// <summary>The upper bound is left out.</summary>
		public static int Range(int min, int max)
		{
			return rnd.Next(min, max);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float fR, float fG, float fB, float fA)
		{
			r = fR; g = fG; b = fB; a = fA;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:0.##},{1:0.##},{2:0.##},{3:0.##})", r, g, b, a);
		}
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte bR, byte bG, byte bB, byte bA)
		{
			r = bR; g = bG; b = bB; a = bA;
		}

		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}
	}

	public static class Application
	{
		/// <summary>The scene the code last asked for; null while none was asked for.</summary>
		public static string strRequestedLevel;
		public static bool bQuitRequested;

		public static void LoadLevel(string strName)
		{
			// Only the name is recorded; no scene is loaded, unlike Unity, which replaces the
			// scene on the next frame.
			strRequestedLevel = strName;
		}

		public static void Quit()
		{
			// Only a flag is set; the program keeps running, unlike a Unity player, which exits.
			bQuitRequested = true;
		}
	}

	public static class Debug
	{
		/// <summary>What was logged, for the host to show.</summary>
		public static List<string> listLog = new List<string>();

		public static void LogError(object message)
		{
			listLog.Add(message.ToString());
		}
	}

	/// <summary>The engine's part that a host drives: the scene's root objects, the MonoBehaviours
	/// waiting for Awake/Start, the coroutines and the clock.</summary>
	public static class EngineLoop
	{
		public static float fTime;
		public static List<GameObject> listRoot = new List<GameObject>();
		internal static List<MonoBehaviour> listPending = new List<MonoBehaviour>();
		static List<Coroutine> listCoroutine = new List<Coroutine>();

		public static void reset()
		{
			fTime = 0f;
			listRoot.Clear();
			listPending.Clear();
			listCoroutine.Clear();
			Application.strRequestedLevel = null;
			Application.bQuitRequested = false;
		}

		public static IEnumerable<GameObject> allObjects()
		{
			Stack<GameObject> stack = new Stack<GameObject>(Enumerable.Reverse(listRoot));
			while (stack.Count > 0)
			{
				GameObject go = stack.Pop();
				yield return go;
				for (int i = go.transform.childCount - 1; i >= 0; i--)
				{
					stack.Push(go.transform.GetChild(i).gameObject);
				}
			}
		}

		/// <summary>Awake for every new MonoBehaviour, then Start, as the engine does.</summary>
		public static void startPending()
		{
			while (listPending.Count > 0)
			{
				List<MonoBehaviour> list = new List<MonoBehaviour>(listPending);
				listPending.Clear();
				list.ForEach(mb => callMethod(mb, "Awake", null));
				list.ForEach(mb => callMethod(mb, "Start", null));
			}
		}

		/// <summary>Sends a message such as OnApplicationQuit to every MonoBehaviour in the scene.</summary>
		public static void sendToAll(string strMethodName, object value)
		{
			foreach (GameObject go in allObjects().ToList())
			{
				foreach (MonoBehaviour mb in go.listComponent.OfType<MonoBehaviour>().ToList())
				{
					callMethod(mb, strMethodName, value);
				}
			}
		}

		/// <summary>Moves the clock on until no coroutine waits.</summary>
		public static void runUntilIdle()
		{
			startPending();
			for (int iStep = 0; iStep < 100000; iStep++)
			{
				listCoroutine.RemoveAll(c => c.bDone);
				List<Coroutine> listReady = listCoroutine.Where(c => c.waitFor == null).ToList();
				if (listReady.Count == 0)
				{
					return;
				}
				// The clock jumps straight to the earliest wake time instead of passing in frames
				// as in Unity, so a WaitForSeconds(0.5f) started at 1.0 resumes with fTime at
				// exactly 1.5.
				fTime = Math.Max(fTime, listReady.Min(c => c.fWake));
				foreach (Coroutine c in listReady.Where(c => c.fWake <= fTime))
				{
					step(c);
				}
				startPending();
			}
		}

		internal static MethodInfo findMethod(Type type, string strName)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				MethodInfo mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == strName);
				if (mi != null)
				{
					return mi;
				}
			}
			return null;
		}

		internal static bool callMethod(MonoBehaviour mb, string strName, object value)
		{
			MethodInfo mi = findMethod(mb.GetType(), strName);
			if (mi == null)
			{
				return false;
			}
			object ret;
			try
			{
				ret = mi.Invoke(mb, mi.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			catch (TargetInvocationException ex)
			{
				throw ex.InnerException;
			}
			if (ret is IEnumerator)
			{
				mb.StartCoroutine((IEnumerator)ret);
			}
			return true;
		}

		internal static Coroutine start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			listCoroutine.Add(c);
			step(c);
			return c;
		}

		internal static void stop(MonoBehaviour owner, string strName)
		{
			foreach (Coroutine c in listCoroutine.Where(c => c.owner == owner && c.strName == strName))
			{
				c.bDone = true;
			}
		}

		static void step(Coroutine c)
		{
			// Only destruction ends a coroutine here; Unity also stops an object's coroutines when
			// the object is deactivated.
			while (c.stack.Count > 0 && !c.owner.gameObject.bDestroyed)
			{
				IEnumerator e = c.stack.Peek();
				if (!e.MoveNext())
				{
					c.stack.Pop();
					continue;
				}
				if (e.Current is WaitForSeconds)
				{
					c.fWake = fTime + ((WaitForSeconds)e.Current).fSeconds;
					return;
				}
				if (e.Current is Coroutine && !((Coroutine)e.Current).bDone)
				{
					c.waitFor = (Coroutine)e.Current;
					return;
				}
				if (e.Current is IEnumerator)
				{
					c.stack.Push((IEnumerator)e.Current);
					continue;
				}
				if (e.Current == null)
				{
					c.fWake = fTime;
					return;
				}
			}
			c.bDone = true;
			foreach (Coroutine other in listCoroutine.Where(o => o.waitFor == c))
			{
				other.waitFor = null;
				other.fWake = fTime;
			}
		}
	}

	/// <summary>Builds objects from the text form of a view or scene: one line an object,
	/// "path | components | flags", where flags are "off" (starts inactive), "@field" (handed to
	/// onField) and "Component.member=value" (a serialized value; a list is comma-separated).</summary>
	public static class ViewText
	{
		static Dictionary<string, Type> dicType = new Dictionary<string, Type>();

		public static void read(string[] arrLine, Transform trRoot, Action<string, GameObject> onField)
		{
			foreach (string strLine in arrLine)
			{
				if (strLine.Trim().Length == 0 || strLine.TrimStart().StartsWith("#"))
				{
					continue;
				}
				string[] arrCol = strLine.Split('|').Select(s => s.Trim()).ToArray();
				GameObject go = trRoot == null ? null : trRoot.gameObject;
				if (arrCol[0] != ".")
				{
					foreach (string strName in arrCol[0].Split('/'))
					{
						Transform tr = go == null ? EngineLoop.listRoot.Select(r => r.transform).FirstOrDefault(t => t.gameObject.name == strName) : go.transform.FindChild(strName);
						if (tr == null)
						{
							GameObject goNew = new GameObject(strName, go == null);
							goNew.transform.parent = go == null ? null : go.transform;
							tr = goNew.transform;
						}
						go = tr.gameObject;
					}
				}
				foreach (string strType in column(arrCol, 1))
				{
					if (!dicType.ContainsKey(strType))
					{
						dicType[strType] = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetExportedTypes())
							.First(t => t.Name == strType && typeof(Component).IsAssignableFrom(t));
					}
					go.AddComponent(dicType[strType]);
				}
				foreach (string strFlag in column(arrCol, 2))
				{
					if (strFlag == "off")
					{
						go.SetActive(false);
					}
					else if (strFlag.StartsWith("@"))
					{
						onField(strFlag.Substring(1), go);
					}
					else
					{
						setMember(go, strFlag);
					}
				}
			}
		}

		static string[] column(string[] arrCol, int iIndex)
		{
			return arrCol.Length > iIndex ? arrCol[iIndex].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
		}

		static void setMember(GameObject go, string strFlag)
		{
			int iDot = strFlag.IndexOf('.');
			int iEq = strFlag.IndexOf('=');
			Component c = go.listComponent.First(x => x.GetType().Name == strFlag.Substring(0, iDot));
			string strMember = strFlag.Substring(iDot + 1, iEq - iDot - 1);
			string strValue = strFlag.Substring(iEq + 1);
			FieldInfo fi = c.GetType().GetField(strMember);
			PropertyInfo pi = c.GetType().GetProperty(strMember);
			Type type = fi != null ? fi.FieldType : pi.PropertyType;
			object value;
			if (type == typeof(string[]))
			{
				value = strValue.Split(',');
			}
			else if (type == typeof(Color))
			{
				float[] arr = strValue.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
				value = new Color(arr[0], arr[1], arr[2], arr[3]);
			}
			else if (type.IsEnum)
			{
				value = Enum.Parse(type, strValue);
			}
			else
			{
				value = Convert.ChangeType(strValue, type, CultureInfo.InvariantCulture);
			}
			if (fi != null)
			{
				fi.SetValue(c, value);
			}
			else
			{
				pi.SetValue(c, value);
			}
		}
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// <summary>The events sent, recorded in order.</summary>
		public static List<string> listEvent = new List<string>();

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			listEvent.Add(customEventName + " " + string.Join(",", eventData.Select(kv => kv.Key + "=" + kv.Value)));
		}
	}
}

// Namespaces the game names in using lines and takes nothing from.
namespace UnityEngine.UI { internal class NamespaceHolder { } }
namespace UnityEngine.SocialPlatforms { internal class NamespaceHolder { } }
namespace UnityEngine.Purchasing.MiniJSON { internal class NamespaceHolder { } }
