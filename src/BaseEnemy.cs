/*
 * Shared behaviour for a fight enemy: it holds stats, turns incoming hits into damage, animates
 * knockbacks with DOTween and decides death. Hits arrive through HurtCheck, HurtToSkyCheck or
 * HurtToDefenseATK. Each computes damage, shows the number through ToolManager, lowers Hp only in
 * Adventure mode, and starts a tween that usually ends in animator state 7. Update clears the hurt
 * flag 0.7 s after a hit and returns the enemy to idle while the player's fight state is Attack,
 * but it does nothing while isAttackedState is set. Subclasses choose attacks in Attack and move
 * through step methods, and CheckDeath moves the controller to its next fight state.
 */
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;

public class BaseEnemy : MonoBehaviour
{
    /// <summary>
    /// Looks up GameController.Instance on first use and caches it; while the cache is null it is
    /// looked up again on each access.
    /// </summary>
    public GameController GameContrl
    {
        get
        {
            if (gameController == null)
            {
                gameController = GameController.Instance;
            }
            return gameController;
        }
    }
    private GameController gameController;
    /// <summary>
    /// ID 20 takes separate paths in HurtToSkyCheck, RevertIdle and CheckDeath.
    /// </summary>
    public int ID;

    [Header("----角色控制----")]
    public Animator animtor;          //动画
    public bool isBoss;             //是否是Boss
    /// <summary>
    /// Set by every hurt method and cleared by Update once 0.7 seconds pass without a new hit.
    /// </summary>
    public bool isHurt;           //是否受伤
    public bool isCanAttack;           //是否可以攻击
    public bool isCanAttacked;
    /// <summary>
    /// While true, Update does nothing; HurtToDefenseATK sets it and clears it only when its
    /// knockback sequence ends with the enemy still alive.
    /// </summary>
    public bool isAttackedState;  //是否处于被攻击状态
    /// <summary>
    /// Seconds since the last hit, counted only while isHurt is set; each hit resets it to 0.
    /// </summary>
    public float hurtTimer = 0;      //受伤时间

    /// <summary>
    /// HpValue keeps the starting Hp, copied in Awake before any hit lowers Hp.
    /// </summary>
    [HideInInspector]
    public int HpValue;
    /// <summary>
    /// Current health; the hurt methods floor it at 0, and CheckDeath treats 0 or less as dead.
    /// </summary>
    public int Hp;
    /// <summary>
    /// Subtracted from the raw damage of punch hits; other attack types use KickDefence, with the
    /// split differing between HurtCheck and HurtToSkyCheck.
    /// </summary>
    public int PunchDefence;
    public int KickDefence;
    public int AttackValue;
    public string Name;

    [Header("----参数比例----")]
    public float HpPercent = 1;
    public float PunchDefencePercent = 1;
    public float KickDefencePercent = 1;
    public float AttackPercent = 1;

    /// <summary>
    /// initPos is set by InitEnemy and is the rest point that every knockback, jump and dash is
    /// measured from and returns to.
    /// </summary>
    [HideInInspector]
    public Vector3 initPos;
    [HideInInspector]
    public SpriteRenderer spriteRenderer;
    /// <summary>
    /// Attack1, Attack2 and the boss skill write attackType, and PlayerHurt reads it to pick a
    /// sound.
    /// </summary>
    [HideInInspector]
    public int attackType = 1;  //1:轻拳， 2：轻脚，3：重拳， 4：重脚
    private void Awake()
    {
        // CheckDeath fades this renderer out and RevertIdle restores its colour, so the object
        // needs a SpriteRenderer.
        spriteRenderer = GetComponent<SpriteRenderer>();
        HpValue = Hp;
    }

    void Start()
    {

    }

    /// <summary>
    /// Call before any hit or attack, since every tween target is an offset from initPos.
    /// </summary>
    public void InitEnemy(Vector3 initpos)
    {
        initPos = initpos;
    }

