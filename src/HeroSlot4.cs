using UnityEngine;
using Spine.Unity;

public class HeroSlot4 : HeroBase
{
    [SerializeField] GameObject bulletPrefab;

    /// <summary>
    /// explodeObject is set by Attack before this runs. Any bomb type takes the multi-target path,
    /// and slot 4 shows snow.
    /// </summary>
    public override void OnAttack()
    {
        SoundManager.PlaySound("effect_skill4");
        if (explodeObject.bomb != BombType.None) 
        {
            AttackSpecial(bulletPrefab, 4);
        }
        else 
        {
            AttackNormal(bulletPrefab, 4);
        }
    }
}
