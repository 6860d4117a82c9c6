/*
 * Runs one boss's attack cycle. Attack waits 0.3 seconds, then picks one of three moves at random.
 * Two of the moves go through ToolManager.EnemyAttackTip with a callback that sets an animator
 * trigger. The third sets the "skill1" trigger directly. Attack1, Attack2 and AttackSkill1 take a
 * step number and use DOTween to move the boss around its start point initPos. AttackEnd jumps it
 * back to initPos, then calls GameContrl.RefreshPlayAttack and sets both animators' "animstate" to
 * 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class EnemyBoss2 : BaseEnemy
{
    bool isAttackType;
    int attackChoice;
    public override void Attack()
    {
        StartCoroutine(WaitAttack());
    }

    IEnumerator WaitAttack()
    {
        // The delay runs inside the coroutine, so Attack itself returns at once.
        yield return new WaitForSeconds(0.3f);
        isAttackType = !isAttackType;
        attackChoice++;
        if (attackChoice > 3)
        {
            attackChoice = 1;
        }
        // Integer Random.Range excludes the upper bound, so this gives 1, 2 or 3, one for each
        // case below.
        attackChoice = UnityEngine.Random.Range(1, 4);
        switch (attackChoice)
        {
            case 1:
                // This trigger is set inside the callback given to EnemyAttackTip, not right away
                // as in case 3.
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
    /// The scaled damage is cut to an int, so AttackValue 10 with attackpercent 0.55 gives 5.5 and
    /// sends 5. With the default of 1, the full AttackValue is sent.
    /// </summary>
    public void PlayerHurt(float attackpercent = 1)
    {
        base.PlayerHurt();
        GameController.EventDispatcher.DispatchEvent("playerhurt", (int)(AttackValue * attackpercent));
    }

    public  void Attack1(int step)
    {
        base.Attack1();
        switch (step)
        {
             case 0:
                // Step 0 snaps 2 units right of initPos with no tween. Step 1 then dashes at
                // linear speed to 5 units left in 0.25 s. Step 2 and any other value leave the
                // position alone.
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
                // The boss lands on initPos after one jump 1.5 units high, lasting about 0.167 s.
                transform.DOJump(initPos, 1.5f, 1, 0.16667f);
                break;
            case 1:
                transform.DOMove(initPos + new Vector3(-5, 0f, 0), 0.25f).SetEase(Ease.Linear);
                break;
        }
    }

    public void AttackSkill1(int step)
    {
        // attackType is set before the switch, so every step value stores 3, even ones with no
        // case.
        attackType = 3;
        switch (step)
        {
            case 0:
                // 10 * 0.01667 = 0.1667 s for the linear move to 3.5 units left of initPos.
                transform.DOMove(initPos + new Vector3(-3.5f, 0f, 0), 10*0.01667f).SetEase(Ease.Linear);
                break;
        }
    }

    public override void AttackEnd()
    {
        // The tween is kept in jumpTweener. The resets run in OnComplete, so the animators go back
        // to state 0 only after the boss lands.
        jumpTweener = transform.DOJump(initPos, 1.5f, 1, 0.2f).OnComplete(delegate ()
        {
            GameContrl.RefreshPlayAttack();

            animtor.SetInteger("animstate", 0);
            GameContrl.player.animtor.SetInteger("animstate", 0);
        });
    }
}