    void Update()
    {
        // Skips the whole update during a defense knockback, so it neither clears isHurt nor
        // forces idle partway through that sequence.
        if (!isAttackedState)
        {
            if (isHurt)
            {
                hurtTimer += Time.deltaTime;
                if (hurtTimer > 0.7f)
                {
                    hurtTimer = 0;
                    isHurt = false;
                }
            }
            else if (animtor != null)
            {
                // When not hurt and the animator is outside Idle on layer 0 while the player is in
                // Attack state, the enemy snaps back to idle, which also resets continueHurtTimes.
                if (!animtor.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle") &&
                    GameContrl.player.fightState == FightState.Attack)
                {
                    RevertIdle();
                }
            }
        }
    }

    /// <summary>
    /// Hits taken since the last RevertIdle; from the fourth hit in a row (value above 2) the hurt
    /// methods play animstate 7 instead of 6.
    /// </summary>
    [HideInInspector]
    public int continueHurtTimes = 0;
    /// <summary>
    /// 受到攻击判定（拳或脚）
    /// </summary>
    /// <param name="hurtnum"></param>
    /// <param name="hurtType"></param>
    /// <param name="attackType"></param>
    public void HurtCheck(int hurtnum, int hurtType = 0, int attackType = 0)
    {
        if (continueHurtTimes > 2)
        {
            animtor.SetInteger("animstate", 7);
        }
        else
        {
            animtor.SetInteger("animstate", 6);
        }
        continueHurtTimes++;
        // The raw attack is kept because the clamp below is bounded by it, not by the reduced
        // value.
        int attackum = hurtnum;
        // attackType 0 uses PunchDefence; any other value uses KickDefence.
        hurtnum -= attackType == 0 ? PunchDefence : KickDefence;
        // hurtType 1 doubles the reduced damage, then the result is clamped between 10%
        // (truncated) and 200% of the raw attack. Example: raw 20, defence 5, hurtType 1 gives
        // (20-5)*2 = 30, inside [2, 40], so 30.
        hurtnum *= hurtType == 1 ? 2 : 1;
        hurtnum = Mathf.Clamp(hurtnum, (int)(attackum * 0.1f), attackum * 2);
        // If a hurtType 1 hit lands on the floor, the floor is doubled: raw 20 against defence 25
        // gives -10, which is clamped to 2 and then becomes 4.
        if (hurtType == 1 && hurtnum == (int)(attackum * 0.1f))
        {
            hurtnum *= 2;
        }
        // While IsGuided() is false every hit deals exactly 5, replacing the computed value.
        if (!GameContrl.IsGuided())
        {
            hurtnum = 5;
        }
        // The number appears 2.55 units above initPos, not above the current position.
        ToolManager.Instance.ShowHurtObj(hurtnum, initPos + Vector3.up * 2.55f, hurtType);
        // Hp falls only in Adventure mode; in other modes the number is shown but health is
        // unchanged.
        if (GameContrl.gameModel == GameModel.Adventure)
        {
            Hp -= hurtnum;
            if (Hp < 0)
            {
                Hp = 0;
            }
        }

        // The enemy pops up 2 units in 0.12 s, falls back over 0.2 s with an ease-in, and is set
        // to animstate 7 on landing.
        transform.DOMove(initPos + Vector3.up * 2f, 0.12f).OnComplete(() =>
        {
            transform.DOMove(initPos, 0.2f).SetEase(Ease.InQuad).OnComplete(() =>
            {
                animtor.SetInteger("animstate", 7);
            });
        });
        isHurt = true;
        hurtTimer = 0;
    }

