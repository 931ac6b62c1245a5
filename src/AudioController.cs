using System.Collections.Generic;
using UnityEngine;

public enum EffectClip { die, hand, button }
public enum BgmClip { menu, gaming }

/// <summary>
/// One scene-wide instance, published through the static field so other scripts can call it without
/// a reference.
/// </summary>
public class AudioController : MonoBehaviour
{
    public static AudioController audioController;

    public List<AudioClip> effectClips, bgmClips;
    private AudioSource effectSource, bgmSource;

    /// <summary>
    /// 停止播放
    /// </summary>
    public void Stop()
    {
        bgmSource.Stop();
    }

    /// <summary>
    /// 切换BGM
    /// </summary>
    /// <param name="bgmClip"></param>
    public void PlayAudio(BgmClip bgmClip)
    {
        // The enum value is used as the list index, so bgmClips must be ordered menu, gaming.
        bgmSource.clip = bgmClips[(int)bgmClip];
        bgmSource.Play();
    }

    /// <summary>
    /// 播放效果音
    /// </summary>
    /// <param name="effectClip"></param>
    public void PlayAudio(EffectClip effectClip)
    {
        // effectClips must follow the EffectClip order: die, hand, button.
        effectSource.clip = effectClips[(int)effectClip];
        effectSource.Play();
    }

    private void Start()
    {
        audioController = this;

        // Requires child objects named "Effect" and "Bgm", each with an AudioSource.
        effectSource = transform.Find("Effect").GetComponent<AudioSource>();
        bgmSource = transform.Find("Bgm").GetComponent<AudioSource>();
        // The game opens on the main menu, so its music starts as soon as the sources are found.
        PlayAudio(BgmClip.menu);
    }
}
