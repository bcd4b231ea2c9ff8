using UnityEngine;
using Spine.Unity;

public class HeroSlot3 : HeroBase
{
    [SerializeField] GameObject bulletPrefab;

    /// <summary>
    /// explodeObject is set by Attack before this runs. Any bomb type takes the multi-target path,
    /// and slot 3 shows thunder.
    /// </summary>
    public override void OnAttack()
    {
        SoundManager.PlaySound("effect_skill3");
        if (explodeObject.bomb != BombType.None) 
        {
            AttackSpecial(bulletPrefab, 3);
        }
        else 
        {
            AttackNormal(bulletPrefab, 3);
        }
    }
}