    /// <summary>
    /// HurtToSkyCheck sets deltaHeight to 2.8 when isGround is set and to 2 otherwise, then clears
    /// isGround on every knock-up.
    /// </summary>
    private bool isGround = false;
    private float deltaHeight = 0;
    /// <summary>
    /// 浮空受伤判定（拳或脚）
    /// </summary>
    /// <param name="hurtnum"></param>
    /// <param name="attackPos"></param>
    /// <param name="hurtType"></param>
    /// <param name="attackType"></param>
    public void HurtToSkyCheck(int hurtnum, float attackPos = 2.5f, int hurtType = 0, int attackType = 0)
    {

        // Every enemy except ID 20 takes this path; the ID 20 branch skips the hurt animation
        // states, the 5-damage override and Hp loss, and drops coins instead.
        if (ID != 20)
        {
            if (continueHurtTimes > 2)
            {
                animtor.SetInteger("animstate", 7);
            }
            else
            {
                animtor.SetInteger("animstate", 6);
            }
            continueHurtTimes++;
            int attackum = hurtnum;
            // Unlike HurtCheck, attackType 4 also counts as a punch here: 0 and 4 use
            // PunchDefence, and any other value uses KickDefence.
            if (attackType == 0 || attackType == 4)
            {
                hurtnum -= PunchDefence;
            }
            else
            {
                hurtnum -= KickDefence;
            }
            hurtnum *= hurtType == 1 ? 2 : 1;
            hurtnum = Mathf.Clamp(hurtnum, (int)(attackum * 0.1f), attackum * 2);
            if (hurtType == 1 && hurtnum == (int)(attackum * 0.1f))
            {
                hurtnum *= 2;
            }
            if (!GameContrl.IsGuided())
            {
                hurtnum = 5;
            }
            ToolManager.Instance.ShowHurtObj(hurtnum, initPos + Vector3.up * 2.55f, hurtType);

            if (GameContrl.gameModel == GameModel.Adventure)
            {
                Hp -= hurtnum;
                if (Hp < 0)
                {
                    Hp = 0;
                }
            }

            if (isGround)
            {
                deltaHeight = 2.8f;
            }
            else
            {
                deltaHeight = 2f;
            }
            isGround = false;
            float height = 2.5f;
            height *= GamePanel.isAnger ? 0.5f : 1;
            // The enemy snaps to the hit height first, so every tween below starts from the same
            // point.
            transform.position = initPos + Vector3.up * attackPos;
            // Killing the running knock-up lets a fresh hit restart the arc, so two sequences
            // never move the transform at once.
            if (toSkySequence != null)
            {
                toSkySequence.Kill();
            }
            toSkySequence = DOTween.Sequence();
            switch (attackType)
            {
                // Case 2 drops the enemy straight to initPos in 0.12 s. On landing a second hit
                // for half the damage lands (integer halving, so 15 becomes 7), with a sound and
                // NativeShock, then the enemy bounces to half of attackPos and back.
                case 2:
                    Debug.Log("---------:瞬身腿：");
                    // Restores normal animator speed in case an earlier case 3 hit froze it.
                    animtor.speed = 1;
                    toSkySequence.Append(transform.DOMove(initPos, 0.12f).SetEase(Ease.InQuad).OnComplete(() =>
                    {
                        if (continueHurtTimes > 2)
                        {
                            animtor.SetInteger("animstate", 7);
                        }
                        else
                        {
                            animtor.SetInteger("animstate", 6);
                        }
                        continueHurtTimes++;

                        ToolManager.Instance.ShowHurtObj((int)(hurtnum * 0.5f), gameObject.transform.position + Vector3.up * 2.55f, hurtType);
                        if (GameContrl.gameModel == GameModel.Adventure)
                        {
                            Hp -= hurtnum / 2;
                            if (Hp < 0)
                            {
                                Hp = 0;
                            }
                        }
                        SoundControl.Instance.PlaySoundGO(gameObject, "敌人撞墙");
                        GameContrl.NativeShock(0.1f);
                    }));
                    toSkySequence.Append(transform.DOMove(initPos + Vector3.up * attackPos * 0.5f, 0.1f).SetEase(Ease.OutQuad));
                    toSkySequence.Append(transform.DOMove(initPos, 0.1f).SetEase(Ease.InQuad));
                    break;
                case 3:
                    // Case 3 launches the enemy 5.5 units above the hit height and sets animator
                    // speed to 0, with no fall tween. The enemy stays up, with the animator
                    // frozen, until another tween moves it; in this class only case 2 and
                    // HurtToDefenseATK set the speed back to 1.
                    toSkySequence.Append(transform.DOMove(initPos + Vector3.up * attackPos + Vector3.up * 5.5f, 0.3f).SetEase(Ease.OutQuad).OnComplete(() =>
                    {
                        animtor.speed = 0;
                    }));

                    break;
                case 4:
                    // Case 4 makes the same 5.5-unit rise over 0.333 s, then falls back in 0.3 s.
                    toSkySequence.Append(transform.DOMove(initPos + Vector3.up * attackPos + Vector3.up * 5.5f, 0.333f));
                    toSkySequence.Append(transform.DOMove(initPos, 0.3f).SetEase(Ease.InQuad));
                    break;
                default:
                    // height is halved while the anger state is on, so knock-ups stay lower then.
                    toSkySequence.Append(transform.DOMove(initPos + Vector3.up * attackPos + Vector3.up * height, 0.12f));
                    toSkySequence.Append(transform.DOMove(initPos, 0.3f).SetEase(Ease.InQuad));
                    break;
            }
            // Whichever case ran, the end of the sequence sets animstate 7; for case 3 that
            // happens right after the rise.
            toSkySequence.OnComplete(() =>
            {
                animtor.SetInteger("animstate", 7);
            });
            isHurt = true;
            hurtTimer = 0;
        }
        else if (ID == 20)
        {
            // Uses the same damage formula, but with no 5-damage override and no Hp change; each
            // hit also spawns a coin effect rising 1.5 units.
            int attackum = hurtnum;
            hurtnum -= attackType == 0 || attackType == 4 ? PunchDefence : KickDefence;
            hurtnum *= hurtType == 1 ? 2 : 1;
            hurtnum = Mathf.Clamp(hurtnum, (int)(attackum * 0.1f), attackum * 2);
            if (hurtType == 1 && hurtnum == (int)(attackum * 0.1f))
            {
                hurtnum *= 2;
            }
            ToolManager.Instance.ShowHurtObj(hurtnum, initPos + Vector3.up * 2.55f, hurtType);
            ToolManager.Instance.ShowGetCoinObj(transform.position, transform.position + Vector3.up * 1.5f, 2);
            
            if (isGround)
            {
                deltaHeight = 2.8f;
            }
            else
            {
                deltaHeight = 2f;
            }
            isGround = false;
            transform.position = initPos + Vector3.up * attackPos;
            float height = 2.5f;
            height *= GamePanel.isAnger ? 0.5f : 1;
            if (toSkySequence != null)
            {
                toSkySequence.Kill();
            }
            toSkySequence = DOTween.Sequence();
            // ID 20 has only the attackType 2 drop and the default arc, and this sequence has no
            // OnComplete, so its animator state is left as it is.
            if (attackType == 2)
            {
                toSkySequence.Append(transform.DOMove(initPos, 0.12f).SetEase(Ease.InQuad));
                toSkySequence.Append(transform.DOMove(initPos + Vector3.up * attackPos * 0.5f, 0.1f).SetEase(Ease.OutQuad));
                toSkySequence.Append(transform.DOMove(initPos, 0.1f).SetEase(Ease.InQuad));
            }
            else
            {
                toSkySequence.Append(transform.DOMove(initPos + Vector3.up * attackPos + Vector3.up * height, 0.12f));
                toSkySequence.Append(transform.DOMove(initPos, 0.3f).SetEase(Ease.InQuad));
            }
            isHurt = true;
            hurtTimer = 0;

        }
    }

