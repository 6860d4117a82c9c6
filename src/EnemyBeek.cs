/*
 * Enemy whose Attack waits 0.3 s and then tosses a coin: tip 2 leads to "attack", tip 1 to
 * "attack2". Its step methods record attackType and move it, and the tip sits lower than on the
 * other enemies. PlayerHurt plays the base sound and then dispatches "playerhurt" with
 * AttackValue.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBeek : BaseEnemy
{
    private bool isAttackType;
    public override void Attack()
    {
        StartCoroutine(WaitAttack());
    }
    IEnumerator WaitAttack()
    {
        yield return new WaitForSeconds(0.3f);

        isAttackType = Random.Range(0, 1f) > 0.5f;
        if (isAttackType)
        {
            ToolManager.Instance.EnemyAttackTip(2, initPos + new Vector3(-0.65f, 3, 0), () =>
            {
                animtor.SetTrigger("attack");
            });
        }
        else
        {
            ToolManager.Instance.EnemyAttackTip(1, initPos + new Vector3(-0.65f, 3, 0), () =>
            {
                animtor.SetTrigger("attack2");
            });
        }
    }

    /// <summary>
    /// Step 0 sets the position 2 units right of initPos; step 1 covers the 7-unit run to 5 units
    /// left of initPos in 0.333 s.
    /// </summary>
    public void Attack1(int step)
    {
        base.Attack1();
        switch (step)
        {
            case 0:
                transform.position = initPos + Vector3.right * 2f;
                break;
            case 1:
                transform.DOMove(initPos + new Vector3(-5, 0, 0), 0.333f).SetEase(Ease.Linear);
                break;
            case 2:
                break;
        }
    }

    /// <summary>
    /// Step 0 is a quick 0.1667 s hop back to initPos before the 0.333 s dash.
    /// </summary>
    public void Attack2(int step)
    {
        base.Attack2();
        switch (step)
        {
            case 0:
                transform.DOJump(initPos, 1.5f, 1, 0.1667f);
                break;
            case 1:
                transform.DOMove(initPos + new Vector3(-5, 0, 0), 0.333f).SetEase(Ease.Linear);
                break;
        }
    }

    public override void PlayerHurt()
    {
        base.PlayerHurt();
        GameController.EventDispatcher.DispatchEvent<int>("playerhurt", AttackValue);
    }
}
