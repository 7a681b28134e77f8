/*
 * Plays background music through this object's AudioSource. Each travel method stops the current
 * playback, loops its own clip and records it in _current. startPlayCurrentMusic uses that record
 * to resume after stopCurrentSound or the win tune. Each play method returns without touching the
 * source when its SharedModel setting is off.
 */
using UnityEngine;
	 
public class MusicPlayerController : MonoBehaviour
{
	//#####################################
	//# PUBLIC VARS
	//#####################################
	
	public AudioClip musicWin;
	public AudioClip musicTravelCountry;
	public AudioClip musicTravelWorld;
	public AudioClip musicTravelSpace;
	
	/// <summary>
	/// Last clip chosen by any play method, including the win tune; stopCurrentSound leaves it
	/// unchanged.
	/// </summary>
	private AudioClip _current;

    public void playMusicWin()
	{
		// The win tune is gated by the sound setting, not the music setting, and plays once.
		if (!SharedModel.me.isSoundPlaying)
		{
			return;
		}
		audio.Stop();
		audio.loop = false;
		audio.clip = _current = musicWin;
		audio.Play();
	}
	
	public void playTravelCountry()
	{
		if (!SharedModel.me.isMusicPlaying)
		{
			return;
		}
		audio.Stop();
		audio.loop = true;
		audio.clip = _current= musicTravelCountry;
		audio.Play();
	}
	
	public void playTravelWorld()
	{
		if (!SharedModel.me.isMusicPlaying)
		{
			return;
		}
		audio.Stop();
		audio.loop = true;
		audio.clip = _current = musicTravelWorld;
		audio.Play();
	}
	
	public void playTravelSpace()
	{
		if (!SharedModel.me.isMusicPlaying)
		{
			return;
		}
		audio.Stop();
		audio.loop = true;
		audio.clip = _current = musicTravelSpace;
		audio.Play();
	}
	
	public void stopCurrentSound()
	{
		if (audio.clip)
		{
			audio.Stop();
		}
		audio.loop = false;
		audio.clip = null;
	}	
	
      /// <summary>
      /// Replays _current on a loop, which is null until one of the play methods has run.
      /// </summary>
      public void startPlayCurrentMusic()
	{
			if (!SharedModel.me.isMusicPlaying)
		{
			return;
		}
		audio.Stop();
		audio.loop = true;
		audio.clip = _current;
		audio.Play();
	}
}