    /// <summary>
    /// Knockback from a counter made while the enemy attacks. The damage skips defence and the
    /// formula, the enemy is thrown to topos, and the fight resumes or ends only when the sequence
    /// finishes.
    /// </summary>
    public void HurtToDefenseATK(int hurtnum, Vector3 topos)
    {
        isAttackedState = true;
        // Stops the return jump started in AttackEnd so it does not fight the knockback tween.
        jumpTweener.Pause();
        jumpTweener.Kill();
        // Undoes a case 3 animator freeze and clears pending attack triggers, so no attack
        // animation starts during the knockback.
        animtor.speed = 1;
        animtor.ResetTrigger("attack");
        animtor.ResetTrigger("attack2");
        animtor.SetInteger("animstate", 6);
        if (!GameContrl.IsGuided())
        {
            hurtnum = 5;
        }
        ToolManager.Instance.ShowHurtObj(hurtnum, initPos + Vector3.up * 2.55f, 0);
        if (GameContrl.gameModel == GameModel.Adventure)
        {
            Hp -= hurtnum;
            if (Hp < 0)
            {
                Hp = 0;
            }
        }

        if (defAtkSequence != null)
        {
            defAtkSequence.Kill();
        }
        defAtkSequence = DOTween.Sequence();
        // Timeline: 0.2 s to topos (screen shock and sound on arrival), then 0.1 s up to 2.5 above
        // topos at initPos.x with z set to 0, then a 0.4 s fall to initPos. The total is 0.7 s, so
        // the 0.6 s callback sets animstate 7 again during the fall.
        defAtkSequence.Append(transform.DOMove(topos, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
        {
            animtor.SetInteger("animstate", 7);
            GameContrl.ScreenShock();
            SoundControl.Instance.PlaySoundGO(gameObject, "敌人撞墙");
        }));
        defAtkSequence.Append(transform.DOMove(new Vector3(initPos.x, topos.y + 2.5f, 0), 0.1f).SetEase(Ease.Linear));
        defAtkSequence.Append(transform.DOMove(initPos, 0.4f).SetEase(Ease.InQuad));
        defAtkSequence.InsertCallback(0.6f, () =>
        {
            animtor.SetInteger("animstate", 7);
        });
        // A surviving enemy hands the turn back: the player's attack is refreshed, both sides
        // return to idle and Update resumes.
        defAtkSequence.OnComplete(() =>
        {
            Debug.Log("+++++++++++++");
            if (!CheckDeath(true))
            {
                GameContrl.RefreshPlayAttack();
                RevertIdle();
                GameContrl.player.animtor.SetInteger("animstate", 0);
                isAttackedState = false;
                hurtTimer = 0;
            }
        });
    }

