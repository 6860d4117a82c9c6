/*
 * Enemy with two dash attacks whose step methods also move the tutorial forward, and whose damage
 * to the player depends on distance. Attack waits 0.3 s, then shows tip 2 followed by "attack", or
 * tip 1 followed by "attack2"; until guiding is done the second is always used. AttackRun and
 * AttackRun2 are other dashes to 5 units left of initPos, at 0.17 s and 0.1 s.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBighorn : BaseEnemy
{

    public void AttackRun()
    {
        transform.DOMove(initPos + new Vector3(-5, 0, 0), 0.17f).SetEase(Ease.Linear);
    }

    public void AttackRun2()
    {
        transform.DOMove(initPos + new Vector3(-5, 0, 0), 0.1f).SetEase(Ease.Linear);
    }

    public void Attack1(int step)
    {
        base.Attack1();
        switch (step)
        {
            case 0:
                // Guide advances only while not guided at attackStep -1; then a very short 0.0667
                // s hop lands at initPos.
                Guide();
                transform.DOJump(initPos, 1.5f, 1, 0.0667f);
                break;
            case 1:
                transform.DOMove(initPos + new Vector3(-5, 0, 0), 0.1f).SetEase(Ease.Linear);
                break;
        }
    }

    public void Attack2(int step)
    {
        base.Attack2();
        switch (step)
        {
            case 0:
                Guide();
                transform.position = initPos + Vector3.right * 2f;
                break;
            case 1:
                transform.DOMove(initPos + new Vector3(-5, 0, 0), 0.23f).SetEase(Ease.Linear);
                break;
        }
    }

    public override void PlayerHurt()
    {
        base.PlayerHurt();
        // The hurt event fires only when the enemy is within 5 horizontal units of the player;
        // from farther away only the sound plays.
        if (Mathf.Abs(transform.position.x - GameContrl.player.transform.position.x) <= 5)
        {

            GameController.EventDispatcher.DispatchEvent<int>("playerhurt", AttackValue);
        }
    }


    bool isAttackType;

    public override void Attack()
    {
        StartCoroutine(WaitAttack());
    }

    IEnumerator WaitAttack()
    {
        yield return new WaitForSeconds(0.3f);
        isAttackType = Random.Range(0, 1f) > 0.5f;
        // Before guiding ends, the choice is forced to the tip 1 and "attack2" path, so every
        // tutorial attack is the same one.
        if (!GameContrl.IsGuided())
        {
            isAttackType = false;
        }
        if (isAttackType)
        {
            ToolManager.Instance.EnemyAttackTip(2, initPos + new Vector3(-1f, 3.75f, 0), () =>
            {
                animtor.SetTrigger("attack");
            });
        }
        else
        {
            ToolManager.Instance.EnemyAttackTip(1, initPos + new Vector3(-1f, 3.75f, 0), () =>
            {
                animtor.SetTrigger("attack2");
            });
        }
    }

}
