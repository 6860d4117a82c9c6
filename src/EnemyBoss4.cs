/*
 * Runs a boss whose Attack waits 0.3 seconds and then picks one of three moves at random. Two of
 * the moves go through ToolManager.EnemyAttackTip with a callback that sets an animator trigger.
 * The third sets "skill1" directly. Attack1, Attack2 and AttackSkill1 take a step number and use
 * DOTween to move the boss relative to initPos. PlayerHurt can double the damage it dispatches.
 * SkillAttackEnd calls GameContrl.RefreshPlayAttack and sets both animators' "animstate" to 0 with
 * no movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class EnemyBoss4 : BaseEnemy
{
    bool isAttackType;
    int attackChoice;
    public override void Attack()
    {
        StartCoroutine(WaitAttack());
    }

    IEnumerator WaitAttack()
    {
        yield return new WaitForSeconds(0.3f);
        isAttackType = !isAttackType;
        attackChoice++;
        if (attackChoice > 3)
        {
            attackChoice = 1;
        }
        // The integer Range upper bound is exclusive, so the result is 1, 2 or 3.
        attackChoice = UnityEngine.Random.Range(1, 4);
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
                animtor.SetTrigger("skill1");
                break;
        }
    }

    /// <summary>
    /// A type of 1 doubles the damage, so AttackValue 10 sends 20. Any other value sends 10.
    /// </summary>
    public void PlayerHurt(int type)
    {
        base.PlayerHurt();
        if (type==1)
        {
            GameController.EventDispatcher.DispatchEvent("playerhurt", AttackValue*2);
        }
        else
        {
            GameController.EventDispatcher.DispatchEvent("playerhurt", AttackValue);
        }
    }

    public void Attack1(int step)
    {
        base.Attack1();
        switch (step)
        {
            case 0:
                transform.position = initPos + Vector3.right * 2f;
                break;
            case 1:
                // 10 * 0.01667 = 0.1667 s for the linear dash to 5 units left of initPos.
                transform.DOMove(initPos + new Vector3(-5, 0f, 0), 10*0.01667f).SetEase(Ease.Linear);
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
                transform.DOJump(initPos, 1.5f, 1, 0.16667f);
                break;
            case 1:
                // This dash is slower than the Attack1 one: 0.41667 s over the same distance.
                transform.DOMove(initPos + new Vector3(-5, 0f, 0), 0.41667f).SetEase(Ease.Linear);
                break;
        }
    }

    public void AttackSkill1(int step)
    {
        attackType = 3;
        switch (step)
        {
            // Step 0 and any value other than 1 or 2 do nothing. Step 1 leaps to 5.5 left and 1.7
            // up from initPos with a 3.5-high arc in 0.3125 s.
            case 1:
                Vector3 bypos1 = initPos + new Vector3(-5.5f, 1.7f, 0);
                transform.DOJump(bypos1, 3.5f, 1, 0.3125f);
                break;
            case 2:
                Vector3 bypos2 = initPos + new Vector3(-5.5f, 0f, 0);
                // Only y moves here, dropping to initPos.y over 0.3125 s with InSine, so it starts
                // slow and speeds up. x stays 5.5 left of initPos.
                transform.DOMoveY(bypos2.y, 0.3125f).SetEase(Ease.InSine);
                break;
        }
    }
    public void SkillAttackEnd()
    {
        GameContrl.RefreshPlayAttack();
        animtor.SetInteger("animstate", 0);
        GameContrl.player.animtor.SetInteger("animstate", 0);
    }
}
