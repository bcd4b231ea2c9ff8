/*
 * Confirm popup for resetting a hero: it refunds part of what was spent upgrading the hero, then
 * has PopHeroDetail drop the hero to level 1.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UniRx;

public class PopRestConfirm : MonoBehaviour
{
    [SerializeField] Image panel;
    [SerializeField] Transform root;

    [SerializeField] Button btnConfirm;
    [SerializeField] Button btnCancel;
    HeroPrefs heroPrefs;
    PopHeroDetail popHeroDetail;

    private void OpenDialog()
    {
        // From() plays the scale from 0 up to the current scale; the backdrop fades in only after
        // that.
        root.DOScale(0, 0.25f).From().SetEase(Ease.OutBack).OnComplete(() =>
        {
            panel.DOFade(0.5f, 0.5f);
        });
    }
    private void CloseDialog()
    {
        // The root shrinks first, then the backdrop fades out, and the popup destroys itself.
        root.DOScale(0, 0.25f).SetEase(Ease.InBack).OnComplete(() =>
        {
            panel.DOFade(0, 0.5f).OnComplete(() =>
            {
                Destroy(gameObject);
            });
        });
    }

    private void Start()
    {
        OpenDialog();
        btnConfirm.onClick.AsObservable().Subscribe(_ =>
         {
             // Totals are read from the current level, before RestOptions sets it to 1; reading
             // them after the reset would refund only the level 1 amount.
             int coin = GameData.instance.GetTotalCoinUpgraded(heroPrefs.level);
             int diamond = GameData.instance.GetTotalDiamondUpgraded(heroPrefs.level);

             // 60% of each total is refunded, rounded; for example, 1000 coins spent gives back
             // 600.
             GamePlayerPrefs.coin.Value += Mathf.RoundToInt(coin * 0.6f);
             GamePlayerPrefs.diamond.Value += Mathf.RoundToInt(diamond * 0.6f);

             popHeroDetail.RestOptions();
             CloseDialog();
         });
        btnCancel.onClick.AsObservable().Subscribe(_ =>
        {
            CloseDialog();
        });
    }
    /// <summary>
    /// Called right after Instantiate, before Start runs, so the confirm handler always has both
    /// references.
    /// </summary>
    public void SetReference(PopHeroDetail popHeroDetail, HeroPrefs heroPrefs)
    {
        this.popHeroDetail = popHeroDetail;
        this.heroPrefs = heroPrefs;
    }
}
