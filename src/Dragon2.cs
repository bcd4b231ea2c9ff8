/*
 * Same flow as the other dragons. The skill event plays effect_d1 and spawns efxSkillPrefab1 at
 * bulletPoint1. When skill0 completes, efxSkillPrefab2 appears at bulletPoint2 and MakeDamage hits
 * each living monster for 300.
 */
using UnityEngine;
using Spine.Unity;
using SelnoDor;

public class Dragon2 : DragonBase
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
        dmg = 300;
    }

    public override void OnEfx(Vector2 position)
    {
        gm.AddEfxAtk(efxSkillPrefab3, position);
    }

    public override void OnAttack()
    {
        SoundManager.PlaySound("effect_d1");

        GameObject efxLaze = gm.AddEfx(efxSkillPrefab1, bulletPoint1.position);
        // The local scale is forced to 1 on every axis. Rotate then turns the effect 10 degrees
        // about z, relative to whatever rotation it already has.
        efxLaze.transform.localScale = new Vector3(1, 1, 1);
        efxLaze.transform.Rotate(0, 0, 10);
    }

    public override void OnComplete()
    {
        gm.AddEfx(efxSkillPrefab2, bulletPoint2.position);
        // The effect is spawned before the damage pass, and each target then gets efxSkillPrefab3
        // through OnEfx.
        MakeDamage();

    }
}
