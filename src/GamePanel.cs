/*
 * Drives the in-fight HUD by turning on-screen button presses, and matching keys polled in Update,
 * into Player actions chosen by Player.fightState. It also redraws the health, combo, anger and
 * level-progress bars from Player, Enemy and GameData values. Static fields such as combTimes,
 * isDefense, isNextRound and attackBtnUpType are shared state that other code can read or set;
 * combTimes is refilled from GameData.Instance.combTimes and spent one per attack. OnEnter hides
 * the subpanels, closes MainPanel and runs GamePanelInit, which lays out Normal or Exercise mode,
 * while OnExit ends the panel and destroys the level. A first-play tutorial (GuidePlayer steps)
 * locks buttons, sets Time.timeScale to 0 and records finished steps in PlayerPrefs; secondary
 * panels animate in and out with DOTween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class GamePanel : BasePanel
{
    /// <summary>
    /// Filled from GameController.Instance on the first read of GameContrl and reused afterwards
    /// while it stays non-null.
    /// </summary>
    GameController gameController;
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

    public Button attackABtn;
    public Button attackBBtn; 
    public Button closeBtn;
    /// <summary>
    /// Cached from GameContrl.player on first read; later reads return this reference until the
    /// field is null again.
    /// </summary>
    Player player;
    public Player Player
    {
        get
        {
            if (player == null)
            {
                player = GameContrl.player;
            }
            return player;
        }
    }

    [HideInInspector]
    public static bool isABtnUp = true;
    [HideInInspector]
    public static bool isBBtnUp = true;

    /// <summary>
    /// Chooses what releasing A does in AttackABtnUp; in this class only value 1 triggers an
    /// action.
    /// </summary>
    public static int attackBtnUpType = -1;//0防守反击 1气功波 2扫堂腿 3击打

    #region 练习模式
    [Header("--------练习模式-----------")]
    public GameObject normalModelObj;
    public GameObject exerciseModelObj;
    public Image exercisePanelImg;
    public RectTransform exercisePanel;
    public GameObject[] exerciseSkillItems;
    public Text exerciseTxt;
    public Button exerciseSureBtn;

    /// <summary>
    /// Reset to 0 when GamePanelInit enters Exercise mode and capped at 3 by ExerciseUpdateTxt.
    /// </summary>
    public static int exerciseSuccessTimes;
    #endregion

    #region 数值显示
    [Header("-------数值显示---------")]
    public Image playerHpImg;
    public Image enemyHpImg;
    public Image combImg;
    public Image angerImg;

    public RectTransform combBgRectTrans;
    public RectTransform combSliderTrans;
    public Image[] combItems;

    /// <summary>
    /// Attacks left in the current combo: refilled to GameData.Instance.combTimes by InitCombImg
    /// and UpdateComb, lowered by ReduceCombImg, and IsCanAttack requires it to be above 0.
    /// </summary>
    public static int combTimes;

    /// <summary>
    /// Cached from GameContrl.enemy on first read, like player.
    /// </summary>
    BaseEnemy enemy;
    public BaseEnemy Enemy
    {
        get
        {
            if (enemy == null)
            {
                enemy = GameContrl.enemy;
            }
            return enemy;
        }
    }
    #endregion

    #region 动态操作面板
    [Header("----------操作面板显示----------")]
    public GameObject[] gameStateObjs;
    public GameObject enemyInfoObj;
    public GameObject angerFillPanelObj;

    public Image levelRoadSlider;
    public Text thisLevelCoinTxt;
    public Button infoBookBtn;
    public Button skillBookBtn;
    public Button airBtn;
    #endregion

    #region 技能面板显示
    [Header("-------------技能面板------------")]
    public RectTransform skillPanel;

    public Button skillPanelCloseBtn;
    public GameObject[] skillItems;
    public GameObject emptyTipObj;
    #endregion

    #region BOSS来袭
    [Header("----------BOSS 来袭----------")]
    public GameObject bossComingObj;
    public RectTransform ImgA;
    public RectTransform ImgB;
    public CanvasGroup bossComingCG;
    #endregion

    #region 爆气插屏
    [Header("----------爆气插屏----------")]
    public RectTransform angerInsertRecttrans;
    public Animator angerAnimator;
    #endregion

    #region 属性面板
    [Header("----------属性面板----------")]
    public RectTransform infoPanel;
    public RectTransform playerRecttrans;
    public RectTransform enemyRecttrans;
    public GameObject infoGuideObj;
    
    public Sprite[] infoQualitySprites;
    public Text infoPlayerHpTxt;
    public Text infoPlayerAtkTxt;
    public Text infoPlayerAngerTxt;
    public Text infoPlayerCritTxt;
    public EquipmentItem equipItem;
    public Text infoEquipInfoTxt;

    public GameObject infoEnmeyObj;
    public Text infoEnemyHpTxt;
    public Text infoEnemyAtkTxt;
    public Text infoEnemyBDefTxt;
    public Text infoEnemyKDefTxt;
    public Image[] infoEnemyBDefImgs;
    public Image[] infoEnemyKDefImgs;
    

    public Button infoPanelCloseBtn;
    #endregion

    #region 防御反击
    public static bool isDefense;//是否防守弹窗
    /// <summary>
    /// Static so the code that opens the defence prompt and this panel's button handlers see the
    /// same flags.
    /// </summary>
    public static int defenseAtkType;//防守弹窗中Boss攻击类型
    #endregion

    #region 玩家是否爆气
    public static bool isAnger;
    #endregion

    #region 是否下一回合
    /// <summary>
    /// Set true when a FightEnd press starts the next round, so later presses in FightEnd skip
    /// GoNextRound; this class never sets it back to false.
    /// </summary>
    public static bool isNextRound;
    #endregion

    #region 引导
    /// <summary>
    /// Each GuideContinueAttack call overwrites this with a new sequence.
    /// </summary>
    Sequence guidesequence;
    #endregion
    public override void Awake()
    {
        // base.Awake runs before the listeners are added, so the base setup is done before any
        // handler can fire.
        base.Awake();

        //属性面板
        infoBookBtn.onClick.AddListener(() =>
        {
            InfoBookBtnClick();
        });
        infoPanelCloseBtn.onClick.AddListener(() =>
        {
            InfoCloseBtnClick();
        });
        //技能面板
        skillBookBtn.onClick.AddListener(() =>
        {
            SkillBookBtnClick();
        });
        skillPanelCloseBtn.onClick.AddListener(() =>
        {
            SkillBookCloseBtnClick();
        });
        //练习模式
        exerciseSureBtn.onClick.AddListener(() =>
        {
            // The confirm button on the exercise-finish popup both hides the popup and leaves the
            // level through CloseBtnClick.
            InDisplayExerciseFinishPanel();
        });
        closeBtn.onClick.AddListener(() =>
        {
            CloseBtnClick();
        });
    }
    void Start()
    {
       
    }

    void Update()
    {
        // Progress bar follows Player.roadLengthPercent every frame, so that value is expected in
        // the 0 to 1 fill range.
        levelRoadSlider.fillAmount = Player.roadLengthPercent;
        //作弊
        if (Input.GetKeyDown(KeyCode.T))
        {
            // Keyboard keys call the same handlers as the buttons, and those handlers check
            // interactable first, so tutorial button locks also block the keys.
            InitBtnClick();
        }
        if (Input.GetKeyDown(KeyCode.J))
        {
            AttackABtnClick();
        }
        // J release maps to AttackABtnUp; K has no release mapping because B has no release
        // handler.
        if (Input.GetKeyUp(KeyCode.J))
        {
            AttackABtnUp();
        }
        if (Input.GetKeyDown(KeyCode.K))
        {
            AttackBBtnClick();
        }
        // Space checks airBtn.interactable here because AngerBtnClick itself does not check it.
        if (Input.GetKeyDown(KeyCode.Space) && airBtn.interactable)
        {
            AngerBtnClick();
        }
        if(Input.GetKeyDown(KeyCode.H))//boss出场
        {
            // Played with no completion callback.
            BossComingAnim();
        }
        if (Input.GetKeyDown(KeyCode.X))//显示引导
        {
            Debug.Log("----------:" + attackABtn.transform.position+ "+---rect:+"+attackABtn.GetComponent<RectTransform>().transform.position+"----+:"+ attackABtn.GetComponent<RectTransform>().anchoredPosition);
            // The tutorial hand is placed at the A button's world position.
            GuideManager.Instance.GuideHand("点击攻击",attackABtn.transform.position);//1,2
        }
    }

    #region 进入退出
    public override void OnEnter()
    {
        // Subpanels are hidden on every entry so one left open earlier does not show at the start
        // of a new level.
        infoPanel.gameObject.SetActive(false);
        skillPanel.gameObject.SetActive(false);

        OnStart(() =>
        {
            if (!GameContrl.IsGuided())
            {
                // On a first, unguided play, raycasts are blocked for one second so no tap lands
                // before tutorial step 1 appears. The tween of a throwaway int from 0 to 1 acts
                // only as a timer.
                CG.blocksRaycasts = false;

                Debug.Log("[][][][][][][][][]][::" + CG.blocksRaycasts);

                int count = 0;
                DOTween.To(() => count, x => count = x, 1, 1).OnComplete(()=> 
                {
                    GuidePlayer(1);
                    CG.blocksRaycasts = true;

                    Debug.Log("[][][][][][][][][]][::" + CG.blocksRaycasts);
                });
            }
        });
        // MainPanel is closed before GamePanelInit builds this panel's layout.
        UIManager.ins.GetPanel<MainPanel>().OnExit();
        GamePanelInit();
    }

    public override void OnExit()
    {
        OnEnd(() =>
        {
            // Re-enables both attack buttons, which tutorial steps may have locked, so the next
            // entry starts with them usable.
            attackABtn.interactable = true;
            attackBBtn.interactable = true;
        });
        GameContrl.DestroyLevel();
    }

    public void CloseBtnClick()//练习模式及关卡中关闭按钮
    {
        // Tutorial steps can leave Time.timeScale at 0; resetting it here keeps scaled-time tweens
        // and animation running after leaving the fight.
        Time.timeScale = 1f;

        Player.RevertPlayerAnim();

        OnExit();

        UIManager.ins.GetPanel<MainPanel>().OnEnter();
        // Reset to Normal so the next entry uses the level layout unless a caller sets Exercise
        // again.
        GameContrl.gameModel = GameModel.Normal;

        // The anger tip opened by tutorial step 6 is closed so it cannot stay over the main panel.
        if(angerFillPanelObj.activeInHierarchy)
        {
            angerFillPanelObj.SetActive(false);
        }

        SoundControl.Instance.PlaySoundUI("UI点击");
    }
    #endregion
    #region 按钮操作
    public void AttackABtnClick()
    {
        // Returning early also covers the J key, so a tutorial lock on A blocks keyboard attacks
        // too.
        if (!attackABtn.interactable)
        {
            return;
        }

        switch (Player.fightState)
        {
            case FightState.Ready:
                // In Ready, an attack also needs the player's base-layer animator to be in the
                // Idle state; in Attack it does not. Each attack that goes through uses one combo
                // charge.
                if (Player.animtor.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle"))
                {
                    if (IsCanAttack() && Player.isSkill && !Player.isAttack && !Player.isJumpBack && !Player.isHurt && Player.isCanAttack && Player.isAttackAnim)
                    {
                        Player.AttackA();
                        ReduceCombImg();
                    }
                }

                break;

            case FightState.Attack:
                if (IsCanAttack() && Player.isSkill && !Player.isAttack && !Player.isJumpBack && !Player.isHurt && Player.isCanAttack && Player.isAttackAnim)
                {
                    Player.AttackA();
                    ReduceCombImg();
                }
                break;

            case FightState.Defense:
                // In Defense, A calls Defense(true) and B calls Defense(false), but only while the
                // defence prompt flag is set.
                if (isDefense)
                {
                    Player.Defense(true);
                    
                }
                break;

            case FightState.FightEnd:
                if (!isNextRound) 
                {
                    // Next round starts only from Idle and only once per FightEnd, because
                    // isNextRound blocks later presses.
                    if (Player.animtor.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle"))
                    {
                        isNextRound = true;
                        Player.GoNextRound();
                    }
                }
                break;

            case FightState.LevelEnd:

                break;
        }

        // Set whether or not the switch above did anything, so a press in LevelEnd also counts as
        // held.
        isABtnUp = false;


        if (!GameContrl.IsGuided())
        {
            // During the tutorial, A locks itself after each press and the hand hides with time
            // unfrozen; the next GuidePlayer step unlocks it. Step 5 sets attackStep to 3, and
            // this branch then unlocks both buttons and saves GuideA as 1.
            attackABtn.interactable = false;
            GameContrl.HideGuide();
            Time.timeScale = 1f;

            if (GuideManager.attackStep == 3)
            {
                attackABtn.interactable = true;
                attackBBtn.interactable = true;

                PlayerPrefs.SetInt("GuideA", 1);
            }
        }
    }

    /// <summary>
    /// Uses the same state rules as AttackABtnClick but calls AttackB and Defense(false). It leaves
    /// isABtnUp alone and never locks itself in the tutorial, only hiding the guide hand.
    /// </summary>
    public void AttackBBtnClick()
    {
        if (!attackBBtn.interactable)
        {
            return;
        }
        switch (Player.fightState)
        {
            case FightState.Ready:
                if (Player.animtor.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle"))
                {
                    if (IsCanAttack() && Player.isSkill && !Player.isAttack && !Player.isJumpBack && !Player.isHurt && Player.isCanAttack && Player.isAttackAnim)
                    {
                        Player.AttackB();
                        ReduceCombImg();
                    }
                }
                break;

            case FightState.Attack:
                if (IsCanAttack() && Player.isSkill && !Player.isAttack && !Player.isJumpBack && !Player.isHurt && Player.isCanAttack && Player.isAttackAnim)
                {
                    Player.AttackB();
                    ReduceCombImg();
                }
                break;

            case FightState.Defense:
                if (isDefense)
                {
                    Player.Defense(false);
                }
                break;

            case FightState.FightEnd:
                if (!isNextRound)
                {
                    if (Player.animtor.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle"))
                    {
                        isNextRound = true;
                        Player.GoNextRound();
                    }
                }
                break;

            case FightState.LevelEnd:

                break;
        }


        if (!GameContrl.IsGuided())
        {
            GameContrl.HideGuide();
        }
    }

    /// <summary>
    /// Release handler for A. If A became non-interactable between press and release, the early
    /// return leaves isABtnUp false.
    /// </summary>
    public void AttackABtnUp()
    {
        if (!attackABtn.interactable)
        {
            return;
        }
        switch (attackBtnUpType)
        {
            case 0:

                break;
            case 1://气功波
                // Type 1 fires the animator trigger named here and plays its sound on the player
                // object; types 0, 2 and 3 do nothing.
                Player.animtor.SetTrigger("boxguipai_c");
                SoundControl.Instance.PlaySoundGO(Player.gameObject, "气功波");
                break;
            case 2://扫堂腿

                break;
            case 3:


                break;
        }

        isABtnUp = true;
    }

    /// <summary>
    /// 爆气 
    /// </summary>
    public void AngerBtnClick()
    {
        // Tutorial step 7 sets Time.timeScale to 0 before pointing at this button, so pressing it
        // unfreezes the game first.
        Time.timeScale = 1f;

        Debug.Log("=====================================");
        // GuideD is marked done only when currentLevel equals currentLevelData and is 3, and only
        // if it is not already done.
        if (GameData.Instance.currentLevel == GameData.Instance.currentLevelData)
        {
            if (GameData.Instance.currentLevel == 3)
            {
                if (!GameContrl.IsGuideD())
                {
                    PlayerPrefs.SetInt("GuideD", 1);
                    GameContrl.HideGuide();
                    Debug.Log("=====================================2");
                }
            }
        }
        if (Player.fightState == FightState.Attack) 
        {
            Debug.Log("[][][][][[]:" + IsCanAnger()+ "[------]" + Player.isSkill+ "[------]" + Player.isAttack + "[------]" + Player.isJumpBack + "[------]" + Player.isHurt + "[------]" + Player.isCanAttack);
            // Anger needs Attack state, Hp above 0 and the same player flags as an attack, but no
            // combo charge and no isAttackAnim check. A burst clears anger, locks the button,
            // refills the combo and plays the splash.
            if (IsCanAnger() && Player.isSkill && !Player.isAttack && !Player.isJumpBack && !Player.isHurt && Player.isCanAttack)
            {
                Debug.Log("=====================================3");
                airBtn.interactable = false;
                Player.anger = 0f;
                Player.AngerTrigger();
                InitCombImg();
                AngerInsertAnim();

                SoundControl.Instance.PlaySoundUI("爆气2");
            }
        }

        // Logged on every call, including presses that did not trigger a burst.
        AdManager.Event("burst");
    }

    /// <summary>
    /// Bound to the T key: returns the fight to Ready, refills the combo and restores the enemy to
    /// full HpValue with its bar at 1.
    /// </summary>
    public void InitBtnClick()
    {
        Player.normalSkillName = "";
        GameContrl.SetFightState(FightState.Ready);

        InitCombImg();
        enemyHpImg.fillAmount = 1f;//血
        // Reads GameContrl.enemy directly rather than the cached Enemy property.
        GameContrl.enemy.Hp = GameContrl.enemy.HpValue;
        GameContrl.enemy.RevertIdle();
    }

    public void InfoBookBtnClick()//关卡中玩家敌人属性
    {
        // Texts are filled before the cards slide in. The player card moves from x -450 to 242 and
        // the enemy card from 450 to -242 over 0.3s, so the two cross paths.
        InitInfoPanel();

        playerRecttrans.anchoredPosition = new Vector2(-450, playerRecttrans.anchoredPosition.y);
        enemyRecttrans.anchoredPosition = new Vector2(450, enemyRecttrans.anchoredPosition.y);

        playerRecttrans.DOAnchorPosX(242, 0.3f);
        enemyRecttrans.DOAnchorPosX(-242, 0.3f);

        infoPanel.gameObject.SetActive(true);

        SoundControl.Instance.PlaySoundUI("UI点击");
        // The info-guide overlay appears only on level 4 when that is currentLevelData and GuideE
        // is not yet done; otherwise it is forced off.
        if (GameData.Instance.currentLevel == GameData.Instance.currentLevelData && GameData.Instance.currentLevel == 4 && !GameContrl.IsGuideE())
        {
            GameContrl.HideGuide();
            infoGuideObj.SetActive(true);
        }
        else
        {
            infoGuideObj.SetActive(false);
        }
        
        AdManager.Event("information");
    }
    public void InfoCloseBtnClick()
    {
        infoPanel.gameObject.SetActive(false);

        SoundControl.Instance.PlaySoundUI("UI点击");

        // Closing the info panel on level 4 is what completes GuideE, which matches the overlay
        // condition in InfoBookBtnClick.
        if (GameData.Instance.currentLevel == GameData.Instance.currentLevelData)
        {
            if (GameData.Instance.currentLevel== 4 )
            {
                if (!GameContrl.IsGuideE())
                {
                    PlayerPrefs.SetInt("GuideE", 1);
                    GameContrl.HideGuide();
                }
            }
        }
    }

    public void SkillBookBtnClick()
    {
        SkillBookInit();

        // Scale starts at zero and grows with an OutBack ease, so the panel overshoots slightly
        // before settling at 1.
        skillPanel.localScale = Vector3.zero;
        skillPanel.DOScale(1, 0.2f).SetEase(Ease.OutBack);
        skillPanel.gameObject.SetActive(true);

        SoundControl.Instance.PlaySoundUI("UI点击");

        int unlockedCount = 0;
        // The string "1" marks a skill as unlocked, and skillItems must have at least as many
        // entries as unlockSkillDatas. For {"1","0","1"}, items 0 and 2 show, the count is 2 and
        // the empty tip hides.
        for (int i = 0; i < GameData.Instance.unlockSkillDatas.Length; i++)
        {
            if (GameData.Instance.unlockSkillDatas[i] == "1")
            {
                skillItems[i].SetActive(true);
                unlockedCount++;
            }
            else
            {
                skillItems[i].SetActive(false);
            }
        }

        if (unlockedCount == 0)
        {
            emptyTipObj.SetActive(true);
        }
        else
        {
            emptyTipObj.SetActive(false);
        }
        AdManager.Event("skillsheet");
    }
    public void SkillBookCloseBtnClick()
    {
        // The panel is deactivated only after the 0.2s shrink completes, so the tween stays
        // visible.
        skillPanel.DOScale(0, 0.2f).SetEase(Ease.InBack).OnComplete(() =>
        {
            skillPanel.gameObject.SetActive(false);
        });

        SoundControl.Instance.PlaySoundUI("UI点击");
    }

    public void AngerTipPanelCloseClick()
    {
        angerFillPanelObj.SetActive(false);
    }

    public void RefreshInfo()
    {
        InitCombImg();
        enemyHpImg.fillAmount = 1f;//血
    }

    public void InitCombImg()
    {
        combImg.fillAmount = 1f;
        // The combo count refills to the configured maximum, and the bar shows full to match.
        combTimes = GameData.Instance.combTimes;
    }

    void ReduceCombImg()
    {
        combTimes--;
        // The *1f makes this float division, because integer division would floor every partial
        // value to 0. With a maximum of 5, the first attack leaves 4 and a fill of 0.8.
        combImg.fillAmount = combTimes * 1f / GameData.Instance.combTimes;
    }

    bool IsCanAttack()
    {
        // Both the combo charge and being alive are needed; ReduceCombImg is only reached after
        // this passes, so combTimes does not go below 0 through this class.
        return combTimes > 0 && Player.Hp > 0;
    }

    bool IsCanAnger()
    {
        // Only the player's Hp is checked here; the other burst conditions are tested in
        // AngerBtnClick.
        return Player.Hp > 0;
    }

    #endregion
    /// <summary>
    /// Same as the player half of InitBtnClick, without touching the enemy.
    /// </summary>
    public void RefreshPlayerAttack()
    {
        Player.normalSkillName = "";
        GameContrl.SetFightState(FightState.Ready);

        InitCombImg();
    }

    #region 更改数值
    public void PlayerInfoInit()//血量初始化
    {
        //玩家数值初始化 
        InitCombImg();
        playerHpImg.fillAmount = 1f;//血
    }

    public void PlayerHurt(int hurtnum)
    {
        // The fill is recomputed from current Hp, not from the argument; for example, Hp 30 of
        // HpValue 120 gives 0.25.
        playerHpImg.fillAmount = (Player.Hp * 1f) / (Player.HpValue * 1f);//血
    }

    public void EnemyHurt()
    {
        // Same ratio for the enemy, using the cached Enemy.
        enemyHpImg.fillAmount = (Enemy.Hp * 1f) / (Enemy.HpValue * 1f);
    }

    public void SwitchPlayerState(int statetype)
    {
        // State is 1-based: statetype 3 activates gameStateObjs[2] and turns off the rest. A value
        // outside 1..Length turns every object off.
        for (int i = 0; i < gameStateObjs.Length; i++)
        {
            if (i + 1 == statetype)
            {
                gameStateObjs[i].SetActive(true);
            }
            else
            {
                gameStateObjs[i].SetActive(false);
            }
        }
    }
    #endregion
    public void UpdateCoin()
    {
        thisLevelCoinTxt.text= GameData.Instance.levelCoinNum.ToString();
    }

    public void GamePanelInit()
    {
        // UpdateComb runs after PlayerInfoInit and also sizes the combo bar and pips for the
        // configured combo count.
        UpdateCoin();
        PlayerInfoInit();
        UpdateComb();
        UpdateAnger();

        GameModel gameModel = GameContrl.gameModel;
        switch (gameModel)
        {
            case GameModel.Normal://关卡模式
                // Level mode shows state object 3, the normal layout, the enemy info and the info
                // button.
                SwitchPlayerState(3);
                normalModelObj.SetActive(true);
                exerciseModelObj.SetActive(false);
                enemyInfoObj.SetActive(true);
                infoBookBtn.gameObject.SetActive(true);
                break;
            case GameModel.Exercise://练习模式

                // Exercise mode resets the success counter, shows state object 1 and hides the
                // enemy info. Only the exercise item matching curUnLockSkillIndex stays visible.
                exerciseSuccessTimes = 0;
                SwitchPlayerState(1);
                normalModelObj.SetActive(false);
                exerciseModelObj.SetActive(true);
                enemyInfoObj.SetActive(false);
                infoBookBtn.gameObject.SetActive(false);


                for (int i = 0; i < exerciseSkillItems.Length; i++)
                {
                    if (i == GameData.Instance.curUnLockSkillIndex)
                    {
                        exerciseSkillItems[i].SetActive(true);
                    }
                    else
                    {
                        exerciseSkillItems[i].SetActive(false);
                    }
                }

                exerciseTxt.text = "(0/3)";
                exerciseTxt.color = Color.white;

                break;
        }
    }

    public void ExerciseUpdateTxt()
    {
        // Counts up and clamps at 3: the third success shows "(3/3)" in yellow, and later calls
        // keep it at "(3/3)".
        exerciseSuccessTimes++;

        if (exerciseSuccessTimes >= 3)
        {
            exerciseSuccessTimes = 3;
            exerciseTxt.color = new Color32(255, 227, 0, 255);
        }
        else
        {
            exerciseTxt.color = Color.white;
        }

        exerciseTxt.text = "(" + exerciseSuccessTimes + "/3)";
    }

    public void DisplayExerciseFinishPanel()
    {
        exercisePanelImg.gameObject.SetActive(true);
        // The overlay starts fully transparent and fades to 0.3 alpha while the panel scales up
        // from zero.
        exercisePanelImg.color = new Color(0, 0, 0, 0);
        exercisePanelImg.DOFade(0.3f, 0.2f);

        exercisePanel.localScale = Vector3.zero;
        exercisePanel.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
    }
    public void InDisplayExerciseFinishPanel()
    {
        // The shrink tween is started, but CloseBtnClick runs right away without waiting for it to
        // finish.
        exercisePanel.DOScale(0f, 0.2f).SetEase(Ease.InBack).OnComplete(() =>
        {
            exercisePanelImg.gameObject.SetActive(false);
        });

        CloseBtnClick();
    }

    #region BOSS来袭
    public void BossComingAnim(System.Action act = null)
    {
        bossComingObj.SetActive(true);
        // Both images and the alpha are reset first, so a replay always starts from the same
        // layout.
        bossComingCG.alpha = 0f;
        ImgA.anchoredPosition = new Vector2(-540, ImgA.anchoredPosition.y);
        ImgB.anchoredPosition = new Vector2(-1200, ImgB.anchoredPosition.y);

        Sequence sequence = DOTween.Sequence();
        // Timeline: the 0.2s fade-in, ImgA's 1s linear slide from -540 to -1540 and ImgB's 0.4s
        // slide to 0 all start together. ImgB then leaves to 1200 after the 1s group, and the
        // fade-out follows, for about 1.6s in total.
        sequence.Append(bossComingCG.DOFade(1f, 0.2f));
        sequence.Join(ImgA.DOAnchorPosX(-1540, 1f, false).SetEase(Ease.Linear));
        sequence.Join(ImgB.DOAnchorPosX(0, 0.4f).SetEase(Ease.OutQuart));
        sequence.Append(ImgB.DOAnchorPosX(1200, 0.4f).SetEase(Ease.InQuart));
        sequence.Append(bossComingCG.DOFade(0f, 0.2f));
        sequence.OnComplete(() =>
        {
            bossComingObj.SetActive(false);

            // The optional callback runs only after the banner has been deactivated.
            act?.Invoke();
        });

        SoundControl.Instance.PlaySoundUI("警报");
    }

    #region 爆气UI

    public void UpdateAnger()
    {
        // Anger is on a 0 to 100 scale: 50 gives a fill of 0.5. The button is enabled only when
        // anger is exactly 100f.
        angerImg.fillAmount = Player.anger / 100f;

        if (Player.anger == 100f)
        {
            airBtn.interactable = true;
        }
        else
        {
            if (airBtn.interactable)
            {
                airBtn.interactable = false;
            }
        }
    }

    #endregion

    #endregion

    #region 属性面板
    public void InitInfoPanel()
    {
        infoPlayerHpTxt.text = Player.HpValue.ToString();
        infoPlayerAtkTxt.text = Player.AttackValue.ToString();
        // Percent fields are fractions shown with one decimal, so 0.125 becomes "12.5%".
        infoPlayerAngerTxt.text = (Player.angerPercent * 100f).ToString("f1")+"%";
        infoPlayerCritTxt.text = (Player.critPercent * 100f).ToString("f1") + "%";

        if (Player.equipmentDrink != null)
        {
            // StarLevel is 1-based: level 1 uses infoQualitySprites[0], so StarLevel must be
            // between 1 and the array length.
            equipItem.Init(Player.equipmentDrink, infoQualitySprites[Player.equipmentDrink.StarLevel-1]);
            infoEquipInfoTxt.text = Player.equipmentDrink.description;
        }
        else
        {
            equipItem.gameObject.SetActive(false);
            infoEquipInfoTxt.text = "";
        }

        if (GameContrl.enemy != null)
        {
            infoEnmeyObj.SetActive(true);
            infoEnemyHpTxt.text = GameContrl.enemy.HpValue.ToString();
            infoEnemyAtkTxt.text = GameContrl.enemy.AttackValue.ToString();
            infoEnemyBDefTxt.text = GameContrl.enemy.PunchDefence.ToString();
            infoEnemyKDefTxt.text = GameContrl.enemy.KickDefence.ToString();

            // Index 1 of each icon pair marks the side with the lower defence and index 0 marks
            // the other side; when the two defences are equal, both sides show index 0.
            if (GameContrl.enemy.PunchDefence < GameContrl.enemy.KickDefence)
            {
                infoEnemyBDefImgs[0].enabled = false;
                infoEnemyBDefImgs[1].enabled = true;
                infoEnemyKDefImgs[0].enabled = true;
                infoEnemyKDefImgs[1].enabled = false;
            }
            else if (GameContrl.enemy.PunchDefence == GameContrl.enemy.KickDefence)
            {
                infoEnemyBDefImgs[0].enabled = true;
                infoEnemyBDefImgs[1].enabled = false;
                infoEnemyKDefImgs[0].enabled = true;
                infoEnemyKDefImgs[1].enabled = false;
            }
            else
            {
                infoEnemyBDefImgs[0].enabled = true;
                infoEnemyBDefImgs[1].enabled = false;
                infoEnemyKDefImgs[0].enabled = false;
                infoEnemyKDefImgs[1].enabled = true;
            }
        }
        else
        {
            infoEnmeyObj.SetActive(false);
        }
    }
    #endregion

    #region 技能面板
    public void SkillBookInit()//得到的 已点击的 技能
    {
        // Only writes a log line here; the skill panel's visible items are set in
        // SkillBookBtnClick.
        Debug.Log("初始化已获取技能：");
    }
    #endregion

    #region 连击初始化
    public void UpdateComb()
    {
        combImg.fillAmount = 1f;
        combTimes = GameData.Instance.combTimes;

        // Each combo slot is 70 units wide, so a maximum of 4 gives a 280-wide background and
        // slider.
        combBgRectTrans.sizeDelta = new Vector2(70 * GameData.Instance.combTimes, combBgRectTrans.sizeDelta.y);
        combSliderTrans.sizeDelta = new Vector2(70 * GameData.Instance.combTimes, combSliderTrans.sizeDelta.y);

        for (int i = 0; i < combItems.Length; i++)
        {
            // Pips with an index below the configured combo count are enabled and the rest are
            // disabled; combItems must be long enough for the maximum to show.
            if (i + 1 <= GameData.Instance.combTimes)
            {
                combItems[i].enabled = true;
            }
            else
            {
                combItems[i].enabled = false;
            }
        }
    }
    #endregion

    #region 爆气插屏
    public void AngerInsertAnim()
    {
        angerInsertRecttrans.gameObject.SetActive(true);
        // The splash is reset to opaque white at its start position each time, because
        // CloseAngerInsert fades it to transparent.
        angerInsertRecttrans.GetComponent<Image>().color = Color.white;
        angerInsertRecttrans.anchoredPosition = new Vector2(-715, -466);

        angerAnimator.enabled = false;

        // Slides to x 540 in 0.2s, while CloseAngerInsert fades it out after 0.5s.
        angerInsertRecttrans.DOAnchorPosX(540, 0.2f).SetEase(Ease.InSine);


        angerAnimator.enabled = true;

        StartCoroutine(CloseAngerInsert());
    }

    IEnumerator CloseAngerInsert()
    {
        // WaitForSeconds uses scaled time, so the fade waits longer if timeScale is changed during
        // the splash.
        yield return new WaitForSeconds(0.5f);

        angerInsertRecttrans.GetComponent<Image>().DOFade(0, 0.2f).OnComplete(() =>
        {
            angerInsertRecttrans.gameObject.SetActive(false);
        });
    }

    #endregion

    #region 额外触发的弹窗提示 首次进入会先显示属性面板进行引导
    //可设置步骤
    public void GuidePlayer(int step)//step第一关第二关步骤
    {
        // Steps 3, 4 and 5 set Time.timeScale to 0 and point at A, and the next A press unfreezes
        // it in AttackABtnClick. Step 1 locks B until attackStep 3 unlocks it.
        switch (step)
        {
            case 1:
                attackBBtn.interactable = false;
                GuideManager.Instance.GuideHand("点击前进", attackABtn.transform.position);
                break;
            case 2:
                attackABtn.interactable = true;
                GuideManager.Instance.GuideHand("点击攻击", attackABtn.transform.position);
                break;
            case 3:
                attackABtn.interactable = true;

                Time.timeScale = 0f;
                GuideManager.Instance.GuideHand("点击防御", attackABtn.transform.position);

                break;

            case 4:
                attackABtn.interactable = true;

                Time.timeScale = 0f;
                GuideManager.Instance.GuideHand("点击攻击", attackABtn.transform.position);

                // attackStep 1 marks the start of the repeated attack prompts that
                // GuideContinueAttack moves to 2.
                GuideManager.attackStep = 1;
                GuideContinueAttack();
                break;
            case 5:
                attackABtn.interactable = true;

                Time.timeScale = 0f;
                GuideManager.Instance.GuideHand("防守反击", attackABtn.transform.position);

                // attackStep 3 is the value AttackABtnClick checks to finish the A tutorial.
                GuideManager.attackStep = 3;
                break;
                
            case 6:
                angerFillPanelObj.SetActive(true);

                break;
            case 7:
                int deleytimes = 0;//有效延时
                // The 0.18s tween is a delay in normal time before freezing the game and pointing
                // at the anger button.
                DOTween.To(() => deleytimes, x => deleytimes = x, 1, 0.18f).OnComplete(() =>
                {
                    Time.timeScale = 0f;
                    GuideManager.Instance.GuideHand("使用爆气", airBtn.transform.position);
                });
                break;

            case 8:
                // Points at the info button; closing that panel later completes GuideE.
                GuideManager.Instance.GuidePropertyLevelUp(infoBookBtn, "查看属性", infoBookBtn.transform.position);

                break;
        }
    }


    private void GuideContinueAttack()
    {
        guidesequence = DOTween.Sequence();

        Debug.Log("------/////////------");
        // Intervals run in scaled time, so once a callback sets timeScale to 0 the sequence
        // pauses. It moves on only after the player presses A and AttackABtnClick restores
        // timeScale to 1.
        guidesequence.AppendInterval(0.23f);
        guidesequence.AppendCallback(() =>
        {
            Debug.Log("------/////////------");
            attackABtn.interactable = true;
            Time.timeScale = 0f;
            GuideManager.Instance.GuideHand("点击攻击", attackABtn.transform.position);
        });
        guidesequence.AppendInterval(0.14f);
        guidesequence.AppendCallback(() =>
        {
            attackABtn.interactable = true;
            Time.timeScale = 0f;
            GuideManager.Instance.GuideHand("点击攻击", attackABtn.transform.position);
            // The second prompt moves attackStep to 2; step 5 later sets it to 3.
            GuideManager.attackStep = 2;
        });
    }
    #endregion
}