    /// <summary>
    /// 攻击动画结束回调
    /// </summary>
    public virtual void AttackEnd()
    {
        animtor.SetInteger("animstate", 0);
        // DOJump returns a Sequence, stored so HurtToDefenseATK can kill it; this is a single
        // 1.5-unit-high hop back to initPos in 0.2 s.
        jumpTweener = transform.DOJump(initPos, 1.5f, 1, 0.2f).OnComplete(() =>
        {
            GameContrl.RefreshPlayAttack();
            GameContrl.player.animtor.SetInteger("animstate", 0);
            // During the tutorial at attackStep -1, landing moves the guide to step 4.
            if (!GameContrl.IsGuided() && GuideManager.attackStep == -1)
            {
                UIManager.ins.GetPanel<GamePanel>().GuidePlayer(4);
            }
        });
    }

    public void RevertTimerEvent()
    {

    }
    public void JumpBack()
    {

    }

    public virtual void Attack()
    {

    }

    public void OpenAttackedTime()
    {
        isCanAttacked = true;
    }

    public void CloseAttackedTime()
    {
        isCanAttacked = false;
    }

    /// <summary>
    /// Moves the tutorial to guide 5 only at attackStep 2 while not yet guided.
    /// </summary>
    public void GuideDefenseAtk()
    {
        if (!GameContrl.IsGuided() && GuideManager.attackStep == 2)
        {
            UIManager.ins.GetPanel<GamePanel>().GuidePlayer(5);
        }
    }

