/*
 * Spine callbacks from DragonBase drive this dragon. The skill event spawns efxSkillPrefab1 at
 * bulletPoint1, turned 30 degrees about z. The animation's end spawns efxSkillPrefab2 at
 * bulletPoint2, then damages each living monster.
 */
using UnityEngine;
using Spine.Unity;
using SelnoDor;

public class Dragon1 : DragonBase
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
        // Init runs from DragonBase.Start before the skill animation plays, so dmg is in place
        // before MakeDamage hands it to each monster's HitDamage.
        dmg = 200;
    }

    public override void OnEfx(Vector2 position)
    {
        // MakeDamage calls this once per living target, so each hit monster gets its own
        // efxSkillPrefab3.
        gm.AddEfxAtk(efxSkillPrefab3, position);
    }

    public override void OnAttack()
    {
        SoundManager.PlaySound("effect_d0");

        GameObject efxLaze =gm.AddEfx(efxSkillPrefab1, bulletPoint1.position);
        efxLaze.transform.localScale = new Vector3(1, 1, 1);
         efxLaze.transform.Rotate(0, 0, 30);
    }

    public override void OnComplete()
    {
        gm.AddEfx(efxSkillPrefab2, bulletPoint2.position);
        MakeDamage();

    }
}
