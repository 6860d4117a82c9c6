/*
 * Hero controller for the fighting loop: it builds stats from PlayerLevel rows plus an equipped
 * drink, turns punch and kick input into a combo string matched by GameData, and reacts to
 * animation events that move the hero and dispatch "attacktosky" damage. Shared flags (isSkill,
 * isAttack, isAttackAnim, isAnger) and combTimer are written by input and events and read every
 * frame in Update, which fires queued triggers from the Idle state and ends the attack round after
 * half a second without input. AttackRoundEnd hands off to JumpBack, which passes the turn
 * according to fightState. InitPlayer or InitPlayerExercise must place the hero before GoNextRound
 * walks along GameContrl.roadPosList.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Player : MonoBehaviour
{
    /// <summary>
    /// 玩家血量
    /// </summary>
    public int Hp = 700;
    /// <summary>
    /// 玩家最大血量
    /// </summary>
    public int HpValue;
    /// <summary>
    /// 玩家攻击力
    /// </summary>
    public int AttackValue;
    /// <summary>
    /// 玩家怒气值初始化
    /// </summary>
    public float anger;

    /// <summary>
    /// Anger gain multiplier: each AttackRoundEnd adds 10 + 10 * angerPercent, capped at 100, so
    /// 0.5 adds 15 per round.
    /// </summary>
    public float angerPercent;

    /// <summary>
    /// Sum of the crit value from the critLevel row and the drink's Crit.
    /// </summary>
    public float critPercent;

    /// <summary>
    /// Combo history: "a" and "b" are appended for presses under 0.3 s apart, "-a" and "-b" for
    /// presses 0.3 to 0.5 s apart, and "-" by AngerTrigger. GameData.CheckSkill tests it after
    /// every append; it is emptied at round end or when IsClearBtnStr approves the matched skill.
    /// </summary>
    public string combskill = "";

    /// <summary>
    /// When null, every drink bonus in PlayerInitData is zero.
    /// </summary>
    public DrinkItem equipmentDrink;

    public Animator animtor;

    /// <summary>
    /// Enemy transform used for the 5-unit range tests in the hit events.
    /// </summary>
    public Transform target;

    /// <summary>
    /// Current fight phase: Update only ends a round in Attack, AttackA and AttackB start one from
    /// Ready, and JumpBack picks the next turn from it.
    /// </summary>
    public FightState fightState;

    private GameController gameController;

    public GameController GameContrl
    {
        get
        {
            // GameController.Instance is fetched on first read and cached in the private field
            // afterwards.
            if (gameController == null)
            {
                gameController = GameController.Instance;
            }
            return gameController;
        }
    }
    /// <summary>
    /// 攻击中位置不动，攻击结束更新
    /// </summary>
    public Vector3 attackSkyLocalPos = new Vector3(0, 0.87f, 0);
    #region 状态锁
    /// <summary>
    /// Opens the input window: set by Update once an attack animation passes 30% or by
    /// RevertTimerEvent; while it is true and no skill is queued, combTimer runs toward the 0.5 s
    /// round end.
    /// </summary>
    public bool isSkill;
    /// <summary>
    /// Set when a combo or the anger skill is matched; Update then fires skillName from Idle, and
    /// the skill's own animation event clears it.
    /// </summary>
    public bool isAttack = false;
    /// <summary>
    /// True while the anger animation runs; Update pins combTimer at 0 so the round cannot time out
    /// mid-skill, and the next AttackA or AttackB clears it.
    /// </summary>
    public bool isAnger;

    /// <summary>
    /// When true, Update waits for 30% of the current state to open the window; when false it plays
    /// normalSkillName each time the animator is Idle. Inputs clear it, hit and defence events set
    /// it.
    /// </summary>
    public bool isAttackAnim = true;
    /// <summary>
    /// Shield is up; Hurt then cuts damage to a quarter or a half.
    /// </summary>
    public bool isDefensed;

    /// <summary>
    /// Cleared while walking and by ShieldEvent type 0, set after the first-stop walk and by
    /// ShieldEvent type 1.
    /// </summary>
    public bool isCanAttack = false;
    /// <summary>
    /// 0:都没防，1：举拳防，2：举腿防
    /// </summary>
    private int defenseState = 0;

    /// <summary>
    /// Blocks Defense while set; RevertTimerEvent clears it.
    /// </summary>
    public bool isHurt;

    #endregion

    #region 攻击时间控制
    /// <summary>
    /// 攻击距离控制器
    /// </summary>
    public float combTimer;
    /// <summary>
    /// 0：防御拳攻击，1：防御腿攻击
    /// </summary>
    private int shieldType;
    #endregion
    #region  位置
    [HideInInspector]
    public SpriteRenderer spriteRenderer;
    /// <summary>
    /// 玩家初始位置
    /// </summary>
    [Header("------------玩家位置------------")]
    public Vector3 initPos;
    /// <summary>
    /// Ground anchor captured when the opening dash ends, initPos.x + 5.5; most attack events snap
    /// or tween back to it.
    /// </summary>
    public Vector3 attackGroundPos;

    public Transform startTrans, endTrans;
    /// <summary>
    /// Current stop in GameContrl.roadPosList; the init methods set -1 so the first GoNextRound
    /// increment lands on stop 0.
    /// </summary>
    public int roadPosIndex = 0;

    /// <summary>
    /// X where the level's walk began; road progress is measured from it.
    /// </summary>
    private float levelInitPos;
    /// <summary>
    /// Distance from levelInitPos to the second-to-last road point, the denominator of
    /// roadLengthPercent.
    /// </summary>
    private float totalRoadLength;
    private float currentRoadLength;
    [HideInInspector]
    public float roadLengthPercent;
    /// <summary>
    /// True while the hero walks between stops; cleared on arrival and by InitPlayerExercise.
    /// </summary>
    [HideInInspector]
    public bool isCamMove;
    #endregion
    #region 技能
    /// <summary>
    /// 持续技能及必杀技管理
    /// </summary>
    [Header("------------技能控制------------")]
    private float skillTimer;

    /// <summary>
    /// Trigger of the plain attack Update plays when isAttackAnim is false and the animator is
    /// Idle; empty means nothing to play.
    /// </summary>
    public string normalSkillName;

    private bool isNormalJump = true;
    /// <summary>
    /// Flipped on every punch to alternate the left and right punch variants.
    /// </summary>
    private bool isSlqL = true;
    /// <summary>
    /// Flipped on every kick to alternate the two kick variants.
    /// </summary>
    private bool isSltL = true;
    #endregion



    #region 判断必杀技或者怒气
    /// <summary>
    /// Trigger name of the matched combo, written through CheckSkill's out parameter, or "anger"
    /// from AngerTrigger; Update plays it while isAttack is true.
    /// </summary>
    private string skillName;

    private string curAnimName;

    #endregion
    #region 反击
    /// <summary>
    /// Raised by AttackRoundEnd and cleared when the JumpBack hop completes.
    /// </summary>
    public bool isJumpBack = false;

    /// <summary>
    /// Anger overlay; if it is still active when JumpBack runs, it is faded out through
    /// AngerAnimEvent(2).
    /// </summary>
    public GameObject angerSkyObj;
    public SpriteRenderer angerSprite;

    private float jumpTimer;
    #endregion
    /// <summary>
    /// Number of AttackA and AttackB calls this round; AttackRoundEnd resets it to 0.
    /// </summary>
    public int attackTimes;
    private AnimatorStateInfo stateInfo;

    #region tween
    /// <summary>
    /// Held so a new uppercut descent can kill the previous one before starting.
    /// </summary>
    Tweener boxSlqTweener;
    Tweener boxSlqStartTweener;
    Tweener groundTweener;
    #endregion

    #region 开局
    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Use this for initialization
    void Start()
    {
        PlayerInitData();
    }

    /// <summary>
    /// Resets animator and stats, then places the hero 15 units left of the first road point for
    /// the walk-in. roadLengthPercent starts at exactly 0 because the current length is measured
    /// from the same x. roadPosList needs at least two entries, since the total uses index Count -
    /// 2.
    /// </summary>
    public void InitPlayer()
    {
        animtor.SetTrigger("groundidle");
        animtor.SetBool("victory", false);
        PlayerInitData();
        roadPosIndex = -1;
        this.transform.position = GameContrl.roadPosList[0] - new Vector3(15, 0, 0);
        initPos = this.transform.position;

        levelInitPos = initPos.x;
        // E.g. road point 0 at x 0 and point Count-2 at x 45 give a start at -15 and a total of
        // 60; standing at x 15 later reads 0.5.
        totalRoadLength = GameContrl.roadPosList[GameContrl.roadPosList.Count - 2].x - initPos.x;
        currentRoadLength = this.transform.position.x - levelInitPos;
        roadLengthPercent = currentRoadLength / totalRoadLength;

        isCamMove = true;
    }

    /// <summary>
    /// Same setup as InitPlayer but only 7.5 units back, with the camera snapped to the hero at
    /// once and isCamMove left false.
    /// </summary>
    public void InitPlayerExercise()
    {
        animtor.SetTrigger("groundidle");
        animtor.SetBool("victory", false);
        PlayerInitData();
        roadPosIndex = -1;
        this.transform.position = GameContrl.roadPosList[0] - new Vector3(7.5f, 0, 0);
        initPos = this.transform.position;

        levelInitPos = initPos.x;
        totalRoadLength = GameContrl.roadPosList[GameContrl.roadPosList.Count - 2].x - initPos.x;
        currentRoadLength = this.transform.position.x - levelInitPos;
        roadLengthPercent = currentRoadLength / totalRoadLength;
        GameContrl.mainCamera.GetComponent<CamFollower>().UpdatePos();
        isCamMove = false;
    }

    /// <summary>
    /// 玩家数据初始化
    /// </summary>
    public void PlayerInitData()
    {
        // Each stat reads its own row, found by the matching level in GameData, and adds the drink
        // bonus. E.g. table Hp 500 with HpPercent 0.2 gives 500 + (int)100 = 600, stored as both
        // current and maximum.
        PlayerLevel hpData = Table<PlayerLevel>.Find(GameData.Instance.hpLevel);
        HpValue = this.Hp = hpData.Hp + (int)(equipmentDrink != null ? equipmentDrink.HpPercent * hpData.Hp : 0);

        PlayerLevel attackData = Table<PlayerLevel>.Find(GameData.Instance.attackLevel);
        AttackValue = attackData.Attack + (int)(equipmentDrink != null ? equipmentDrink.AttackPercent * attackData.Attack : 0);

        PlayerLevel angerData = Table<PlayerLevel>.Find(GameData.Instance.angerLevel);
        // Anger always restarts at 0, so any earlier charge is lost on re-init.
        anger = 0;
        // The drink's RagePercent is added to SkillSpeed, not multiplied like the HP and attack
        // bonuses.
        angerPercent = angerData.SkillSpeed + (equipmentDrink != null ? equipmentDrink.RagePercent : 0);

        PlayerLevel critData = Table<PlayerLevel>.Find(GameData.Instance.critLevel);
        critPercent = critData.Crit + (equipmentDrink != null ? equipmentDrink.Crit : 0);
    }

    /// <summary>
    /// 复活之后玩家动画及状态值
    /// </summary>
    public void RevertPlayerAnim()
    {
        // Clearing both trigger names stops Update from replaying a queued move once the hero is
        // back in Idle after revival.
        normalSkillName = "";
        skillName = "";
        animtor.SetTrigger("groundidle");
        animtor.SetBool("victory", false);
        isAttack = false;
    }
    #endregion
    // Update is called once per frame
    void Update()
    {
        // E.g. a hit sets combTimer to 0; once the animation passes 30% the window opens, and half
        // a second with no input in the Attack phase calls AttackRoundEnd. Anger resets the timer
        // every frame so the round cannot end during it.
        if (isSkill && !isAttack)
        {
            combTimer += Time.deltaTime;
            if (isAnger)
            {
                combTimer = 0f;
            }
            if (combTimer > 0.5f && fightState == FightState.Attack)
            {
                AttackRoundEnd();
            }
        }
        if (isAttackAnim)
        {
            // Opens the input window once 30% of the current state has played, restarting the
            // timer.
            if (animtor.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.3f && !isSkill && !isAttack)
            {
                isSkill = true;
                combTimer = 0f;
            }
        }
        else
        {
            // Idle is the gate: a plain attack is only triggered from Idle, so a buffered press
            // waits for the running move to finish.
            if (!isAttack)
            {
                if (animtor.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle"))
                {
                    PlaySkillAnim(normalSkillName);
                }
            }
        }
        // A queued skill's trigger is set on every frame spent in Idle until the skill's animation
        // event clears isAttack.
        if (isAttack)
        {
            if (animtor.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle"))
            {
                PlaySkillAnim(skillName);
            }
        }
    }

    private void JumpBack1()
    {
        Debug.Log("++++");
        Vector3 middle = (startTrans.position + endTrans.position) * 0.5f;
        middle -= new Vector3(0, 5f, 0);
        Vector3 bottom = startTrans.position - middle;
        Vector3 top = endTrans.position - middle;
        this.transform.position = Vector3.Slerp(bottom, top, jumpTimer);
        this.transform.position += middle;
        Debug.DrawLine(middle, this.transform.position, Color.yellow);
    }

    #region 攻击及回合切换
    /// <summary>
    /// Ends the hero's turn: clears combo input, lets the enemy check for death, adds anger and
    /// starts the jump animation. E.g. angerPercent 0.2 adds 12; from 95 that makes 107, clamped to
    /// 100 before UpdateAnger shows it.
    /// </summary>
    public void AttackRoundEnd()
    {
        GamePanel.combTimes = 0;
        isJumpBack = true;
        combskill = "";
        GamePanel.isNextRound = true;
        GameContrl.enemy.CheckDeath(false);
        anger += 10 + 10 * angerPercent;
        if (anger > 100)
        {
            anger = 100;
        }
        GameContrl.UpdateAnger();
        animtor.SetTrigger("jump");
        SoundControl.Instance.PlaySoundGO(this.gameObject, "跳");
        attackTimes = 0;
    }
    /// <summary>
    /// 表示攻击玩家回合结束
    /// </summary>
    public void JumpBack()
    {
        // Hops back to initPos in 0.1 s and passes the turn only when the hop completes: Attack
        // and FightEnd keep defence off, Defense resets the enemy and starts its attack, LevelEnd
        // runs the victory. In exercise mode the moves refresh and three successes open the finish
        // panel.
        this.transform.DOJump(initPos, 1.5f, 1, 0.1f).OnComplete((() =>
         {
            isJumpBack = false;
            GamePanel.isNextRound = false;
             switch (fightState)
             {
                 case FightState.Attack:
                     GamePanel.isDefense = false;
                     break;
                 case FightState.Defense:
                     GamePanel.isDefense = true;
                    GameContrl.enemy.RevertIdle();
                     GameContrl.enemy.isCanAttack = true;
                     GameContrl.enemy.Attack();
                     break;
                 case FightState.FightEnd:
                     GamePanel.isDefense = false;
                     break;
                 case FightState.LevelEnd:
                     this.ChallengeSuccess();
                     break;
                 default:
                     break;
             }
             //为练习场时刷新动作
             if (GameContrl.gameModel == GameModel.Exercise)
             {
                 GameContrl.RefreshPlayAttack();
                 if (GamePanel.exerciseSuccessTimes == 3)
                 {
                     UIManager.ins.GetPanel<GamePanel>().DisplayExerciseFinishPanel();
                 }
             }
         }));
        // The overlay fade runs alongside the hop rather than after it.
        if (angerSkyObj.activeInHierarchy)
        {
            AngerAnimEvent(2);
        }
    }

    public void ChallengeSuccess()
    {
        // Defence prompts are switched off before the win sequence starts.
        GamePanel.isDefense = false;
        Debug.Log("------------挑战成功------------");
        animtor.SetBool("victory", true);
        StartCoroutine(GameSuccess());
    }

    /// <summary>
    /// Unlocks and progress apply only when the cleared level is the furthest reached (currentLevel
    /// equals currentLevelData). On every fifth such level skill currentLevelData / 5 - 1 is
    /// unlocked if below 6; e.g. clearing 10 unlocks index 1. With no unlock newskillindex stays
    /// -1, so -2 goes to the result screen.
    /// </summary>
    IEnumerator GameSuccess()
    {
        int newskillindex = -1;
        Debug.Log("*******:"+ GameData.Instance.currentLevel + "***********:"+ GameData.Instance.currentLevelData);
        if (GameData.Instance.currentLevel == GameData.Instance.currentLevelData)
        {
            // currentLevelData never grows past TotalLevelNum, and the unlock check also stops
            // there.
            if (GameData.Instance.currentLevelData < GameData.Instance.TotalLevelNum)
            {
                if (GameData.Instance.currentLevelData%5==0)
                {
                    //解锁新技能
                    Debug.Log("***************************解锁新技能");

                    newskillindex = GameData.Instance.currentLevelData / 5;

                    if (newskillindex - 1 < 6)
                    {
                        GameData.Instance.UnLockSkill(newskillindex - 1);
                    }          

                }
                GameData.Instance.currentLevelData++;
            }           
            // playerLevel follows currentLevelData and is saved right away, before any reward is
            // paid.
            GameData.Instance.playerLevel = GameData.Instance.currentLevelData;
            GameData.Instance.GameDataSave();
            UIManager.ins.GetPanel<MainPanel>().UpdateLevelPreview();
        }
        //关卡难度
        int levelDegree = PlayerPrefs.GetInt("Level" + GameData.Instance.currentLevel, 0);
        // Stars from remaining health: under 50% gives 1, under 80% gives 2, otherwise 3. Diamonds
        // pay 20 per star above the stored best; e.g. best 1 and now 3 gives 40 and saves 3. A
        // lower score pays 0 and keeps the record.
        int score = 1;
        // Multiplying by 1f makes the division floating point; integer division would give 0 for
        // anything below full health.
        float remainHpProgress = this.Hp / (this.HpValue * 1f);

        if (remainHpProgress < 0.5f)
        {
            score = 1;
        }
        else if (remainHpProgress < 0.8f)
        {
            score = 2;
        }
        else
        {
            score = 3;
        }
        //获得关卡难度分数增量
        int getDiamond = Mathf.Max(score - levelDegree, 0) * 20;
        if (score >= levelDegree)
        {
            PlayerPrefs.SetInt("Level" + GameData.Instance.currentLevel, score);
        }
        // The result screen opens 1.5 s after the victory animation starts.
        yield return new WaitForSeconds(1.5f);
        //结算界面,传金币奖励
        GameContrl.GameSuccess(GameData.Instance.currentLevel * 4, getDiamond, newskillindex - 1);
        // currentLevel advances only after the coin reward was computed from it, and stops at
        // TotalLevelNum.
        if (GameData.Instance.currentLevel < GameData.Instance.TotalLevelNum)
        {
            GameData.Instance.currentLevel++;
        }
    }
    #endregion

    #region 攻击动画枚举
    /// <summary>
    /// Punch input. From Ready in Idle it starts the round with a 0.1 s dash to initPos.x + 5.5,
    /// whose completion seeds combskill with "a" and sets both anchors. Later presses are sorted by
    /// combTimer: under 0.3 s appends "a", under 0.5 s appends "-a", and anything slower only
    /// resets the timer. A CheckSkill match queues the skill; a miss alternates punch animations.
    /// </summary>
    public void AttackA()
    {
        attackTimes++;
        isSkill = false;
        isAttackAnim = false;
        if (isAnger)
        {
            isAnger = false;
        }
        // Outside Idle in the Ready phase the press is counted but starts nothing.
        if (fightState == FightState.Ready)
        {
            if (animtor.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle"))
            {
                GameContrl.SetFightState(FightState.Attack);
                normalSkillName = "";
                animtor.SetTrigger("boxrun");
                this.transform.DOMoveX(initPos.x + 5.5f, 0.1f).OnComplete((() =>
                {
                    combskill = "a";
                    this.attackGroundPos = this.transform.position;
                    this.attackSkyLocalPos = this.attackGroundPos + new Vector3(0, 2, 0);
                }));
            }
        }
        else
        {
            // A combo string of exactly "T" is replaced by a fresh "a" and a plain punch, without
            // a skill check.
            if (combskill == "T")
            {
                combskill = "a";
                isSlqL = !isSlqL;
                this.transform.position = attackGroundPos;
                normalSkillName = "boxing";
            }
            else
            {
                if (combTimer < 0.3f)
                {
                    // Fast appends stop at 20 characters; CheckSkill still runs on the capped
                    // string.
                    if (combskill.Length < 20)
                    {
                        combskill = combskill + "a";
                    }
                    if (GameData.Instance.CheckSkill(combskill, out skillName))
                    {
                        isAttack = true;
                        // Some skills end the combo and reset the string; others keep it so
                        // further presses can extend it.
                        if (GameData.Instance.IsClearBtnStr(skillName))
                        {
                            combskill = "";
                        }
                    }
                    else
                    {
                        // A missed fast press snaps back to the ground anchor and alternates
                        // boxing and boxingL.
                        isSlqL = !isSlqL;
                        this.transform.position = attackGroundPos;
                        if (isSlqL)
                        {
                            normalSkillName = "boxing";
                        }
                        else
                        {
                            normalSkillName = "boxingL";
                        }
                    }
                }
                else if (combTimer < 0.5f)
                {
                    // Slow appends stop at 10 characters, half the fast cap.
                    if (combskill.Length < 10)
                    {
                        combskill = combskill + "-a";
                    }
                    if (GameData.Instance.CheckSkill(combskill, out skillName))
                    {
                        isAttack = true;
                        if (GameData.Instance.IsClearBtnStr(skillName))
                        {
                            combskill = "";
                        }
                    }
                    else
                    {
                        // A missed slow press alternates the two uppercut triggers and, unlike the
                        // fast path, does not snap to the ground anchor.
                        isSlqL = !isSlqL;
                        if (isSlqL)
                        {
                            normalSkillName = "boxslq_l";
                        }
                        else
                        {
                            normalSkillName = "boxslq_r";
                        }
                    }
                }
            }
        }
        // Every press, matched or not, restarts the round timer.
        combTimer = 0f;
    }

    /// <summary>
    /// Kick input, mirroring AttackA with "b", the kickrun dash, isSltL and the kick animation
    /// names; in the Ready path it leaves normalSkillName as it was.
    /// </summary>
    public void AttackB()
    {
        attackTimes++;
        isSkill = false;
        isAttackAnim = false;
        if (isAnger)
        {
            isAnger = false;
        }
        if (fightState == FightState.Ready)
        {
            if (animtor.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle"))
            {
                GameContrl.SetFightState(FightState.Attack);
                animtor.SetTrigger("kickrun");
                this.transform.DOMoveX(initPos.x + 5.5f, 0.1f).OnComplete((() =>
                {
                    combskill = "b";
                    this.attackGroundPos = this.transform.position;
                    this.attackSkyLocalPos = this.attackGroundPos + new Vector3(0, 2, 0);
                }));
            }
        }
        else
        {
            if (combskill == "T")
            {
                combskill = "b";
                isSltL = !isSltL;
                this.transform.position = attackGroundPos;
                normalSkillName = "kick";
            }
            else
            {
                // Same timing buckets as the punch: under 0.3 s appends "b" up to 20 characters,
                // under 0.5 s appends "-b" up to 10.
                if (combTimer < 0.3f)
                {
                    if (combskill.Length < 20)
                    {
                        combskill = combskill + "b";
                    }
                    if (GameData.Instance.CheckSkill(combskill, out skillName))
                    {
                        isAttack = true;
                        if (GameData.Instance.IsClearBtnStr(skillName))
                        {
                            combskill = "";
                        }
                    }
                    else
                    {
                        isSltL = !isSltL;
                        this.transform.position = attackGroundPos;
                        if (isSltL)
                        {
                            normalSkillName = "kick";
                        }
                        else
                        {
                            normalSkillName = "kickL";
                        }
                    }
                }
                else if (combTimer < 0.5f)
                {
                    if (combskill.Length < 10)
                    {
                        combskill = combskill + "-b";
                    }
                    if (GameData.Instance.CheckSkill(combskill, out skillName))
                    {
                        isAttack = true;
                        if (GameData.Instance.IsClearBtnStr(skillName))
                        {
                            combskill = "";
                        }
                    }
                    else
                    {
                        // A missed slow kick alternates the two flying-kick triggers.
                        isSltL = !isSltL;
                        if (isSltL)
                        {
                            normalSkillName = "kickslt_t";
                        }
                        else
                        {
                            normalSkillName = "kickslt_d";
                        }
                    }
                }
            }
        }
        combTimer = 0f;
    }

    //判断攻击怒气技能
    public void AngerTrigger()
    {
        // Queues the anger skill directly, without CheckSkill; the "-" marker still goes into the
        // combo string and combTimer restarts.
        isAttack = true;
        combTimer = 0f;
        combskill = combskill + "-";
        this.skillName = "anger";
    }
    private void PlaySkillAnim(string anim)
    {
        // Empty names are ignored, which is how Update treats nothing queued.
        if (anim != "")
        {
            animtor.SetTrigger(anim);
            // In exercise mode a trigger equal to the drilled animation name counts toward the
            // drill.
            if (GameContrl.gameModel == GameModel.Exercise && anim == GameContrl.exerciseSkillAnimName)
            {
                UIManager.ins.GetPanel<GamePanel>().ExerciseUpdateTxt();
            }
            if (anim == "anger")
            {
                angerSkyObj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Steps from the anger animation: 0 places the overlay, restores full alpha, scales it to 7 in
    /// 0.3 s, freezes the enemy animator and sets isAnger; 1 releases isAttack, shakes screen and
    /// device and unfreezes the enemy; 2 fades the overlay over 0.5 s, then hides it and clears
    /// GamePanel.isAnger.
    /// </summary>
    public void AngerAnimEvent(int step)
    {
        switch (step)
        {
            case 0:
                angerSkyObj.transform.position = this.transform.position + new Vector3(-0.06f, 1.17f, 0);
                angerSkyObj.SetActive(true);
                // Alpha is reset here because step 2 leaves it at 0.
                angerSprite.color = new Color(angerSprite.color.r, angerSprite.color.g, angerSprite.color.b, 1);
                angerSkyObj.transform.DOScale(7f, 0.3f);
                GameContrl.enemy.animtor.speed = 0;
                isAnger = true;
                break;
            case 1:
                isAttack = false;
                GameContrl.ScreenShock();
                GameContrl.NativeShock();
                GamePanel.isAnger = true;
                GameContrl.enemy.animtor.speed = 1f;
                break;
            case 2:
                angerSprite.DOFade(0, 0.5f).OnComplete((() =>
                 {
                     angerSkyObj.SetActive(false);
                     GamePanel.isAnger = false;
                 }));
                break;
        }
    }
    #endregion

    #region 动画事件

    #region 拳击
    /// <summary>
    /// Single punch hit: with a target within 5 units by full vector distance, unlike the x-only
    /// tests of the other hits, it dispatches full attack, reopens the input window and restarts
    /// the timer.
    /// </summary>
    public void AttackBoxing()
    {
        if (target != null)
        {
            if ((this.transform.position - target.position).magnitude <= 5f)
            {
                isAttackAnim = true;
                GameController.EventDispatcher.DispatchEvent("attacktosky", AttackValue,0f, 0);
                combTimer = 0f;
                SoundControl.Instance.PlaySoundGO(gameObject, "轻拳");
            }
        }
    }
    /// <summary>
    /// 拳击连续技
    /// </summary>
    /// <param name="index"></param>
    public void AttackBoxContinue(int index)
    {
        // Event 0 lifts the hero to the air anchor and event 3 ends the skill; every call with
        // target within 5 units on x deals 60% of attack, e.g. 100 gives 60.
        if (index == 0)
        {
            this.transform.position = attackSkyLocalPos;
        }
        if (index == 3)
        {
            isAttack = false;
        }
        if (Mathf.Abs(this.transform.position.x - target.position.x) <= 5f)
        {
            isAttackAnim = true;
            combTimer = 0f;
            GameController.EventDispatcher.DispatchEvent("attacktosky", (int)(AttackValue * 0.6f) ,3f, 0);
            SoundControl.Instance.PlaySoundGO(gameObject, "连续拳攻击");
        }
    }

    public void AttackBoxingEnd()
    {
        Debug.Log("拳击结束");
    }
    /// <summary>
    /// 拳击上勾拳
    /// </summary>
    public void AttackBoxSLQ()
    {
        // Uppercut from the air anchor: a full hit within 5 units on x, then a 0.2 s ease-in drop
        // to the ground anchor that ends in groundidle.
        this.transform.position = attackSkyLocalPos;
        if (Mathf.Abs(this.transform.position.x - target.position.x) <= 5f)
        {
            isAttackAnim = true;
            combTimer = 0f;
            GameController.EventDispatcher.DispatchEvent("attacktosky", AttackValue,3f, 0);
            SoundControl.Instance.PlaySoundGO(gameObject, "上勾拳");
            GameContrl.NativeShock();
        }
        // Killing without completing drops the old tween's callback, so two descents never compete
        // for the position.
        if (boxSlqTweener != null)
        {
            boxSlqTweener.Kill(false);
        }
        boxSlqTweener = this.transform.DOMove(attackGroundPos, 0.2f).SetEase(Ease.InQuad).OnComplete((() =>
        {
            animtor.SetTrigger("groundidle");
        }));
    }
    /// <summary>
    /// 拳击上勾拳上升下降抬高位置
    /// </summary>
    /// <param name="step"></param>
    public void AttackBoxSLQStartEvent(int step)
    {
        // step is added straight to the ground y, so an event value of 1 lifts one unit; z is
        // forced to 0.
        this.transform.position = new Vector3(attackGroundPos.x, attackGroundPos.y + step, 0);
    }

    public void BoxSLQEndEvent()
    {
        // Puts the hero back on the ground anchor at the end of the uppercut.
        this.transform.position = attackGroundPos;
        Debug.Log("--------------------isAttack:" + isAttack + "+------+time:"+this.combTimer);
    }
    #endregion

    #region 腿击
    /// <summary>
    /// 腿击前
    /// </summary>
    /// <param name="step"></param>
    public void AttackKick(int step)
    {
        // Always snaps to the ground anchor; step 0 only positions, any other step hits for full
        // attack when target is set, with no range test.
        this.transform.position = attackGroundPos;
        if (step!=0)
        {
            if (target != null)
            {
                isAttackAnim = true;
                GameController.EventDispatcher.DispatchEvent("attacktosky", AttackValue,0f, 1);
                combTimer = 0f;
                SoundControl.Instance.PlaySoundGO(gameObject, "轻脚");
            }
        }
    }

    public void AttackKickAContinue(int postimes)
    {
        // Climbing kick: steps 1 to 3 raise the hero along offsets (0.15, 0.3), (0.3, 0.6), (0.45,
        // 1) from the ground anchor and step 4 holds the last one; steps 2 and 3 deal 70% within 5
        // units on x, e.g. 100 gives 70. Every step restarts the timer.
        isAttackAnim = true;
        combTimer = 0f;
        switch (postimes)
        {
            case 1:
                this.transform.position = attackGroundPos + new Vector3(0.15f, 0.3f, 0);
                break;
            case 2:
                this.transform.position = attackGroundPos + new Vector3(0.3f, 0.6f, 0);
                if (Mathf.Abs(this.transform.position.x - target.position.x) <= 5f)
                {
                    GameController.EventDispatcher.DispatchEvent("attacktosky", (int)(AttackValue * 0.7f), 3f, 1);
                    SoundControl.Instance.PlaySoundGO(gameObject, "轻脚");
                }
                break;
            case 3:
                this.transform.position = attackGroundPos + new Vector3(0.45f, 1, 0);
                if (Mathf.Abs(this.transform.position.x - target.position.x) <= 5f)
                {
                    GameController.EventDispatcher.DispatchEvent("attacktosky", (int)(AttackValue * 0.7f), 3f, 1);
                    SoundControl.Instance.PlaySoundGO(gameObject, "轻脚");
                }
                break;
            case 4:
                this.transform.position = attackGroundPos + new Vector3(0.45f, 1.0f, 0);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 腿击连续技2
    /// </summary>
    /// <param name="step"></param>
    public void AttackKickBContinue(int step)
    {
        // Step 2 ends the skill; every call puts the hero over the enemy's x, two above the ground
        // anchor, and deals 70% if target is within 5 units on x.
        if (step == 2)
        {
            isAttack = false;
        }
        this.transform.position = new Vector3(GameContrl.enemy.transform.position.x, attackGroundPos.y + 2f, 0);
        if (Mathf.Abs(this.transform.position.x - target.position.x) <= 5f)
        {
            isAttackAnim = true;
            combTimer = 0f;
            GameController.EventDispatcher.DispatchEvent("attacktosky", (int)(AttackValue * 0.7f), 3f, 1);
            SoundControl.Instance.PlaySoundGO(gameObject, "轻脚");
        }
    }
    /// <summary>
    /// 腿击瞬移
    /// </summary>
    /// <param name="step"></param>
    public void AttackKickShun(int step)

    {
        // Teleport kick script: 1 ground, 2 jumps 6.76 up, 3 full hit with screen and device
        // shake, 4 ends the skill and drops back in 0.25 s, 5 second full hit, 6 sound only. Every
        // step reopens isAttackAnim.
        isAttackAnim = true;
        switch (step)
        {
            case 1:
                this.transform.position = attackGroundPos;
                break;
            case 2:
                this.transform.position = attackGroundPos + Vector3.up * 6.76f;
                break;
            case 3:
                combTimer = 0f;
                GameController.EventDispatcher.DispatchEvent("attacktosky", (int)(AttackValue * 1f), 5.5f, 2);
                GameContrl.ScreenShock();
                SoundControl.Instance.PlaySoundGO(gameObject, "重脚");
                GameContrl.NativeShock();
                break;
            case 4:
                isAttack = false;
                this.transform.DOMove(attackGroundPos, 0.25f).SetEase(Ease.InQuad);
                break;
            case 5:
                combTimer = 0f;
                GameController.EventDispatcher.DispatchEvent("attacktosky", (int)(AttackValue * 1f), 0f, 3);
                GameContrl.ScreenShock();
                SoundControl.Instance.PlaySoundGO(gameObject, "轻脚");
                break;
            case 6:
                SoundControl.Instance.PlaySoundGO(gameObject, "瞬移");
                break;
        }
    }

    /// <summary>
    /// 拳击蓄气
    /// </summary>
    /// <param name="step"></param>
    public void AttackBoxSLQEX(int step)
    {
        // Charged punch: 1 ground, 2 and 3 full hits with shakes, 5 rises 3 units in 0.333 s, 4
        // ends the skill and falls back in 0.333 s, 6 sound only.
        isAttackAnim = true;
        switch (step)
        {
            case 1:
                this.transform.position = attackGroundPos;
                break;
            case 2:
                combTimer = 0f;
                GameController.EventDispatcher.DispatchEvent("attacktosky", (int)(AttackValue * 1f), 0f, 0);
                GameContrl.ScreenShock();
                SoundControl.Instance.PlaySoundGO(gameObject, "重拳");
                GameContrl.NativeShock();
                break;
            case 3:
                combTimer = 0f;
                GameController.EventDispatcher.DispatchEvent("attacktosky", (int)(AttackValue * 1f), 4f,4);
                GameContrl.ScreenShock();
                SoundControl.Instance.PlaySoundGO(gameObject, "重拳");
                GameContrl.NativeShock();
                break;
            case 4:
                isAttack = false;
                this.transform.DOMove(attackGroundPos, 0.333f).SetEase(Ease.InQuad);
                break;
            case 5:
                this.transform.DOMove(attackGroundPos+ Vector3.up*3, 0.333f).SetEase(Ease.OutQuad);
                break;
            case 6:
                SoundControl.Instance.PlaySoundGO(gameObject, "蓄气MAX");
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 腿击飞踢
    /// </summary>
    public void AttackKickSLT()
    {
        // Flying kick from the air anchor; hits for full attack within 5 units on x and, unlike
        // the uppercut, leaves the descent to the animation.
        this.transform.position = attackSkyLocalPos;
        if (Mathf.Abs(this.transform.position.x - target.position.x) <= 5f)
        {
            isAttackAnim = true;
            combTimer = 0f;
            GameController.EventDispatcher.DispatchEvent("attacktosky", AttackValue,3f, 1);
            SoundControl.Instance.PlaySoundGO(gameObject, "飞踢");
            GameContrl.NativeShock();
        }
    }
    #endregion

    /// <summary>
    /// 恢复受伤，或者防御
    /// </summary>
    public void RevertTimerEvent()
    {
        // Clears shield and hurt flags at the end of those animations and reopens the input
        // window; combTimer restarts only if the window had been closed.
        if (isDefensed)
        {
            isDefensed = false;
        }
        if (isHurt)
        {
            isHurt = false;
        }
        if (!isSkill)
        {
            isSkill = true;
            combTimer = 0f;
        }
    }
    #region 防御
    /// <summary>
    /// Guard input, red for punch and blue for kick, accepted only from Idle and not while hurt.
    /// When the enemy is hittable and the guard matches the telegraphed type (red with
    /// defenseAtkType 1, blue with 2), the hero counters: the enemy stops being hittable, a counter
    /// animation plays and the hero recoils 0.5 left in 0.25 s. Any other case raises a plain
    /// shield and records its colour.
    /// </summary>
    public void Defense(bool isred)
    {
        if (animtor.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle"))
        {
            if (!isHurt)
            {
                if (GameContrl.enemy.isCanAttacked)
                {
                    if ((isred && GamePanel.defenseAtkType == 1) || (!isred && GamePanel.defenseAtkType == 2))
                    {
                        GameContrl.enemy.isCanAttacked = false;
                        isDefensed = true;
                        isAttackAnim = true;
                        // After the short 0.5-unit recoil the hero snaps back to where the counter
                        // started, not to the round's start point (the field initPos).
                        Vector3 counterStartPos = this.transform.position;
                        GameContrl.SetSpriteLayer(true);
                        if (isred)
                        {
                            animtor.SetTrigger("boxdef_atk");
                            this.transform.DOMove(this.transform.position + Vector3.right * -0.5f, 0.25f).OnComplete((() =>
                             {
                                 this.transform.position = counterStartPos;
                             }));
                        }
                        else
                        {
                            animtor.SetTrigger("kickdef_atk");
                            this.transform.DOMove(this.transform.position + Vector3.right * -0.5f, 0.25f).OnComplete((() =>
                             {
                                 this.transform.position = counterStartPos;
                             }));
                        }
                    }
                    else
                    {
                        // A wrong guard during a hittable window still blocks but does not
                        // counter.
                        isDefensed = true;
                        isAttackAnim = true;
                        combTimer = 0f;
                        if (isred)
                        {
                            defenseState = 1;
                            animtor.SetTrigger("redshield");
                        }
                        else
                        {
                            defenseState = 2;
                            animtor.SetTrigger("blueshield");
                        }
                    }
                }
                else
                {
                    // When the enemy cannot be hit, either guard just blocks.
                    isDefensed = true;
                    isAttackAnim = true;
                    combTimer = 0f;
                    if (isred)
                    {
                        defenseState = 1;
                        animtor.SetTrigger("redshield");
                    }
                    else
                    {
                        defenseState = 2;
                        animtor.SetTrigger("blueshield");
                    }

                }
            }

        }
    }
    /// <summary>
    /// 腿击防反人物攻击,调用视觉触发效果
    /// </summary>
    /// <param name="atk_type"></param>
    public void KickDefAtkEvent(int atk_type)
    {
        // Only event value 0 deals the counter damage, sent as enemydef_atk at the fixed offset
        // (10.61, 3.57) from initPos.
        if (atk_type == 0)
        {
            GameController.EventDispatcher.DispatchEvent("enemydef_atk", AttackValue, initPos + new Vector3(10.61f, 3.57f, 0));
            SoundControl.Instance.PlaySoundGO(gameObject, "防反");
        }
    }

    public void DefAtkEnemyEvent()
    {
        // Freezes the enemy animator and jolts it 0.2 right over 0.05 s, then snaps it back to the
        // captured position.
        Vector3 pos = GameContrl.enemy.transform.position;
        GameContrl.enemy.animtor.speed = 0;
        GameContrl.enemy.transform.DOMove(pos + Vector3.right * 0.2f, 0.05f).OnComplete((() =>
         {
             GameContrl.enemy.transform.position = pos;             
         }));
        SoundControl.Instance.PlaySoundGO(gameObject, "防反瞬移");
    }

    /// <summary>
    /// 拳击防反人物攻击,调用视觉触发效果
    /// </summary>
    /// <param name="atk_type"></param>
    public void BoxingDefAtkEvent(int atk_type)
    {
        // Punch counterpart of KickDefAtkEvent with the same damage, position and sound.
        if (atk_type == 0)
        {
            GameController.EventDispatcher.DispatchEvent("enemydef_atk", AttackValue, initPos + new Vector3(10.61f, 3.57f, 0));
            SoundControl.Instance.PlaySoundGO(gameObject, "防反");
        }
    }
    #endregion

    /// <summary>
    /// 挡拳或者挡脚
    /// </summary>
    /// <param name="type"></param>
    public void ShieldEvent(int type)
    {
        // Marks the shield as up and stores type; 0 leaves isCanAttack false, 1 sets it true, any
        // other value keeps the false set just before.
        isDefensed = true;
        isCanAttack = false;
        Debug.Log("+++++++state:++++++++" + isDefensed);
        shieldType = type;
        if (type == 0)
        {
            isCanAttack = false;
        }
        else if (type == 1)
        {
            isCanAttack = true;
        }
    }

    /// <summary>
    /// 受伤
    /// </summary>
    public void Hurt(int hurtnum)
    {
        // Clears the defence prompt first. Shielded, damage drops to 25% on a matching guard or
        // 50% otherwise, e.g. 90 becomes 22 or 45 after int truncation, with a 0.2 yoyo knock.
        // Unshielded, full damage plays hurt state 6 and shakes the screen unless health ran out.
        GamePanel.isDefense = false;
        if (isDefensed)
        {
            if (defenseState == GamePanel.defenseAtkType)
            {
                hurtnum = (int)(0.25f * hurtnum);
            }
            else
            {
                hurtnum = (int)(0.5f * hurtnum);
            }
            isHurt = true;

            Hp -= hurtnum;

            // The damage number rises from 2.55 above initPos, not from the hero's current
            // position.
            ToolManager.Instance.ShowHurtObj(hurtnum, initPos + Vector3.up * 2.55f, 0);
            // Hp never goes below 0, so the death test below compares a clamped value.
            if (Hp < 0)
            {
                Hp = 0;
            }
            Debug.Log("------举盾受伤-------:" + this.Hp + ":" + HpValue);
            this.transform.DOMoveX(this.transform.position.x - 0.2f, 0.045f).SetLoops(2, LoopType.Yoyo);

            if (defenseState == 1)
            {
                SoundControl.Instance.PlaySoundGO(gameObject, "防御拳攻击");
            }
            else
            {
                SoundControl.Instance.PlaySoundGO(gameObject, "防御腿攻击");
            }
            Debug.Log("------受伤-------:" + Hp + ":" + HpValue + "伤害：" + hurtnum);
        }
        else
        {
            isHurt = true;
            animtor.SetInteger("animstate", 6);
            Hp -= hurtnum;

            ToolManager.Instance.ShowHurtObj(hurtnum, initPos + Vector3.up * 2.55f, 0);
            if (Hp < 0)
            {
                Hp = 0;
            }
            else
            {
                GameContrl.ScreenShock();
            }
        }
        // At 0 HP the hero flies 12 left and 10 up in 0.4 s and GameFail runs only when that tween
        // completes.
        if (Hp <= 0)
        {
            this.transform.DOMove(this.transform.position + new Vector3(-12f, 10f, 0), 0.4f).OnComplete((() =>
            {
                GameContrl.GameFail();
            }));
            Debug.Log("------------挑战失败------------");
            SoundControl.Instance.PlaySoundGO(gameObject, "玩家被打死");
        }
        // Device shake fires on every hit, blocked or not.
        GameContrl.NativeShock();

    }
    #endregion

    #region 技能动画事件
    public void AnimFinish(string anim)
    {

    }
    #endregion
    #region 怒气技能

    /// <summary>
    /// Charge punch: step 0 clears a leftover boxguipai_c trigger, jumps 2.8 back from the ground
    /// anchor and resets button tracking; 1 picks boxguipai_b and marks type 1 while
    /// GamePanel.isABtnUp is false, else boxguipai_c; 3 deals 80% of attack; 2 ends the skill with
    /// type -1; 4 resets the type; 5 plays a sound.
    /// </summary>
    public void GuipaiAEvent(int step)
    {
        switch (step)
        {
            case 0:
                // Animator triggers stay set until consumed, so a stale one would fire this branch
                // early.
                animtor.ResetTrigger("boxguipai_c");
                this.transform.DOJump(attackGroundPos - Vector3.right * 2.8f, 1.5f, 1, 0.25f);
                GamePanel.attackBtnUpType = 0;
                break;
            case 1:
                if (!GamePanel.isABtnUp)
                {
                    animtor.SetTrigger("boxguipai_b");
                    GamePanel.attackBtnUpType = 1;
                }
                else
                {
                    animtor.SetTrigger("boxguipai_c");
                }
                break;
            case 2:
                GamePanel.attackBtnUpType = -1;
                isAttack = false;
                break;
            case 3:
                isAttackAnim = true;
                combTimer = 0f;
                GameController.EventDispatcher.DispatchEvent("attackenemy", (int)(AttackValue * 0.8f), 0);
                SoundControl.Instance.PlaySoundGO(gameObject, "连续拳攻击");
                break;
            case 4:
                GamePanel.attackBtnUpType = 0;
                break;
            case 5:
                SoundControl.Instance.PlaySoundGO(gameObject, "蓄气MAX");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Every step pins the hero two above the ground anchor; step 0 deals 60% of attack and step 1
    /// ends the skill.
    /// </summary>
    public void KickContinue2Event(int step)
    {
        this.transform.position = new Vector3(attackGroundPos.x, attackGroundPos.y + 2f, 0);
        switch (step)
        {
            case 0:
                isAttackAnim = true;
                combTimer = 0f;
                GameController.EventDispatcher.DispatchEvent("attacktosky", (int)(AttackValue * 0.6f), 3f, 1);
                SoundControl.Instance.PlaySoundGO(gameObject, "连续拳攻击");
                break;
            case 1:
                isAttack = false;
                break;
            case 2:
                break;
        }
    }


    /// <summary>
    /// 胜利动画
    /// </summary>
    public void VictoryAnimEvent(int step)
    {
        // Steps 1 and 2 jump 6 right then 6 left, each 3 high in 0.4 s, so both together return to
        // the start; step 3 plays a sound.
        switch (step)
        {
            case 1:
                this.transform.DOJump(this.transform.position + Vector3.right * 6f, 3f, 1, 0.4f);
                break;
            case 2:
                this.transform.DOJump(this.transform.position - Vector3.right * 6f, 3f, 1, 0.4f);
                break;
            case 3:
                SoundControl.Instance.PlaySoundUI("胜利举拳");
                break;
        }
    }
    #endregion

    /// <summary>
    /// 玩家跑动到下一个位置
    /// </summary>
    public void GoNextRound() 
    {
        // When GameController.IsLevelReady is set it is consumed here and the hero walks to 7.5
        // left of the first road point. Otherwise roadPosIndex advances: e.g. with 4 points, stops
        // 0 to 2 are walked and index 3 sets LevelEnd, so the last point is never a stop. Each
        // walk takes 1 s linear, updates road progress every frame and ends in Ready with the
        // input window open.
        if (GameController.IsLevelReady)
        {
            GameController.IsLevelReady = false;
            isCanAttack = false;
            normalSkillName = "";
            isCamMove = true;
            // initPos is the return point for JumpBack and the spot for damage numbers, so it
            // changes with each stop.
            initPos = GameContrl.roadPosList[0] - new Vector3(7.5f, 0, 0);
            animtor.SetBool("walk", true);
            this.transform.DOMove(initPos, 1f).SetEase(Ease.Linear).OnUpdate((() =>
            {
                currentRoadLength = this.transform.position.x - levelInitPos;
                roadLengthPercent = currentRoadLength / totalRoadLength;
            })).OnComplete((() =>
             {
                 animtor.SetBool("walk", false);
                 GameContrl.SetFightState(FightState.Ready);
                 UIManager.ins.GetPanel<GamePanel>().RefreshInfo();
                 isCamMove = false;
                 // Of the two walk paths, only this one turns isCanAttack back on.
                 isCanAttack = true;
                 isAttackAnim = true;
                 GamePanel.isNextRound = false;
                 // The guide step is shown only if the player has not been guided yet.
                 if (!GameContrl.IsGuided())
                 {
                     UIManager.ins.GetPanel<GamePanel>().GuidePlayer(2);
                 }
             }));
            // The enemy is created as the walk starts, not on arrival.
            GameContrl.CreateEnemy();
        }
        else
        {
            roadPosIndex++;
            if (roadPosIndex < GameContrl.roadPosList.Count - 1)
            {
                normalSkillName = "";
                isCamMove = true;
                isCanAttack = false;
                initPos = GameContrl.roadPosList[roadPosIndex];
                animtor.SetBool("walk", true);
                this.transform.DOMove(initPos, 1f).SetEase(Ease.Linear).OnUpdate((() =>
                {
                    currentRoadLength = this.transform.position.x - levelInitPos;
                    roadLengthPercent = currentRoadLength / totalRoadLength;
                })).OnComplete((() =>
                {
                    animtor.SetBool("walk", false);
                    GameContrl.SetFightState(FightState.Ready);
                    UIManager.ins.GetPanel<GamePanel>().RefreshInfo();
                    isCamMove = false;
                    isAttackAnim = true;
                    GamePanel.isNextRound = false;
                }));
                GameContrl.CreateEnemy();
            }
            else
            {
                // Past the last stop no walk happens; the phase switches straight to LevelEnd.
                GameContrl.SetFightState(FightState.LevelEnd);
            }
        }
    }
}
