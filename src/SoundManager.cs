using UnityEngine;

/// <summary>
/// Sits on the GameManager object and plays the game's sounds, each on an AudioSource of its own.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioSource craneOperateSound;
    public AudioSource carCrusherSound;
    public AudioSource levelCompleteSound;
    public AudioSource achievementSound;

    public void MuteSounds(bool shouldMute)
    {
        craneOperateSound.mute = shouldMute;
        carCrusherSound.mute = shouldMute;
        levelCompleteSound.mute = shouldMute;
        achievementSound.mute = shouldMute;
    }

    public void PlayCraneOperateSound(bool shouldPlay)
    {
        if (shouldPlay)
        {
            craneOperateSound.Play();
        }
        else
        {
            craneOperateSound.Stop();
        }
    }

    /// <summary>
    /// Called every frame, so the sound is only started or stopped when its state has to change.
    /// </summary>
    public void CarCrusherSound(bool shouldPlay)
    {
        if (shouldPlay && !carCrusherSound.isPlaying)
        {
            carCrusherSound.Play();
        }
        else if (!shouldPlay && carCrusherSound.isPlaying)
        {
            carCrusherSound.Stop();
        }
    }

    public void SetLevelCompleteSound()
    {
        levelCompleteSound.Play();
    }

    public void SetAchievementSound()
    {
        achievementSound.Play();
    }
}
