using System;
using UnityEngine;

/// <summary>
/// Inspector pair: a sound effect and its clip.
/// </summary>
[Serializable]
public class SFXItem
{
	public SFX _sfx;
	public AudioClip _audioClip;
}
