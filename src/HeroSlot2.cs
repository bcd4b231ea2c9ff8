using UnityEngine;
using Spine.Unity;

public class HeroSlot2 : HeroBase
{
    [SerializeField] GameObject bulletPrefab;

    /// <summary>
    /// explodeObject is set by Attack before this runs. Any bomb type takes the multi-target path,
    /// and slot 2 shows fire.
    /// </summary>
    public override void OnAttack()
    {
        SoundManager.PlaySound("effect_skill2");
        if (explodeObject.bomb != BombType.None) 
        {
            AttackSpecial(bulletPrefab, 2);
        }
        else 
        {
            AttackNormal(bulletPrefab, 2);
        }
    }
}
