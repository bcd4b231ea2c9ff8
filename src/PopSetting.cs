/*
 * Shows the music and sound mute switches and keeps their visuals in step with the mute flags that
 * SoundManager holds. OnPreOpen reads both flags to draw the current state before the popup shows.
 * The click handlers wired in Start flip one flag and redraw the same three visuals: the fill
 * amount, the button sprite and the thumb position.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class PopSetting : PopBase {
	[SerializeField] private Button btnMusic;
	[SerializeField] private Button btnSound;
	[SerializeField] private Button btnClose;
	[SerializeField] private RectTransform musicThumbUPos;
	[SerializeField] private RectTransform soundThumbUPos;
	[SerializeField] private Image imgFillMusic;
	[SerializeField] private Image imgFillSound;
	[SerializeField] private Sprite spriteOn;
	[SerializeField] private Sprite spriteOff;
	/// <summary>
	/// The visuals are redrawn from SoundManager rather than from any stored field, so the switches
	/// match the flags even if those changed while the popup was closed. Muted means fill 0, the
	/// off sprite and the thumb at x = -111. Unmuted means fill 1, the on sprite and the thumb at x
	/// = 111.
	/// </summary>
	public override void OnPreOpen() {
		if (SoundManager.GetMusicMuted()) {
			imgFillMusic.fillAmount = 0f;
			btnMusic.GetComponent<Image>().sprite = spriteOff;
			musicThumbUPos.anchoredPosition = new Vector2(-111f, 0f);
		} else {
			imgFillMusic.fillAmount = 1f;
			btnMusic.GetComponent<Image>().sprite = spriteOn;
			musicThumbUPos.anchoredPosition = new Vector2(111f, 0f);
		}

		if (SoundManager.GetSoundMuted()) {
			imgFillSound.fillAmount = 0f;
			btnSound.GetComponent<Image>().sprite = spriteOff;
			soundThumbUPos.anchoredPosition = new Vector2(-111f, 0f);
		} else {
			imgFillSound.fillAmount = 1f;
			btnSound.GetComponent<Image>().sprite = spriteOn;
			soundThumbUPos.anchoredPosition = new Vector2(111f, 0f);
		}
	}
	private void Start() {
		btnClose.onClick.AsObservable().Subscribe(_ => {
			CloseDialog();
		});

		btnMusic.onClick.AsObservable().Subscribe(_ => {
			Music();
		});

		btnSound.onClick.AsObservable().Subscribe(_ => {
			Sound();
		});
	}
	
	/// <summary>
	/// Toggles by reading the current flag, writing its opposite and then drawing the new state.
	/// Sound below does the same for the sound flag. Example: if music is muted, a click sets muted
	/// to false, the fill to 1 and the thumb to x = 111.
	/// </summary>
	void Music() {
		if (SoundManager.GetMusicMuted()) {
			SoundManager.SetMusicMuted(false);
			imgFillMusic.fillAmount = 1f;
			btnMusic.GetComponent<Image>().sprite = spriteOn;
			musicThumbUPos.anchoredPosition = new Vector2(111f, 0f);
		} else {
			SoundManager.SetMusicMuted(true);
			imgFillMusic.fillAmount = 0f;
			btnMusic.GetComponent<Image>().sprite = spriteOff;
			musicThumbUPos.anchoredPosition = new Vector2(-111f, 0f);
		}
	}

	void Sound() {
		if (SoundManager.GetSoundMuted()) {
			SoundManager.SetSoundMuted(false);
			imgFillSound.fillAmount = 1f;
			btnSound.GetComponent<Image>().sprite = spriteOn;
			soundThumbUPos.anchoredPosition = new Vector2(111f, 0f);
		} else {
			SoundManager.SetSoundMuted(true);
			imgFillSound.fillAmount = 0f;
			btnSound.GetComponent<Image>().sprite = spriteOff;
			soundThumbUPos.anchoredPosition = new Vector2(-111f, 0f);
		}
	}
}
