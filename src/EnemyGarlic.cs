/*
 * Runs an enemy that waits 0.3 seconds, then picks one of two moves, each passed as a callback to
 * ToolManager.EnemyAttackTip that sets the "attack" or "attack2" trigger. Its step methods move it
 * relative to initPos with DOTween. PlayerHurt dispatches "playerhurt" with AttackValue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class EnemyGarlic : BaseEnemy
{
    bool isAttackType;
    public override void Attack()
    {
        StartCoroutine(WaitAttack());
    }

    IEnumerator WaitAttack()
    {
        yield return new WaitForSeconds(0.3f);
        // A roll above 0.5 chooses "attack"; 0.5 or below chooses "attack2".
        isAttackType = (Random.Range(0f, 1f) > 0.5f) ? true : false;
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
                // The snap is 1.5 units right of initPos, not 2. Step 1 then dashes to 5 units
                // left in 0.25 s.
                transform.position = initPos + Vector3.right * 1.5f;
                break;
            case 1:
                transform.DOMove(initPos + new Vector3(-5, 0f, 0), 0.25f).SetEase(Ease.Linear);
                break;
            case 2:
                break;
        }
    }

    public  void Attack2(int step)
    {
        base.Attack2();
        switch (step)
        {
            case 0:
                // Unlike Attack1's neighbours in other enemies, step 0 here snaps with no jump.
                // Step 1 dashes to 5 units left in 0.33 s.
                transform.position = initPos + Vector3.right * 1.5f;
                break;
            case 1:
                transform.DOMove(initPos + new Vector3(-5, 0f, 0), 0.33f).SetEase(Ease.Linear);
                break;
        }
    }
    public override void PlayerHurt()
    {
        // The base PlayerHurt runs before the event is sent.
        base.PlayerHurt();
        GameController.EventDispatcher.DispatchEvent("playerhurt", AttackValue);
    }
}
