using UnityEngine;
using VallezaFramework;

/// <summary>
/// Plays the button press and unpress sounds through the AudioSource beside it.
/// </summary>
public class ButtonAudioSceneComponent : SceneComponent
{
    public AudioClip buttonPressAudio;
    public AudioClip buttonUnpressAudio;

    private AudioSource audioSource;

    public override void StartComponent()
    {
        audioSource = GetComponent<AudioSource>();
    }

    [AddListenerEvent]
    private void PlayButtonPressAudio()
    {
        audioSource.PlayOneShot(buttonPressAudio);
    }

    [AddListenerEvent]
    private void PlayButtonUnpressAudio()
    {
        audioSource.PlayOneShot(buttonUnpressAudio);
    }
}
