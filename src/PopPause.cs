/*
 * Pause popup that freezes game time while it is open and lets the player mute music or sound, go
 * back to the map, restart or resume.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UniRx;

public class PopPause : PopBase
{
    #region Variable
    [SerializeField] Button btnMusic;
    [SerializeField] Button btnSound;
    [SerializeField] Button btnClose;
    [SerializeField] Button btnBack;
    [SerializeField] Button btnRestart;
    [SerializeField] Button btnResume;
    
    /// <summary>
    /// Toggle thumbs rest at x 111 when on and at x -111 when off.
    /// </summary>
    [SerializeField] RectTransform musicThumbUPos;
    [SerializeField] RectTransform soundThumbUPos;
    [SerializeField] Image imgFillMusic;
    [SerializeField] Image imgFillSound;
    [SerializeField] Sprite spriteOn;
    [SerializeField] Sprite spriteOff;
    #endregion

    public override void OnOpen()
    {
        // Freezes gameplay for as long as the popup is open; OnClose sets the scale back to 1.
        Time.timeScale = 0;

        // Draws each toggle from the saved mute state so it matches even if the state changed
        // elsewhere.
        if (SoundManager.GetMusicMuted())
        {
            imgFillMusic.fillAmount = 0;
            btnMusic.GetComponent<Image>().sprite = spriteOff;
            musicThumbUPos.anchoredPosition = new Vector2(-111, 0);
        }
        else
        {
            imgFillMusic.fillAmount = 1;
            btnMusic.GetComponent<Image>().sprite = spriteOn;
            musicThumbUPos.anchoredPosition = new Vector2(111, 0);
        }
        if (SoundManager.GetSoundMuted())
        {
            imgFillSound.fillAmount = 0;
            btnSound.GetComponent<Image>().sprite = spriteOff;
            soundThumbUPos.anchoredPosition = new Vector2(-111, 0);
        }
        else
        {
            imgFillSound.fillAmount = 1;
            btnSound.GetComponent<Image>().sprite = spriteOn;
            soundThumbUPos.anchoredPosition = new Vector2(111, 0);
        }
    }
    public override void OnClose()
    {
        Time.timeScale = 1;
    }
    private void Start()
    {
        // Close and resume both go through CloseDialog.
        btnClose.onClick.AsObservable().Subscribe(_ =>
        {
            CloseDialog();
        });
        btnMusic.onClick.AsObservable().Subscribe(_ =>
        {
            SoundManager.PlaySoundUI("effect_button1");
            Music();
        });
        btnSound.onClick.AsObservable().Subscribe(_ =>
        {
            SoundManager.PlaySoundUI("effect_button1");
            Sound();
        });
        // timeScale stays 0 here until the next scene resets it.
        btnBack.onClick.AsObservable().Subscribe(_ =>
        {
            SoundManager.PlaySoundUI("effect_button1");
            GameUtils.ShowLoading("map");
        });
        btnRestart.onClick.AsObservable().Subscribe(_ =>
        {
            SoundManager.PlaySoundUI("effect_button1");
            GameUtils.ShowLoading("game");
        });
        btnResume.onClick.AsObservable().Subscribe(_ =>
        {
            CloseDialog();
        });
    }
    /// <summary>
    /// Flips the music mute setting, then moves the fill, sprite and thumb to the new state.
    /// </summary>
    private void Music()
    {
        if (SoundManager.GetMusicMuted())
        {
            SoundManager.SetMusicMuted(false);
            imgFillMusic.fillAmount = 1;
            btnMusic.GetComponent<Image>().sprite = spriteOn;
            musicThumbUPos.anchoredPosition = new Vector2(111, 0);
        }
        else
        {
            SoundManager.SetMusicMuted(true);
            imgFillMusic.fillAmount = 0;
            btnMusic.GetComponent<Image>().sprite = spriteOff;
            musicThumbUPos.anchoredPosition = new Vector2(-111, 0);
        }
    }
    /// <summary>
    /// Same flip as Music, applied to sound effects.
    /// </summary>
    private void Sound()
    {
        if (SoundManager.GetSoundMuted())
        {
            SoundManager.SetSoundMuted(false);
            imgFillSound.fillAmount = 1;
            btnSound.GetComponent<Image>().sprite = spriteOn;
            soundThumbUPos.anchoredPosition = new Vector2(111, 0);
        }
        else
        {
            SoundManager.SetSoundMuted(true);
            imgFillSound.fillAmount = 0;
            btnSound.GetComponent<Image>().sprite = spriteOff;
            soundThumbUPos.anchoredPosition = new Vector2(-111, 0);
        }
    }
}
