/*
 * Drives a hero that fires bullets at monsters, timing each shot to a Spine animation. SetSlot
 * binds a HeroObject's skeleton and attack point and subscribes to its animation events. Attack
 * then adds the explode object's number to dmgMultiplier and plays attack0. The attack0 event
 * calls the OnAttack override, which picks AttackNormal or AttackSpecial. Those fire bullets
 * through the GameManager, apply dmg times the multiplier, and reset the multiplier to zero.
 * Without a skeleton, Attack calls OnAttack at once, and gm is set only in Start, so attacks need
 * Start to have run.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class HeroBase : MonoBehaviour
{
    #region Animation
    private const string STAND = "stand";
    private const string RUN = "run";
    private const string DEAD = "dead";
    private const string ATK0 = "attack0";
    private const string VICTORY = "victory";
    #endregion

    [HideInInspector]
    private SkeletonGraphic animator;
    [HideInInspector]
    public Vector2 atkPoint;
    [HideInInspector]
    private HeroObject heroObject;

    /// <summary>
    /// Stats are filled by either Init overload; dmgMultiplier is a running total of explode
    /// numbers that each attack path sets back to zero.
    /// </summary>
    protected int star, prop, dmg, intelli, maxLv, dmgMultiplier;
    protected GameManager gm;
    protected ExplodeObject explodeObject;
    public List<MonsterBase> monsters;
    private void Start() 
    {
        gm = GameManager.instance;    
    }

    private void OnEnable() 
    {
        // Unity calls OnEnable before Start and again on every re-enable, so the stats return to
        // these defaults each time, replacing any values set by Init(DataHeroes).
        Init();
    }

    private void OnDisable() 
    {
        // The listeners come back only through a later SetSlot, since OnEnable does not register
        // them.
        RemoveListenerAnimation();
    }

    public virtual void Init()
    {
        star = 1;
        prop = 1;
        dmg = 10;
        intelli = 6;
        maxLv = 10;
        dmgMultiplier = 0;
    }

    public virtual void Init(DataHeroes heroData)
    {
        star = heroData.star;
        prop = heroData.prop;
        dmg = heroData.atk;
        intelli = heroData.intelli;
        maxLv = heroData.maxLv;
        // The multiplier is not part of the hero data, so a fresh load starts with no pending
        // bonus.
        dmgMultiplier = 0;
    }

    private void RegisterListenerAnimation()
    {
        if (animator != null) 
        {
            SetAnimation(STAND, true);
            animator.AnimationState.Event += OnAnimEvent;
            animator.AnimationState.Complete += OnAnimComplete;
        }
    }

    private void RemoveListenerAnimation()
    {
        if (animator != null) 
        {
            animator.AnimationState.Event -= OnAnimEvent;
            animator.AnimationState.Complete -= OnAnimComplete;
        }
    }

    public void SetAttackPointForBase(Vector2 atkPoint)
    {
        this.atkPoint = atkPoint;
    }

    public void SetSlot(HeroObject heroObject)
    {
        if (heroObject != null)
        {
            // Unhooks the previous skeleton first, so rebinding, even to the same HeroObject, does
            // not leave handlers on the old one or subscribe them twice.
            RemoveListenerAnimation();
            this.heroObject = heroObject;
            animator = heroObject.animator;
            // Copies the transform's position at bind time and drops z. Later moves of that
            // transform are not followed, and this overwrites any value from
            // SetAttackPointForBase.
            atkPoint = heroObject.atkPoint.position;
            RegisterListenerAnimation();
        }
    }

    public void OnEfxAttack() 
    {
        if (heroObject != null && heroObject.efxSkillPrefab != null) 
        {
            gm.AddEfx(heroObject.efxSkillPrefab, gm.efxSkillPosition.position);
        }
    }

    public virtual void OnAttack()
    {
        
    }

    public void SetAnimation(string name, bool loop) 
    {
        if (animator != null)
        {
            // Track 0 replaces whatever is playing there, so an attack cuts into the stand loop.
            animator.AnimationState.SetAnimation(0, name, loop);
        }
    }

    private void OnAnimEvent(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        // Only a Spine event named attack0 triggers the hit logic, so the shot happens at that
        // keyed moment in the animation, not when the animation starts.
        if (e.data.name.Equals(ATK0))
        {
            OnAttack();
        }
    }

     private void OnAnimComplete(Spine.TrackEntry trackEntry)
    {
        // Complete also fires on each pass of the looping stand, so the name check keeps stand
        // from restarting itself; after attack0 ends, the hero goes back to the stand loop.
        if (trackEntry != null && trackEntry.animation.name.Equals(ATK0)) 
        {
            SetAnimation(STAND, true);
        }
    }

    public void Attack(ExplodeObject e) 
    {
        explodeObject = e;
        // Adds rather than assigns, so explode objects that arrive before the next reset stack up:
        // numbers 3 then 2 with dmg 10 give 10 * 5 = 50.
        dmgMultiplier += e.number;
        if (animator != null)
        {
            SetAnimation(ATK0, false);
        }
        else
        {
            // Without a skeleton no attack0 event can arrive, so the attack resolves at once.
            OnAttack();
        }
    }

    //Normal attack bullet.
    protected void AttackNormal(GameObject bulletPrefab, int idxSlot)
    {
        // With no monster present, the pending multiplier is dropped so it cannot carry into the
        // next attack.
        if (gm.GetFirstMonster() != null)
        {
            // Aims at the first monster's center as it is now; the bullet flies to this fixed
            // point.
            Vector2 targetPosition = gm.GetFirstMonster().Center;
            GameObject bullet = gm.AddBullet(bulletPrefab, atkPoint);
            BulletBase bulletBase = bullet.GetComponent<BulletBase>();
            bulletBase.MoveLinearAnchorPos(targetPosition, () => 
            {
                // When the bullet lands, the first monster may differ from the one aimed at, or
                // there may be none; only a monster that exists then is hit.
                if (gm.GetFirstMonster() != null)
                {
                    SoundManager.PlaySound("effect_hit");
                    if (idxSlot == 1)
                    {
                        // Random.Range with int bounds excludes the upper bound, so this picks
                        // variant 0 or 1. An idxSlot outside 1 to 4 adds no effect but still deals
                        // damage.
                        gm.AddEfxWind(Random.Range(0, 2), targetPosition);
                    }
                    else if (idxSlot == 2)
                    {
                        gm.AddEfxFire(Random.Range(0, 2), targetPosition);
                    }
                    else if (idxSlot == 3)
                    {
                        gm.AddEfxThunder(Random.Range(0, 2), targetPosition);
                    }
                    else if (idxSlot == 4)
                    {
                        gm.AddEfxSnow(Random.Range(0, 2), targetPosition);
                    }
                    gm.GetFirstMonster().Push();
                    // Damage reads dmgMultiplier when the bullet lands, so Attack calls made
                    // during the flight raise this hit.
                    gm.GetFirstMonster().HitDamage(dmg * dmgMultiplier);
                }

                // Tutorial steps run on arrival whether or not a monster was hit.
                if (GameData.instance.IsTutorial)
                {
                    gm.InvokeTutorial4();
                    gm.InvokeTutorial5();
                    gm.InvokeTutorial6();
                    gm.InvokeTutorial7();
                }
                dmgMultiplier = 0;
            }, 1000);
        }
        else
        {
            dmgMultiplier = 0;
        }
    }

    //Special attack bullet.
    protected void AttackSpecial(GameObject bulletPrefab, int idxSlot)
    {
        monsters = new List<MonsterBase>();
        // The bomb type picks the target set. A type not listed here leaves the list empty, and no
        // bullet is fired.
        if (explodeObject.bomb == BombType.Adjacent)
        {
            monsters = gm.GetMultiplierMonster(2);
        }
        else if (explodeObject.bomb == BombType.RowAndColumn)
        {
            monsters = gm.GetMultiplierMonster(3);
        }
        else if (explodeObject.bomb == BombType.Color)
        {
            monsters = gm.GetAllMonsterOnSreen();
            // Only the Color bomb also spawns the hero's skill effect.
            OnEfxAttack();
        }
        if (monsters != null && monsters.Count > 0)
        {
            for (int i = 0; i < monsters.Count; i++)
            {
                // Dead monsters are skipped, but the index passed stays i, so Shoot reads the same
                // entry.
                if (!monsters[i].isDead)
                {
                    // The multiplier is passed by value, so the reset below does not lower the
                    // damage of bullets already in flight.
                    Shoot(bulletPrefab, i, idxSlot, dmgMultiplier);
                }
            }
            dmgMultiplier = 0;
        }
        else
        {
            dmgMultiplier = 0;
        }
    }

    private void Shoot(GameObject bulletPrefab, int idx, int idxSlot, int multiplier)
    {
        // The target is captured now, so a later replacement of the monsters list does not change
        // where this bullet's damage goes.
        MonsterBase target = monsters[idx];
        Vector2 targetPosition = target.Center;
        GameObject bullet = gm.AddBullet(bulletPrefab, atkPoint);
        BulletBase bulletBase = bullet.GetComponent<BulletBase>();
        bulletBase.MoveLinearAnchorPos(targetPosition, () =>
        {
            if (!target.isDead) 
            {
                SoundManager.PlaySound("effect_hit");
                if (idxSlot == 1)
                {
                    // Picks one of four variants, 0 to 3, where the normal shot picks one of two.
                    gm.AddEfxWind(Random.Range(0, 4), targetPosition);
                }
                else if (idxSlot == 2)
                {
                    gm.AddEfxFire(Random.Range(0, 4), targetPosition);
                }
                else if (idxSlot == 3)
                {
                    gm.AddEfxThunder(Random.Range(0, 4), targetPosition);
                }
                else if (idxSlot == 4)
                {
                    gm.AddEfxSnow(Random.Range(0, 4), targetPosition);
                }
                target.Push();
                // Example: dmg 10 with multiplier 4 deals 40 to each monster still alive on
                // arrival.
                target.HitDamage(dmg * multiplier);
            }
        }, 1000);
    }
}
