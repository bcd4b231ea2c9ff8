using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

/// <summary>
/// Shows the hero a chest gave. The price is paid by the caller; Init grants the hero.
/// </summary>
public class PopChestOpen : PopBase
{
    [SerializeField] PopHero popHero;
    [SerializeField] Button btnClose;
    [SerializeField] TextMeshProUGUI txtName;
    [SerializeField] Image imgHead;

    private void Start()
    {
        btnClose.onClick.AsObservable().Subscribe(_ =>
        {
            SoundManager.PlaySoundUI("effect_button1");
            CloseDialog();
        });
    }

    /// <summary>
    /// Must run before OpenDialog. A hero still locked is unlocked at level 1; one already owned
    /// keeps its level.
    /// </summary>
    public void Init(DataHeroes hero)
    {
        txtName.text = hero.namae;
        imgHead.sprite = popHero.getHeadSprite(hero.head_sprite_name);

        HeroPrefs heroPrefs = GameData.instance.GetHeroPrefsById(hero.id);
        if (heroPrefs.unlock == 0)
        {
            heroPrefs.unlock = 1;
            heroPrefs.level = 1;
        }
        SaveManager.Instance.Save();
    }
}
