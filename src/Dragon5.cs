/*
 * The strongest of these dragons: 500 damage per living monster. On the skill event it plays
 * effect_d4 and spawns efxSkillPrefab1 at bulletPoint1. When skill0 ends, efxSkillPrefab2 appears
 * at bulletPoint2 and damage is dealt.
 */
using UnityEngine;
using Spine.Unity;
using SelnoDor;

public class Dragon5 : DragonBase
{
    [SerializeField]
    private Transform bulletPoint1;
    [SerializeField]
    private Transform bulletPoint2;
    [SerializeField]
    private GameObject efxSkillPrefab1;
    [SerializeField]
    private GameObject efxSkillPrefab2;
    [SerializeField]
    private GameObject efxSkillPrefab3;


    public override void Init()
    {
        base.Init();
        // 500 is passed unchanged to HitDamage for each living monster in the MakeDamage pass.
        dmg = 500;
    }

    public override void OnEfx(Vector2 position)
    {
        gm.AddEfxAtk(efxSkillPrefab3, position);
    }

    public override void OnAttack()
    {
        SoundManager.PlaySound("effect_d4");
        GameObject efxLaze = gm.AddEfx(efxSkillPrefab1, bulletPoint1.position);
        efxLaze.transform.localScale = new Vector3(1, 1, 1);
        // A zero rotation leaves the effect at the rotation AddEfx gave it, unlike the other
        // dragons' 10 or 30 degrees.
        efxLaze.transform.Rotate(0, 0, 0);
    }

    public override void OnComplete()
    {
        gm.AddEfx(efxSkillPrefab2, bulletPoint2.position);
        MakeDamage();


    }
}
