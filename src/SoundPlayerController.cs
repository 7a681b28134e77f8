/*
 * Plays game sound effects through this object's single AudioSource, so starting one effect cuts
 * off whatever was playing. Every method returns at once when SharedModel.me.isSoundPlaying is
 * false. The dice shake is the only looping effect. Repeated calls while it is the current clip
 * leave it running, and it ends when another effect replaces it or stopCurrentSound clears the
 * clip.
 */
using System;
using UnityEngine;
	 
public class SoundPlayerController : MonoBehaviour
{
	//#####################################
	//# PUBLIC VARS
	//#####################################
	
	public AudioClip diceShake;
	public AudioClip diceDrop;
	public AudioClip chipMove;
	public AudioClip soundFail;
	public AudioClip soundStop;
	public AudioClip soundMove;
	public AudioClip soundWin;
	public AudioClip soundStartCounter;
		
	public AudioClip bonus0;
	public AudioClip bonus1;
	public AudioClip bonus2;
	public AudioClip bonus3;
	public AudioClip bonus4;
	
    	//#####################################
	//# LOGIC
	//#####################################    
	
      public void playRandomBonus()
{
	if (!SharedModel.me.isSoundPlaying)
	{
		return;
	}
	audio.Stop();
	audio.loop = false;
	// Range with int arguments excludes the upper bound, so randIndex is 0, 1, 2, 3 or 4.
	int randIndex = UnityEngine.Random.Range(0, 5);
	if ( randIndex == 0)
	{
		audio.clip = bonus0;
	}
	else if ( randIndex == 1)
	{
		audio.clip = bonus1;
	}
	else if ( randIndex == 2)
	{
		audio.clip = bonus2;
	}
	else if ( randIndex == 3)
	{
		audio.clip = bonus3;
	}
	else if ( randIndex == 4)
	{
		audio.clip = bonus2;
	}
	audio.Play();
}

	/// <summary>
	/// Unlike playRandomBonus, this always plays the same clip, bonus4, once.
	/// </summary>
	public void playAddMove()
	{	
		if (!SharedModel.me.isSoundPlaying)
		{
			return;
		}
		audio.Stop();
		audio.loop = false;
		audio.clip = bonus4;
		audio.Play();
	}
	
	public void playDiceDrop()
	{
		if (!SharedModel.me.isSoundPlaying)
		{
			return;
		}
		// Stopping is skipped when the drop clip is already assigned, but Play still restarts it
		// from the beginning, so quick repeated drops retrigger the sound.
		if (audio.clip != diceDrop)
		{
			audio.Stop();
		}
		audio.loop = false;
		audio.clip = diceDrop;
		audio.Play();
	}
	
	public void playDiceShake()
	{
		if (!SharedModel.me.isSoundPlaying)
		{
			return;
		}
		// Returning here keeps a shake that is already playing from restarting on every call.
		if (audio.clip == diceShake)
		{
			return;
		}

		audio.Stop();
		audio.clip = diceShake;
		// Loop stays on until stopCurrentSound or another effect turns it off again.
		audio.loop = true;
		audio.Play();
	}
	
	public void playChipMove()
	{
		if (!SharedModel.me.isSoundPlaying)
		{
			return;
		}
		audio.Stop();
		audio.loop = false;
		audio.clip = chipMove;
		audio.Play();
	}
	
	public void playSoundFail()
	{
		if (!SharedModel.me.isSoundPlaying)
		{
			return;
		}
		audio.Stop();
		audio.loop = false;
		audio.clip = soundFail;
		audio.Play();
	}
	
	public void playSoundStop()
	{
		if (!SharedModel.me.isSoundPlaying)
		{
			return;
		}
		audio.Stop();
		audio.loop = false;
		audio.clip = soundStop;
		audio.Play();
	}
	
	public void playSoundMove()
	{
		if (!SharedModel.me.isSoundPlaying)
		{
			return;
		}
		audio.Stop();
		audio.loop = false;
		audio.clip = soundMove;
		audio.Play();
	}
	
	public void playSoundWin()
	{
		if (!SharedModel.me.isSoundPlaying)
		{
			return;
		}
		audio.Stop();
		audio.loop = false;
		audio.clip = soundWin;
		audio.Play();
	}
	
	public void playStartCounter()
	{
		if (!SharedModel.me.isSoundPlaying)
		{
			return;
		}
		audio.Stop();
		audio.loop = false;
		audio.clip = soundStartCounter;
		audio.Play();
	}
	
	/// <summary>
	/// Clearing the clip also resets playDiceShake's same-clip check, so the next shake starts
	/// afresh.
	/// </summary>
	public void stopCurrentSound()
	{
		if (audio.clip)
		{
			audio.Stop();
		}
		audio.loop = false;
		
		audio.clip = null;
	}	
}
