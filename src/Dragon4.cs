/*
 * Same pattern as Dragon3: 400 damage and a 30-degree tilt on the first effect, but this dragon
 * plays effect_d3. The skill event spawns efxSkillPrefab1 at bulletPoint1. Completion spawns
 * efxSkillPrefab2 at bulletPoint2 and runs MakeDamage.
 */
using UnityEngine;
using Spine.Unity;
using SelnoDor;

public class Dragon4 : DragonBase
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
        dmg = 400;
    }

    public override void OnEfx(Vector2 position)
    {
        // Receives each living monster's position from MakeDamage, one call per monster.
        gm.AddEfxAtk(efxSkillPrefab3, position);
    }

    public override void OnAttack()
    {
        SoundManager.PlaySound("effect_d3");
        GameObject efxLaze = gm.AddEfx(efxSkillPrefab1, bulletPoint1.position);
        efxLaze.transform.localScale = new Vector3(1, 1, 1);
        efxLaze.transform.Rotate(0, 0, 30);
    }

    public override void OnComplete()
    {
        // Runs from DragonBase's completion handler, after which the dragon object is destroyed.
        gm.AddEfx(efxSkillPrefab2, bulletPoint2.position);
        MakeDamage();


    }
}
