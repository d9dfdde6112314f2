/*
 * Plays sound effects and music by enum key through three audio sources, using clips mapped from
 * the inspector arrays in Awake. Awake also sets the static Audio reference and applies the saved
 * music and effects mute settings, so calls through Audio need Awake to have run first. A fixed
 * group of big-win style effects plays on the loud source and cuts off the normal effect source.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.SlotGame.Server;

public class Audiomanager : MonoBehaviour
{

	public SFXItem[] _sfxitems;
	public MusicItem[] _musicItems;
	public static Audiomanager Audio;

	Dictionary<SFX,AudioClip> audioClipDictionary=new Dictionary<SFX, AudioClip>();
	Dictionary<Music,AudioClip> audioMusicDictionary=new Dictionary<Music, AudioClip>();

	public AudioSource _sfxAudioSource;
	public AudioSource _musicAudioSource;
    public AudioSource _sfxLoudVolAudioSource;

    public bool isDoubleClickOnSpin;

    void Awake( )
	{
		foreach (SFXItem sfxitem in _sfxitems)
         {
			// Dictionary.Add throws on a repeated key, so each SFX value may appear only once in
			// the inspector array.
			audioClipDictionary.Add(sfxitem._sfx,sfxitem._audioClip);

		}

		foreach (MusicItem item in _musicItems)
         {
			audioMusicDictionary.Add(item._music,item._audioMusic);

		}

        Audio = this;
        //Check if music or Sfx are off
        //if off set the mute tag
       
        _musicAudioSource.mute = !PlayerLocalData.Music;
        _sfxAudioSource.mute = !PlayerLocalData.Sfx;
        // The loud source copies the effects mute flag, so turning effects off silences both
        // sources.
        _sfxLoudVolAudioSource.mute = _sfxAudioSource.mute;
        
    }

    public void PlaySfx(SFX _sfx)
	{
      
        if (_sfx ==SFX.BigWin || _sfx == SFX.MegaWin || _sfx == SFX.UltimateWin || _sfx == SFX.Congrats || _sfx == SFX.AwesomeDeal ||_sfx==SFX.FourOfKind || _sfx==SFX.FiveOfKind ||_sfx==SFX.WelcomeToSlot)
        {
            _sfxLoudVolAudioSource.PlayOneShot(audioClipDictionary[_sfx]);
            _sfxAudioSource.Stop();
        }
        else
            _sfxAudioSource.PlayOneShot( audioClipDictionary[_sfx]);
       
    }
	public void StopSfx(SFX _sfx)
	{
       
		// Stop halts the whole source, so the clip assigned from the key does not limit what gets
		// stopped.
		_sfxAudioSource.clip = audioClipDictionary[_sfx];
		_sfxAudioSource.Stop();
    }

	public void PlayMusic(Music _music)
	{
		_musicAudioSource.clip = audioMusicDictionary[_music];
			
		_musicAudioSource.Play();

	
	}

	public void StopMusic(Music _music)
	{
        _musicAudioSource.clip = audioMusicDictionary[_music];
        _musicAudioSource.Stop();
	}

	public	void OnMusicMute()
	{
		// Every key stops the same single music source, so the loop ends with music stopped
		// whatever was playing.
		foreach (var key in audioMusicDictionary.Keys)
        {
			StopMusic(key);
		}
	}

    public IEnumerator CompleteReelSoundStop(float time)
    {
        yield return new WaitForSeconds(time);
      
    }
    public void symbolMatchingSound()
    {
        Audio.PlaySfx(SFX.MagicalSymbol1);
    }

    public void ReelSoundPlay()
    {
     
    }
}