    /// <summary>
    /// 怪物死亡判定
    /// </summary>
    /// <returns></returns>
    public bool CheckDeath(bool isDenfenseAtk = false)
    {
        // Zero or less Hp ends the fight: a boss ends the level (LevelEnd) and any other enemy
        // ends the fight (FightEnd). A living enemy puts the fight back into Defense and returns
        // false.
        if (Hp <= 0)
        {
            if (isBoss)
            {
                GameContrl.SetFightState(FightState.LevelEnd);
            }
            else
            {
                GameContrl.SetFightState(FightState.FightEnd);
            }
            if (ID == 20)
            {
                animtor.SetTrigger("open");
            }
            // Fades alpha to 0 over 0.3 s, keeping the colour. Coins worth 2 × levelEnemyIndex
            // then fly to the player (index 3 gives 6), challenge success fires only for a boss
            // killed by a defense counter, and the object is destroyed.
            spriteRenderer.DOColor(new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0), 0.3f).OnComplete(() =>
            {
                ToolManager.Instance.ShowCoinByEnemyDeath(transform.position, GameContrl.player.transform,2*GameContrl.levelEnemyIndex);
                if (isDenfenseAtk && isBoss)
                {
                    GameContrl.player.ChallengeSuccess();
                }
                Destroy(gameObject);
            });

            // For levels up to 20, reports a start and a finish for the label Level{level}-{enemy
            // index}, for example Level5-2.
            if (GameData.Instance.currentLevel <= 20)
            {
                AdManager.LevelStart("Level" + GameData.Instance.currentLevel + "-" + GameContrl.levelEnemyIndex);
                AdManager.LevelFinish("Level" + GameData.Instance.currentLevel + "-" + GameContrl.levelEnemyIndex);
            }
            return true;
        }
        else
        {
            GameContrl.SetFightState(FightState.Defense);
            return false;
        }
    }

    /// <summary>
    /// Not applied to ID 20. It resets the hit streak and restores full opacity, but it sets the
    /// colour to white, so any tint is lost as well.
    /// </summary>
    public void RevertIdle()
    {
        if (ID != 20)
        {
            animtor.SetInteger("animstate", 0);
            continueHurtTimes = 0;
            if (spriteRenderer.color.a != 1)
            {
                spriteRenderer.color = new Color(1, 1, 1, 1);
            }
        }
    }

    /// <summary>
    /// The sound follows the attackType last written; values outside 1–4 play nothing.
    /// </summary>
    public virtual void PlayerHurt()
    {
        switch (attackType)
        {
            case 1:
                //男轻拳
                SoundControl.Instance.PlaySoundGO(gameObject, "轻拳");
                break;
            case 2:
                //男轻脚
                SoundControl.Instance.PlaySoundGO(gameObject, "轻脚");

                break;
            case 3:
                //男重拳
                SoundControl.Instance.PlaySoundGO(gameObject, "重拳");

                break;
            case 4:
                //男性重脚
                SoundControl.Instance.PlaySoundGO(gameObject, "重脚");

                break;
        }
    }
    /// <summary>
    /// 攻击类型
    /// </summary>
    public virtual void Attack1()
    {
        // Subclass step methods call these first to record the type that PlayerHurt will use.
        attackType = 1;
    }

    public virtual void Attack2()
    {
        attackType = 2;
    }

    public void Guide()
    {
        if (!GameContrl.IsGuided() && GuideManager.attackStep == -1)
        {
            int value = 0;
            // Tweening a throwaway int works as a 0.05 s delay; SetUpdate(true) runs it on
            // unscaled time, so it finishes even when Time.timeScale is 0, and then guide 3 is
            // shown.
            DOTween.To(() => value, x => value = x, 1, 0.05f).SetUpdate(true).OnComplete(() =>
            {
                UIManager.ins.GetPanel<GamePanel>().GuidePlayer(3);
            });
        }
    }
    /// <summary>
    /// jumpTweener holds the return jump from AttackEnd, which HurtToDefenseATK kills.
    /// </summary>
    [HideInInspector]
    public Sequence jumpTweener;
    /// <summary>
    /// Kept so each new knock-up or counter can kill the previous sequence before starting its own.
    /// </summary>
    Sequence toSkySequence,defAtkSequence;
    float downTime = 0;

}
