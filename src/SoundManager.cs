/*
 * Plays sound effects through this object's AudioSource and holds a separate background-music
 * source on the child "BGM". Other code reaches it through the static Instance, which points at
 * whichever SoundManager was enabled last. The mute toggles only flip flags; Update copies them to
 * both sources each frame, so a toggle is heard from the next frame.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
    public static SoundManager Instance;

    AudioSource audioSource;
    AudioSource bgmSource;
    public AudioClip[] clips;
    public AudioClip OnCastleDestory;
    public AudioClip TitleCoinSpin;
    public AudioClip TitleCoinBomb;
    public AudioClip TitleCoinDropFloor;
    public AudioClip ClearMissionClip;
    public AudioClip UpgradeSuccessClip;
    public AudioClip UI_ButtonClickedClip;
    public AudioClip PurchaseCallback;
    public AudioClip SlideClip;
    public AudioClip TimelapClip;

    public bool SFXMute;
    public bool BGMMute;

    private void OnEnable()
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
        
        if (bgmSource == null)
        {
            bgmSource = transform.FindChild("BGM").GetComponent<AudioSource>();
        }

        Instance = this;
    }

    /// <summary>
    /// Plays clips[index], with soundOffset passed as PlayOneShot's volume scale; index must lie
    /// within clips.
    /// </summary>
    public void AudioShot(int index, float soundOffset)
    {
        audioSource.PlayOneShot(clips[index], soundOffset);
    }

    /// <summary>
    /// Reapplying the flags every frame also restores them if anything else changes a source's
    /// mute.
    /// </summary>
    void Update()
    {
        audioSource.mute = SFXMute;
        bgmSource.mute = BGMMute;
    }

    public void SetBGMMute()
    {
        BGMMute = BGMMute ? false : true;
    }

    public void SetSFXMute()
    {
        SFXMute = SFXMute ? false : true;
    }

    /// <summary>
    /// Each named event sound plays at full volume scale on the effects source, so SFXMute silences
    /// all of them.
    /// </summary>
    public void OnCastleDestroy()
    {
        audioSource.PlayOneShot(OnCastleDestory, 1.0f);
    }

    public void OnCoinSpin()
    {
        audioSource.PlayOneShot(TitleCoinSpin, 1.0f);
    }

    public void OnCoinBomb()
    {
        audioSource.PlayOneShot(TitleCoinBomb, 1.0f);
    }

    public void OnClearMission()
    {
        audioSource.PlayOneShot(ClearMissionClip, 1.0f);
    }

    public void OnCoinDropFloor()
    {
        audioSource.PlayOneShot(TitleCoinDropFloor, 1.0f);
    }

    public void OnUpgradeSuccess()
    {
        audioSource.PlayOneShot(UpgradeSuccessClip, 1.0f);
    }

    public void UI_ButtonClicked()
    {
        audioSource.PlayOneShot(UI_ButtonClickedClip, 1.0f);
    }

    public void OnPurchaseCallback()
    {
        audioSource.PlayOneShot(PurchaseCallback, 1.0f);
    }

    public void OnSlide()
    {
        audioSource.PlayOneShot(SlideClip, 1.0f);
    }

    public void OnTimeLap()
    {
        audioSource.PlayOneShot(TimelapClip, 1.0f);
    }
}
