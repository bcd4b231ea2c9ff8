/*
 * Base for a one-shot dragon driven by one Spine animation. Start takes GameManager.instance, lets
 * the subclass Init set dmg, plays skill0 once and hooks Spine callbacks. A skill0 event calls
 * OnAttack. Completion calls OnComplete and destroys the object.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System;
using UnityEngine;

public class DragonBase : MonoBehaviour
{
    [SerializeField] private SkeletonGraphic animator;

    public GameManager gm;
    [HideInInspector] public int dmg;


    private const string SKILL = "skill0";


    public virtual void OnAttack()
    {

    }

    public virtual void OnComplete()
    {

    }

    public virtual void OnEfx(Vector2 position)
    {

    }


    public virtual void Init()
    {

    }


    void Start()
    {
        gm = GameManager.instance;
        Init();
        SetAnimation(SKILL, false);
        // With a null animator both steps do nothing, so no callback fires: no attack, no damage,
        // and the object is never destroyed by this class.
        RegisterListenerAnimation();
    }


    void OnDisable()
    {
        RemoveListenerAnimation();
    }

    private void RegisterListenerAnimation()
    {
        if (animator != null)
        {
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

    private void SetAnimation(string name, bool loop)
    {
        if (animator != null)
        {
            animator.AnimationState.SetAnimation(0, name, loop);
        }
    }


    void OnAnimEvent(TrackEntry trackEntry, Spine.Event e)
    {
        // The event name is compared with the same skill0 string that names the animation.
        if (e.data.name.Equals(SKILL))
        {
            OnAttack();
        }
    }

    void OnAnimComplete(TrackEntry trackEntry)
    {
        if (trackEntry != null && trackEntry.animation.name.Equals(SKILL))
        {
            OnComplete();
            // Destroy also triggers OnDisable, which unhooks these handlers, so each dragon acts
            // once.
            Destroy(gameObject);
        }
    }

    public void MakeDamage()
    {
        var list = gm.GetAllMonsterOnSreen();
        // A null or empty list does nothing. Dead monsters are skipped; each other monster gets
        // OnEfx at its position, then HitDamage(dmg).
        if (list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (!list[i].isDead)
                {
                    OnEfx(list[i].transform.position);
                    list[i].HitDamage(dmg);
                }
            }
        }
    }
}
