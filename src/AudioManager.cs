using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum enumSoundType
{
	BGM,
	SE,
}

/// <summary>
/// Plays the sounds a scene registers by name. Each sound is an AudioSource on a child object
/// of that name; a BGM plays until stopped, an SE plays once.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;

	Dictionary<string, AudioSource> dicSound = new Dictionary<string, AudioSource>();
	Dictionary<string, enumSoundType> dicSoundType = new Dictionary<string, enumSoundType>();

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// bFlg is false at every call and is not read. Registering a name again keeps its source,
	/// so a BGM that plays goes on playing.
	/// </summary>
	public void _SetData(string strName, enumSoundType enumType, bool bFlg, float fVolume, bool bLoop)
	{
		if (!dicSound.ContainsKey(strName))
		{
			GameObject goSound = new GameObject(strName);
			goSound.transform.parent = transform;
			dicSound[strName] = goSound.AddComponent<AudioSource>();
		}
		dicSound[strName].volume = fVolume;
		dicSound[strName].loop = bLoop;
		dicSoundType[strName] = enumType;
	}

	/// <summary>
	/// An unregistered name plays nothing.
	/// </summary>
	public void _Play(string strName)
	{
		if (!dicSound.ContainsKey(strName))
		{
			return;
		}

		if (dicSoundType[strName] == enumSoundType.SE)
		{
			dicSound[strName].PlayOneShot(dicSound[strName].clip);
		}
		else
		{
			dicSound[strName].Play();
		}
	}

	public void _ALLSoundStop()
	{
		foreach (AudioSource asSound in dicSound.Values)
		{
			asSound.Stop();
		}
	}

	/// <summary>
	/// Fades the sound out over fSeconds, then stops it.
	/// </summary>
	public void _StopEffect(string strName, float fSeconds)
	{
		if (isPlaySound(strName))
		{
			StartCoroutine(scStopEffect(dicSound[strName], fSeconds));
		}
	}

	IEnumerator scStopEffect(AudioSource asSound, float fSeconds)
	{
		float fStartVolume = asSound.volume;

		for (int i = 1; i <= 10; i++)
		{
			yield return new WaitForSeconds(fSeconds / 10);
			asSound.volume = fStartVolume * (10 - i) / 10;
		}
		asSound.Stop();
	}

	public bool isPlaySound(string strName)
	{
		return dicSound.ContainsKey(strName) && dicSound[strName].isPlaying;
	}
}
