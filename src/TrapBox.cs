/*
 * A monster that drifts sideways at 0.15 units per second while bobbing on a sine curve around its
 * starting height. It uses GameManager's MinX and MaxX to choose which way it drifts.
 */
using UnityEngine;

public class TrapBox : MonsterBase
{
    private float x;
    private float baseY;
    private bool moveDirection;

    public override void Init()
    {
        base.Init();
        boss = 0;
        hp = 100;
        dmg = 10;
        def = 10;
        speed = 0.4f;
        timeAtkDelay = 1;
        interval = timeAtkDelay;
        atk_min = 0.7f;
        atk_max = 1;
        atk_distance = 0.6f;
    }

    private void Start()
    {
        //find this on GameManager
        gm = GameManager.instance;
        x = transform.position.x;
        baseY = transform.position.y;
        moveDirection = true;
    }

    private void Update()
    {
        if (gm == null || isDead) return;
        if(transform.position.x > gm.MinX)
        {
            moveDirection = false;
        }
        else if(transform.position.x < gm.MaxX)
        {
            moveDirection = true;
        }
        if (moveDirection)
        {
            x += 0.15f * Time.deltaTime;
        }
        else
        {
            x -= 0.15f * Time.deltaTime;
        }
        // The height is sin(6x)/6 above baseY, so it stays within 1/6 unit. At x = 0.25, sin(1.5)
        // ≈ 0.997, which gives an offset of about 0.166.
        var fxY = Mathf.Sin(6 * x);
        transform.position = new Vector3(x, baseY + (fxY/6), baseY + (fxY/6));
        // onScreen is set once x passes MaxX and is never cleared here.
        if(!onScreen)
        {
            if (transform.position.x > gm.MaxX)
                onScreen = true;
        }
    }
}
