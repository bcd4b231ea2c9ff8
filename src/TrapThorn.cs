/*
 * A reusable trap. A Monster-tagged collider triggers the trap animation and ThornTrap on that
 * monster. Whenever an animation ends, the trap returns to idle rather than being destroyed.
 */
using UnityEngine;

public class TrapThorn : MonoBehaviour
{
    [SerializeField] SimpleAnimator animator;
    readonly string monster_tag = "Monster";

    readonly string IDLE = "idle";
    readonly string TRAP = "trap";

    void Start()
    {
        animator.Play(IDLE);
        animator.Ended += OnEnded;

    }
    private void OnDisable()
    {
        animator.Ended -= OnEnded;
    }
    void OnEnded()
    {
        animator.Play(IDLE);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(monster_tag))
        {
            animator.Play(TRAP);
            collision.gameObject.GetComponent<MonsterBase>().ThornTrap();
        }
    }
}
