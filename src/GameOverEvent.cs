/*
 * A game-over cutscene. On enable it triggers the lead character's Start animation and plays the
 * game-over sound. The empty Update override skips the base despawn, and Down is triggered one
 * second after the camera sequence ends.
 */
using UnityEngine;

public class GameOverEvent : SpawnedEvent
{
    public Animator zhujueAnimator;
    public AudioClip GameOverAudio;
    
    protected override void OnEnable()
    {
        base.OnEnable();

        if (zhujueAnimator != null)
        {
             zhujueAnimator.SetTrigger("Start");
        }

        if(GameOverAudio != null)
        {
            NGUITools.PlaySound(GameOverAudio, NGUITools.soundVolume);
        }
    }

     protected override void Update()
    {

    }

    protected override void NextEvent()
    {
         if (zhujueAnimator != null)
         {
             vp_Timer.In(1.0f, delegate
             {
                 zhujueAnimator.SetTrigger("Down");
             });
         }
    }
}
