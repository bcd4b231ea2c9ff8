/*
 * The skill event plays effect_d2 and places efxSkillPrefab1 at bulletPoint1, tilted 30 degrees
 * about z. At the end of skill0, efxSkillPrefab2 appears at bulletPoint2 and each living monster
 * takes 400 damage.
 */
using UnityEngine;
using Spine.Unity;
using SelnoDor;

public class Dragon3 : DragonBase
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
        // Set in Init rather than at declaration because DragonBase.Start calls Init first, before
        // the animation and its callbacks begin.
        dmg = 400;
    }

    public override void OnEfx(Vector2 position)
    {
        gm.AddEfxAtk(efxSkillPrefab3, position);
    }

    public override void OnAttack()
    {
        SoundManager.PlaySound("effect_d2");
        // AddEfx returns the spawned object, which is why its transform can be adjusted right
        // away.
        GameObject efxLaze = gm.AddEfx(efxSkillPrefab1, bulletPoint1.position);
        efxLaze.transform.localScale = new Vector3(1, 1, 1);
        efxLaze.transform.Rotate(0, 0, 30);
    }

    public override void OnComplete()
    {
        gm.AddEfx(efxSkillPrefab2, bulletPoint2.position);
        MakeDamage();

    }
}
