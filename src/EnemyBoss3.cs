/*
 * Runs a boss whose Attack waits 0.3 seconds and then picks one of three moves at random. Two of
 * the moves go through ToolManager.EnemyAttackTip with a callback that sets an animator trigger.
 * The third sets "skill1" directly. The step methods use DOTween to move the boss around initPos.
 * The three-step skill finishes with a jump back to initPos. SkillAttackEnd then calls
 * GameContrl.RefreshPlayAttack and sets both animators' "animstate" to 0 right away, with no
 * tween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class EnemyBoss3 : BaseEnemy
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
        // With an integer max of 4, the pick is 1, 2 or 3.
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

    public override void PlayerHurt()
    {
        base.PlayerHurt();
        // Sends the plain AttackValue, after the base PlayerHurt runs.
        GameController.EventDispatcher.DispatchEvent("playerhurt", AttackValue);
    }

    public void Attack1(int step)
    {
        base.Attack1();
        switch (step)
        {
            case 0:
                // Step 0 snaps 2 units right, and step 1 dashes linearly to 5 units left in 0.25
                // s. Other steps do nothing.
                transform.position = initPos + Vector3.right * 2f;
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
                transform.DOJump(initPos, 1.5f, 1, 0.16667f);
                break;
            case 1:
                transform.DOMove(initPos + new Vector3(-5, 0f, 0), 0.25f).SetEase(Ease.Linear);
                break;
        }
    }

    public void AttackSkill1(int step)
    {
        // Set before the switch, so it holds 3 whatever step arrives.
        attackType = 3;
        switch (step)
        {
            case 0:
                // The skill has three parts. Step 0 hops to 2 units left of initPos (height 1.5,
                // 0.20833 s). Step 1 dashes to 5 units left in 0.125 s. Step 2 jumps back to
                // initPos with a higher arc of 3.5 in 0.3333 s.
                transform.DOJump(initPos + new Vector3(-2f, 0f, 0), 1.5f, 1, 0.20833f);
                break;
            case 1:
                transform.DOMove(initPos + new Vector3(-5, 0f, 0), 0.125f).SetEase(Ease.Linear);
                break;
            case 2:
                transform.DOJump(initPos, 3.5f, 1, 0.3333f);
                break;
        }
    }
    public void SkillAttackEnd()
    {
        // No tween is involved here; the skill's step 2 already returns the boss to initPos.
        GameContrl.RefreshPlayAttack();
        animtor.SetInteger("animstate", 0);
        GameContrl.player.animtor.SetInteger("animstate", 0);
    }
}
