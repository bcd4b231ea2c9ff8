using UnityEngine;
using Spine.Unity;

/// <summary>
/// An enemy walking left along its lane to the fence. GameManager spawns it (at spawnX, under the
/// lane's land root) and adds it to gm.enemies; the monster removes itself when it dies.
/// speed and atk_distance are in world units, as Boss00 and TrapBox set them.
/// </summary>
public class MonsterBase : MonoBehaviour
{
    // Knock-back of Push, in world units.
    private const float PushDistance = 0.1f;
    private const float TrapTime = 3f;
    private const int ThornDamage = 20;

    [SerializeField] protected int boss;
    [SerializeField] protected int hp;
    [SerializeField] protected int dmg;
    [SerializeField] protected int def;
    [SerializeField] protected float speed;
    [SerializeField] protected float timeAtkDelay;
    [SerializeField] protected float interval;
    [SerializeField] protected float atk_min;
    [SerializeField] protected float atk_max;
    [SerializeField] protected float atk_distance;
    [SerializeField] protected int dmgMultiplier;

    protected GameManager gm;
    protected GameObject targetFence;

    [HideInInspector] public bool isDead;
    [HideInInspector] public bool onScreen;

    private int row;
    private bool isStop;
    private float clampTime;
    private float mushroomTime;
    private int attackCount;

    public bool IsStop { get { return isStop; } set { isStop = value; } }

    /// <summary>
    /// Position in the canvas-anchored space of GameManager.root (bullets and hit effects).
    /// </summary>
    public Vector2 Center
    {
        get
        {
            Transform t = transform;
            while (t != null && t.GetComponent<Canvas>() == null)
            {
                t = t.parent;
            }
            if (t == null)
            {
                return transform.position;
            }
            return t.GetComponent<Canvas>().WorldToCanvas(transform.position);
        }
    }

    /// <summary>
    /// Init runs here, not in Start, because TrapBox hides Start. A display copy (PopVictory) has
    /// no GameManager and only sets its stats.
    /// </summary>
    private void Awake()
    {
        gm = GameManager.instance;
        Init();
    }

    /// <summary>
    /// Plain monster stats; Boss00 and TrapBox overwrite them after calling this.
    /// </summary>
    public virtual void Init()
    {
        boss = 0;
        hp = 50;
        dmg = 10;
        def = 0;
        speed = 0.3f;
        timeAtkDelay = 2f;
        interval = timeAtkDelay;
        atk_min = 0.7f;
        atk_max = 1f;
        atk_distance = 0.4f;
        dmgMultiplier = 1;
    }

    /// <summary>
    /// Walks left until it is within atk_distance of its fence, then attacks every timeAtkDelay
    /// seconds, every third attack being the skill. TrapBox hides this with its own Update.
    /// </summary>
    private void Update()
    {
        if (gm == null || isDead || isStop)
        {
            return;
        }
        if (targetFence == null)
        {
            targetFence = FindFence();
        }

        clampTime -= Time.deltaTime;
        mushroomTime -= Time.deltaTime;

        float x = transform.position.x;
        if (targetFence == null || x - targetFence.transform.position.x > atk_distance)
        {
            if (clampTime <= 0f)
            {
                float step = speed * Time.deltaTime * (mushroomTime > 0f ? 0.5f : 1f);
                transform.position = transform.position - new Vector3(step, 0f, 0f);
            }
        }
        else
        {
            interval -= Time.deltaTime;
            if (interval <= 0f)
            {
                interval = timeAtkDelay;
                attackCount++;
                if (attackCount % 3 == 0)
                {
                    OnSkill();
                }
                else
                {
                    OnAttack();
                }
            }
        }

        if (!onScreen && transform.position.x <= gm.MinX)
        {
            onScreen = true;
        }
    }

    /// <summary>
    /// The fence (an EfxFence object) whose y is nearest to this monster's lane.
    /// </summary>
    private GameObject FindFence()
    {
        GameObject nearest = null;
        float best = float.MaxValue;
        foreach (EfxFence fence in FindObjectsOfType<EfxFence>())
        {
            float distance = System.Math.Abs(fence.transform.position.y - transform.position.y);
            if (distance < best)
            {
                best = distance;
                nearest = fence.gameObject;
            }
        }
        return nearest;
    }

    public virtual void OnAttack()
    {
        AttackHandler();
    }

    public virtual void OnSkill()
    {
        AttackHandler();
    }

    protected void AttackHandler()
    {
        if (gm != null && targetFence != null)
        {
            gm.FenceHitDamage(dmg * dmgMultiplier, targetFence);
        }
    }

    public void SetRow(int row)
    {
        this.row = row;
    }

    public void SetAnimation(string name, bool loop)
    {
        SkeletonGraphic skeleton = GetComponent<SkeletonGraphic>();
        if (skeleton != null)
        {
            skeleton.AnimationState.SetAnimation(0, name, loop);
        }
    }

    /// <summary>
    /// Defence takes off at most all but 1 damage. At 0 hp the monster counts as killed, the trap
    /// box drops a trap item, and it leaves gm.enemies (which advances waves and wins the battle).
    /// </summary>
    public void HitDamage(int damage)
    {
        if (isDead)
        {
            return;
        }
        int hitDmg = System.Math.Max(1, damage - def);
        hp -= hitDmg;
        gm.AddHitText(transform.position, hitDmg);
        if (hp <= 0)
        {
            isDead = true;
            GamePlayerPrefs.countEnemy++;
            // The trap box (monster "250") drops a trap item.
            if (this is TrapBox)
            {
                gm.SpawnDynamicTrap(GetComponent<RectTransform>().anchoredPosition, row);
            }
            gm.enemies.Remove(this);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Knock-back: a little to the right, away from the fence.
    /// </summary>
    public void Push()
    {
        transform.position = transform.position + new Vector3(PushDistance, 0f, 0f);
    }

    /// <summary>
    /// Held still for 3 s (it can still attack when already at the fence).
    /// </summary>
    public void ClampTrap()
    {
        clampTime = TrapTime;
    }

    /// <summary>
    /// Walks at half speed for 3 s.
    /// </summary>
    public void MushroomTrap()
    {
        mushroomTime = TrapTime;
    }

    public void ThornTrap()
    {
        HitDamage(ThornDamage);
    }
}
