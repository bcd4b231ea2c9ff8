using UnityEngine;
using Spine.Unity;

public class HeroSlot1 : HeroBase
{
    [SerializeField] GameObject bulletPrefab;

    /// <summary>
    /// explodeObject is set by Attack before this runs. Any bomb type takes the multi-target path,
    /// and slot 1 shows wind.
    /// </summary>
    public override void OnAttack()
    {
        SoundManager.PlaySound("effect_skill1");
        if (explodeObject.bomb != BombType.None) 
        {
            AttackSpecial(bulletPrefab, 1);
        }
        else 
        {
            AttackNormal(bulletPrefab, 1);
        }
    }
}
