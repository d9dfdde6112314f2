using System;
using UnityEngine;

/// <summary>
/// Inspector pair: a music track and its clip.
/// </summary>
[Serializable]
public class MusicItem
{
	public Music _music;
	public AudioClip _audioMusic;
}
