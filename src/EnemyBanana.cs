/*
 * Enemy with two randomly chosen attacks. After a 0.3 s delay it shows an attack tip, and the
 * tip's callback triggers the matching animation, whose step calls move the enemy in a dash.
 * PlayerHurt adds the damage event after the base hit sound.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBanana : BaseEnemy
{

    private bool isAttackType;
    public override void Attack()
    {
        StartCoroutine(WaitAttack());
    }
    IEnumerator WaitAttack()
    {
        yield return new WaitForSeconds(0.3f);
        // Roughly even odds: tip type 2 leads to trigger "attack", and tip type 1 leads to
        // "attack2".
        isAttackType = Random.Range(0, 1f) > 0.5f;
        if (isAttackType)
        {
            ToolManager.Instance.EnemyAttackTip(2, initPos + new Vector3(-1f, 4, 0), () =>
            {
                animtor.SetTrigger("attack");
            });
        }
        else
        {
            ToolManager.Instance.EnemyAttackTip(1, initPos + new Vector3(-1f, 4, 0), () =>
            {
                animtor.SetTrigger("attack2");
            });
        }
    }
    /// <summary>
    /// Step 0 snaps the enemy 2 units right of initPos; step 1 dashes it to 5 units left of initPos
    /// in 0.25 s; step 2 does nothing.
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
                transform.DOMove(initPos + new Vector3(-5, 0, 0), 0.25f).SetEase(Ease.Linear);
                break;
            case 2:
                break;
        }

    }

    /// <summary>
    /// Step 0 hops back to initPos in 0.25 s, then step 1 dashes in 0.33 s.
    /// </summary>
    public void Attack2(int step)
    {
        base.Attack2();
        switch (step)
        {
            case 0:
                transform.DOJump(initPos, 1.5f, 1, 0.25f);
                break;
            case 1:
                transform.DOMove(initPos + new Vector3(-5, 0, 0), 0.33f).SetEase(Ease.Linear);
                break;
        }

    }
    public override void PlayerHurt()
    {
        base.PlayerHurt();
        GameController.EventDispatcher.DispatchEvent<int>("playerhurt", AttackValue);
    }
}
