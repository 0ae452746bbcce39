/*
 * Plays a configured or given clip through the audio service on the Music or Effects channel.
 * Music always plays at priority 0. Effects use m_priority, which SetPriority can change, unless a
 * priority is passed in. The overloads that use the configured clip do nothing when no clip is
 * set.
 */
using Snowtopia;
using UnityEngine;

public class AudioPlayerComponent : MonoBehaviour
{
    private IAudioService AudioService;
    [Tooltip("Priority used to play in the channel 'FX'")]
    [SerializeField]
    private int m_priority;

    [Tooltip("AudioClip to play")]
    [SerializeField]
    private AudioClip m_audioClip;

    public void SetPriority(int p_priority)
    {
        m_priority = p_priority;
    }

    public void PlayMusic()
    {

        if (m_audioClip != null)
        {
            AudioService.Play(AudioChannels.Music, m_audioClip, 0);
        }
    }
    public void PlayFX()
    {
        if (m_audioClip != null)
        {
            AudioService.Play(AudioChannels.Effects,m_audioClip, m_priority);
        }
    }

    public void PlayFX(int p_priority)
    {
        if (m_audioClip != null)
        {
            AudioService.Play(AudioChannels.Effects, m_audioClip, p_priority);
        }
    }

    public void PlayMusic(AudioClip p_audioclip)
    {
        AudioService.Play(AudioChannels.Music, p_audioclip, 0);
    }

    public void PlayFX(AudioClip p_audioclip)
    {
        AudioService.Play(AudioChannels.Effects, p_audioclip, m_priority);
    }
    public void PlayFX(AudioClip p_audioclip, int p_priority)
    {
        AudioService.Play(AudioChannels.Effects, p_audioclip, p_priority);
    }
}
