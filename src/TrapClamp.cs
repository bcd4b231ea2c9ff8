/*
 * A one-shot trap. A collider tagged Monster triggers the trap animation and that monster's
 * ClampTrap, and the trap destroys itself when an animation ends.
 */
using UnityEngine;

public class TrapClamp : MonoBehaviour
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
    /// <summary>
    /// Unsubscribing stops the animator from calling OnEnded after the trap is disabled.
    /// </summary>
    private void OnDisable()
    {
        animator.Ended -= OnEnded;
    }
    void OnEnded()
    {
        Destroy(gameObject);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(monster_tag))
        {
            animator.Play(TRAP);
            collision.gameObject.GetComponent<MonsterBase>().ClampTrap();
        }
    }
}
