/*
 * Runs an enemy that waits 0.3 seconds in a coroutine, then makes a near 50/50 pick between two
 * moves. Each move calls ToolManager.EnemyAttackTip with a different first argument and a callback
 * that sets "attack" or "attack2". Attack1 and Attack2 take a step number and move the enemy
 * relative to initPos. PlayerHurt dispatches "playerhurt" with AttackValue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class EnemyEgg : BaseEnemy
{
    bool isAttackType;
    public override void Attack()
    {
        StartCoroutine(WaitAttack());
    }

    IEnumerator WaitAttack()
    {
        yield return new WaitForSeconds(0.3f);
        // The float Range includes both ends; only values above 0.5 choose "attack", and 0.5
        // exactly goes to "attack2".
        isAttackType = Random.Range(0f, 1f) > 0.5f ? true : false;
        if (isAttackType)
        {
            ToolManager.Instance.EnemyAttackTip(2, initPos + new Vector3(-0.85f, 3.5f, 0), () =>
            {
                animtor.SetTrigger("attack");
            });
        }
        else
        {
            ToolManager.Instance.EnemyAttackTip(1, initPos + new Vector3(-0.85f, 3.5f, 0), () =>
            {
                animtor.SetTrigger("attack2");
            });
        }
    }

    public void Attack1(int step)
    {
        base.Attack1();
        switch (step)
        {
            case 0:
                // Step 0 snaps 2 units right of initPos. Step 1 dashes linearly to 5 units left in
                // 0.25 s. Other steps do nothing.
                transform.position = initPos + Vector3.right * 2f;
                break;
            case 1:
                transform.DOMove(initPos + new Vector3(-5, 0f, 0), 0.25f).SetEase(Ease.Linear);
                break;
            case 2:
                break;
        }
    }

    public void Attack2(int step)
    {
        base.Attack2();
        switch (step)
        {
            case 0:
                // Jumps back onto initPos, 1.5 units high, in 0.25 s.
                transform.DOJump(initPos, 1.5f, 1, 0.25f);
                break;
            case 1:
                transform.DOMove(initPos + new Vector3(-5, 0f, 0), 0.41667f).SetEase(Ease.Linear);
                break;
        }
    }

    public override void PlayerHurt()
    {
        base.PlayerHurt();
        GameController.EventDispatcher.DispatchEvent("playerhurt", AttackValue);
    }
}
