/*
 * Boss enemy with three attacks picked at random after a 0.3 s delay: two use tips like the
 * smaller enemies, and a skill is triggered directly. Step methods record attackType (1, 2 or 3)
 * before moving, so PlayerHurt plays the matching sound before dispatching "playerhurt" with
 * AttackValue. The base isBoss flag decides whether its death ends the level.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBoss : BaseEnemy
{
    private bool isAttackType;
    private int attackChoice;
    public override void Attack()
    {
        StartCoroutine(WaitAttack());
    }
    IEnumerator WaitAttack()
    {
        yield return new WaitForSeconds(0.3f);

        // isAttackType flips and attackChoice cycles 1 to 3, but the roll below then overwrites
        // attackChoice with a random 1–3 value.
        isAttackType = !isAttackType;
        attackChoice++;
        if (attackChoice > 3)
        {
            attackChoice = 1;
        }
        // The integer Range excludes its upper bound, so 1, 2 and 3 are equally likely.
        attackChoice = Random.Range(1, 4);
        switch (attackChoice)
        {
            case 1:
                ToolManager.Instance.EnemyAttackTip(2, initPos + new Vector3(-0.85f, 3.5f, 0), () =>
                {
                    animtor.SetTrigger("attack");
                });
                break;
            case 2:
                ToolManager.Instance.EnemyAttackTip(1, initPos + new Vector3(-0.85f, 3.5f, 0), () =>
                {
                    animtor.SetTrigger("attack2");
                });
                break;
            case 3:
                // Case 3 has no tip; skill1 starts at once.
                animtor.SetTrigger("skill1");
                break;
        }

    }

    public override void PlayerHurt()
    {
        base.PlayerHurt();
        GameController.EventDispatcher.DispatchEvent<int>("playerhurt", AttackValue);
    }

    public void Attack1(int step)
    {
        base.Attack1();
        switch(step)
        {
            case 0:
                transform.position = initPos + Vector3.right * 2f;
                break;
            case 1:
                transform.DOMove(initPos + new Vector3(-5, 0, 0), 0.33f).SetEase(Ease.Linear);
                break;
            case 2:
                break;
        }
        
    }

    /// <summary>
    /// Step 0 hops back to initPos in 0.33 s, then step 1 dashes 5 units left in 0.33 s.
    /// </summary>
    public void Attack2(int step)
    {
        base.Attack2();

        switch (step)
        {
            case 0:
                transform.DOJump(initPos, 1.5f, 1, 0.33f);
                break;
            case 1:
                transform.DOMove(initPos + new Vector3(-5, 0, 0), 0.33f).SetEase(Ease.Linear);
                break;
        }
        
    }

    /// <summary>
    /// Sets attackType 3 directly, which PlayerHurt maps to its third sound. Step 0 hops to 1.6
    /// units left of initPos in 0.15 s; other steps do nothing.
    /// </summary>
    public void AttackSkill1(int step)
    {
        attackType = 3;
        switch (step)
        {
            case 0:
                transform.DOJump(initPos - Vector3.right * 1.6f, 1.5f, 1, 0.15f);
                break;
        }
    }

}
