/*
 * A boss monster that fixes its stats in Init and, on each OnAttack, either shoots a plain bullet
 * or spawns summon effects, with even odds. OnSkill fires a heavier bullet from the second point
 * and rotates a skill effect toward the target. Both bullets fly linearly at targetFence with a
 * duration argument of 2. On arrival each sets dmgMultiplier, 1 for the plain shot and 3 for the
 * skill, calls AttackHandler, then destroys the bullet.
 */
using UnityEngine;
using DG.Tweening;

public class Boss00 : MonsterBase
{
    [SerializeField] Transform bulletPoint1;
    [SerializeField] Transform bulletPoint2;

    [SerializeField] GameObject bulletPrefab1;
    [SerializeField] GameObject bulletPrefab2;

    [SerializeField] GameObject efxSkillPrefab;
    [SerializeField] GameObject efxSkillPrefab2;
    [SerializeField] GameObject efxSkillPrefab3;

    [SerializeField] GameObject efxSummon;

    public override void Init()
    {
        // Called first so the stats assigned below replace any values the base Init writes.
        base.Init();
		boss = 0;

        hp = 70;
        dmg = 60;
		def = 0;
        speed = 0.1f;

        interval = timeAtkDelay = 4f;
        atk_min = 0.7f;
        atk_max = 1f;
        atk_distance = 3.2f;
    }

    public override void OnAttack()
    {
	    if (Random.value < 0.5f)
	    {
		    GameObject bulletObj = GameManager.instance.AddBullet(bulletPrefab1, bulletPoint1.position);
		    Vector2 target = targetFence.transform.position;
		    var bullet = bulletObj.GetComponent<BulletBase>();
		    bullet.ShootLinear(target, 2, () =>
		    {
			    dmgMultiplier = 1;
			    AttackHandler();
			    bullet.Destroy();
		    });
        }
        else
        {
	        gm.AddEfx(efxSkillPrefab2, transform.position);
            for (int i = -2; i < 2; i++)
            {
	            float x;
	            // C# keeps the sign of the remainder, so -1 % 2 is -1 and takes the else branch; i
	            // = -2, -1, 0, 1 gives offsets (-0.5, -1.2), (+0.5, -1.2), (-0.5, +1.2), (+0.5,
	            // +1.2), one summon effect at each corner around the boss.
	            if (i % 2 == 0)
	                x = transform.position.x - 0.5f;
	            else
		            x = transform.position.x + 0.5f;
	            var y = i >= 0 ? transform.position.y + 1.2f : transform.position.y - 1.2f;
	            gm.AddEfx(efxSummon, new Vector2(x, y));
            }
        }
    }

    public override void OnSkill()
    {
	    GameObject bulletObj = GameManager.instance.AddBullet(bulletPrefab2, bulletPoint2.position);
	    Vector2 target = targetFence.transform.position;
	    var bullet = bulletObj.GetComponent<BulletBase>();
	    var skill = gm.AddEfx(efxSkillPrefab3, bulletPoint2.position);
	    var angle = bullet.AngleRotate(bulletPoint2.position, target);
	    skill.transform.Rotate(0,0, angle);
	    bullet.ShootLinear(target, 2, () =>
	    {
		    dmgMultiplier = 3;
		    gm.AddEfx(efxSkillPrefab, target);
		    AttackHandler();
		    bullet.Destroy();
	    });
    }
}
