/*
 * Runs an enemy whose Attack waits 0.3 seconds, then picks between two moves. Each move goes to
 * ToolManager.EnemyAttackTip with a callback that sets "attack" or "attack2". The position it
 * passes, 0.7 left and 3 up from initPos, is closer than the other enemies' offset. Attack1 and
 * Attack2 move it relative to initPos by step number. PlayerHurt dispatches "playerhurt" with
 * AttackValue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class EnemyTibes : BaseEnemy
{
    bool isAttackType;
    public override void Attack()
    {
        StartCoroutine(WaitAttack());
    }

    IEnumerator WaitAttack()
    {
        yield return new WaitForSeconds(0.3f);
        // Only rolls above 0.5 pick "attack"; the rest pick "attack2".
        isAttackType = (Random.Range(0f, 1f) > 0.5f) ? true : false;
        if (isAttackType)
        {
            ToolManager.Instance.EnemyAttackTip(2, initPos + new Vector3(-0.7f, 3f, 0), () =>
            {
                animtor.SetTrigger("attack");
            });
        }
        else
        {
            ToolManager.Instance.EnemyAttackTip(1, initPos + new Vector3(-0.7f, 3f, 0), () =>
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
                // Step 0 snaps 2 units right, step 1 dashes to 5 units left in 0.1667 s, and other
                // steps do nothing.
                transform.position = initPos + Vector3.right * 2f;
                break;
            case 1:
                transform.DOMove(initPos + new Vector3(-5, 0f, 0), 0.1667f).SetEase(Ease.Linear);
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
                // Jump back onto initPos, 1.5 units high, in 0.1667 s. Step 1 dashes to 5 units
                // left in 0.416667 s.
                transform.DOJump(initPos, 1.5f, 1, 0.1667f);
                break;
            case 1:
                transform.DOMove(initPos + new Vector3(-5, 0f, 0), 0.416667f).SetEase(Ease.Linear);
                break;
        }
    }
    public override void PlayerHurt()
    {
        base.PlayerHurt();
        GameController.EventDispatcher.DispatchEvent("playerhurt", AttackValue);
    }
}
