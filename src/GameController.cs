/*
 * Sizes the main camera for the screen and routes combat events from the static EventDispatcher to
 * the player, the current enemy and GamePanel. LoadLevel takes the level's enemy ID list from
 * Table<LevelData>, lays out one road position per entry and resets the fight state. CreateEnemy
 * then spawns those enemies one at a time, advancing levelEnemyIndex and scaling their stats from
 * Table<LevelEnemy>. Coin, diamond and equipment changes update GameData, refresh whichever panels
 * are open and persist the data. Guide flags and the equipped drink live in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TJ.DevKit;

public enum FightState
{
    Ready,
    Attack,
    Defense,
    FightEnd,
    LevelEnd
}

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Read by AdObjActive, where 审核包 hides ad objects regardless of the remote settings.
    /// </summary>
    public PackageType packageType = PackageType.正常包;
    private static GameController _instance;
    public static GameController Instance
    {
        get
        {
            // Requires a GameObject named Scripts that carries this component; the lookup is
            // cached, so the search repeats only while it has not yet succeeded.
            if (_instance == null)
            {
                _instance = GameObject.Find("Scripts").GetComponent<GameController>();
            }
            return _instance;
        }
    }

    private UIManager uiManager;
    public UIManager UIMng
    {
        get
        {
            if (uiManager == null)
            {
                uiManager = UIManager.ins;
            }
            return uiManager;
        }
    }

    public GameModel gameModel;
    public RectTransform uiCanvas;
    public Camera mainCamera;
    public Camera uiCamera;
    public Player player;

    /// <summary>
    /// Maps enemy IDs to prefabs and is rebuilt in Awake from enemyList; two prefabs with the same
    /// ID make Dictionary.Add throw.
    /// </summary>
    public Dictionary<int, BaseEnemy> enemyDic = new Dictionary<int, BaseEnemy>();

    public BaseEnemy enemy;

    /// <summary>
    /// Because the dispatcher is static, it outlives the scene; OnDestroy removes the four handlers
    /// Awake adds, otherwise a reloaded scene would keep handlers bound to the destroyed
    /// controller.
    /// </summary>
    public static readonly GameEventDispatcher EventDispatcher = new GameEventDispatcher();
    public static bool IsLevelReady = false;
    public DrinkItem playerEquipmentDrink;

    public Vector3 levelInitPos;
    public float distance;
    /// <summary>
    /// Index of the next enemy to spawn in both levelEnemys and roadPosList; LoadLevel resets it to
    /// 0 and CreateEnemy advances it only after a successful spawn.
    /// </summary>
    public int levelEnemyIndex;

    [Header("-------------装备-------------------")]
    public List<DrinkItem> drinkItems;

    [Header("---------场景敌人资源----------------------")]
    public List<Vector3> roadPosList;
    public List<BaseEnemy> enemyList;
    public int[] levelEnemys;

    public Sprite[] backgroundSprites;
    public SpriteRenderer[] backgroundRenders;

    /// <summary>
    /// Starts at -1, so the first SetSceneBackground call selects sprite 0.
    /// </summary>
    private int backgroundIndex = -1;

    [HideInInspector]
    public string exerciseSkillAnimName;
    [HideInInspector]
    public bool gameSuccess;

    [Header("------关卡缩略图------")]
    public Dictionary<int, Sprite> levelBossDic = new Dictionary<int, Sprite>();

    private Vibrator vibrator;
    private Coroutine shockCdIns;

    private void Awake()
    {
        // Multiplies the orthographic size by the 9:16 reference ratio over the actual ratio,
        // which keeps the visible width constant. On a 1080x2400 screen rate is 0.45, so the size
        // grows by 0.5625 / 0.45 = 1.25; at exactly 9:16 it stays unchanged.
        float rate = Screen.width * 1f / Screen.height;
        mainCamera.GetComponent<Camera>().orthographicSize *= 0.5625f / rate;
        EventDispatcher.AddEventListener<GameEvent<int, int>>("attackenemy", AttackEnemyEvent);
        EventDispatcher.AddEventListener<GameEvent<int, float, int>>("attacktosky", AttackEnemyToSkyEvent);
        EventDispatcher.AddEventListener<GameEvent<int>>("playerhurt", PlayerHurt);
        EventDispatcher.AddEventListener<GameEvent<int, Vector3>>("enemydef_atk", DefenseAttackEnemyEvent);

        enemyDic.Clear();

        for (int i = 0; i < enemyList.Count; i++)
        {
            enemyDic.Add(enemyList[i].ID, enemyList[i]);
        }
    }

    private void Start()
    {
        // GameInit may equip a drink and set combTimes before MainPanel.OnEnter runs.
        SaveLevelBossSprites();
        GameInit();

        UIManager.ins.GetPanel<MainPanel>().OnEnter();
    }

    private void Update()
    {
        // U cycles the background; Escape, which Unity also reports for the Android back key,
        // quits through TJApp.
        if (Input.GetKeyDown(KeyCode.U))
        {
            SetSceneBackground();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TJApp.Quit();
        }
    }

    private void GameInit()
    {
        // usingEquipmentId is 1-based: ID 3 selects drinkItems[2]. Zero or a negative value means
        // no drink, and unequipping writes -1 to PlayerPrefs.
        if (GameData.Instance.usingEquipmentId > 0)
        {
            UserEquipment(drinkItems[GameData.Instance.usingEquipmentId - 1]);
        }
    }

    public void SaveLevelBossSprites()
    {
        levelBossDic.Clear();
        foreach (var v in Table<LevelData>.values)
        {
            // Each boss ID from Enemy10 is loaded once from Resources/LevelBoss, even when several
            // levels share it; a missing sprite is stored as null.
            if (!levelBossDic.ContainsKey(v.Enemy10))
            {
                levelBossDic.Add(v.Enemy10, Resources.Load<Sprite>("LevelBoss/" + v.Enemy10));
            }
        }
    }

    public void LoadLevelData()
    {
        roadPosList.Clear();

        for (int i = 0; i < levelEnemys.Length; i++)
        {
            // One road slot per enemy, 7.5 units apart starting at x = 7.5. Three enemies give x =
            // 7.5, 15 and 22.5, all at y = 1.6.
            roadPosList.Add(new Vector3(7.5f + 7.5f * i, 1.6f, 0));
        }
    }

    public void LoadLevel(int levelId)
    {
        // DestroyImmediate removes the old enemy within this call instead of at the end of the
        // frame.
        GamePanel.isNextRound = true;

        ToolManager.Instance.GameLoadingUIAnim();

        if (enemy != null)
        {
            DestroyImmediate(enemy.gameObject);
        }

        IsLevelReady = true;

        // Order matters: levelEnemys must be replaced before LoadLevelData sizes roadPosList from
        // its length, and levelEnemyIndex must be reset before any CreateEnemy call.
        levelEnemys = Table<LevelData>.Find(levelId).GetEnemyArray();
        levelEnemyIndex = 0;
        LoadLevelData();
        SetFightState(FightState.FightEnd);
        player.InitPlayer();

        GameData.Instance.levelCoinNum = 0;
        // levelCoinNum is zeroed first, so GetCoin(0) only refreshes the GamePanel coin display.
        GetCoin(0);
    }

    /// <summary>
    /// 练习关卡
    /// </summary>
    public void LoadLevelExercise()
    {
        GamePanel.isNextRound = true;

        ToolManager.Instance.GameLoadingUIAnim();

        if (enemy != null)
        {
            DestroyImmediate(enemy.gameObject);
        }

        IsLevelReady = true;

        Debug.Log("-------加载练习关卡：------+");
        // Practice mode skips the level table: it goes straight to Ready and spawns enemy ID 25
        // with zero defence and attack.
        SetFightState(FightState.Ready);
        player.InitPlayerExercise();
        CreateEnemyExercise(25);
    }

    /// <summary>
    /// 摧毁关卡
    /// </summary>
    public void DestroyLevel()
    {
        if (enemy != null)
        {
            DestroyImmediate(enemy.gameObject);
        }

        int temp = 0;
        // An int tween from 0 to 1 serves as a 0.2 s timer before the player's animator is reset
        // to ground idle.
        DOTween.To(() => temp, x => temp = x, 1, 0.2f).OnComplete(() =>
        {
            player.animtor.SetTrigger("groundidle");
            player.animtor.SetBool("victory", false);
        });
    }

    #region 事件处理

    private void AttackEnemyEvent(GameEvent<int, int> evt)
    {
        Debug.Log("------敌人受伤-------");
        // A roll between 0.01 and 1 that is at or below critPercent gives a critical hit (atkType
        // 1). With critPercent 0.3 this succeeds about 0.29 / 0.99 of the time, roughly 29%.
        int atkType = UnityEngine.Random.Range(0.01f, 1) <= player.critPercent ? 1 : 0;
        enemy.HurtCheck(evt.first, atkType, evt.second);
        UIMng.GetPanel<GamePanel>().EnemyHurt();
    }

    private void AttackEnemyToSkyEvent(GameEvent<int, float, int> evt)
    {
        int atkType = UnityEngine.Random.Range(0.01f, 1) <= player.critPercent ? 1 : 0;
        enemy.HurtToSkyCheck(evt.first, evt.second, atkType, evt.third);
        UIMng.GetPanel<GamePanel>().EnemyHurt();
    }

    //敌人防御被击打
    private void DefenseAttackEnemyEvent(GameEvent<int, Vector3> evt)
    {
        // No crit roll for blocked hits: the int and the position go straight to the enemy.
        enemy.HurtToDefenseATK(evt.first, evt.second);
        UIMng.GetPanel<GamePanel>().EnemyHurt();
    }

    private void PlayerHurt(GameEvent<int> evt)
    {
        player.Hurt(evt.data);
        UIMng.GetPanel<GamePanel>().PlayerHurt(evt.data);
    }

    #endregion

    public void UpdateAnger()
    {
        UIMng.GetPanel<GamePanel>().UpdateAnger();
    }

    public void RefreshPlayAttack()
    {
        UIMng.GetPanel<GamePanel>().RefreshPlayerAttack();
    }

    public void UpdateCoin(int coinnum)
    {
        // Coins and diamonds follow one pattern: change GameData, refresh MainPanel and
        // ResultPanel only if they are open, then save both currencies.
        GameData.Instance.coinNum += coinnum;

        if (UIMng.IsExistPanel<MainPanel>())
        {
            UIMng.GetPanel<MainPanel>().UpdateCoinDiamond();
        }
        if (UIMng.IsExistPanel<ResultPanel>())
        {
            UIMng.GetPanel<ResultPanel>().UpdateCoinDia();
        }

        GameData.Instance.SaveCoinDiamondData();
    }

    public void UpdateCoinDia()
    {
        if (UIMng.IsExistPanel<MainPanel>())
        {
            UIMng.GetPanel<MainPanel>().UpdateCoinDiamond();
        }
        if (UIMng.IsExistPanel<ResultPanel>())
        {
            UIMng.GetPanel<ResultPanel>().UpdateCoinDia();
        }
        GameData.Instance.SaveCoinDiamondData();
    }


    public void UpdateDiamond(int dianum)
    {
        GameData.Instance.diamondNum += dianum;

        if (UIMng.IsExistPanel<MainPanel>())
        {
            UIMng.GetPanel<MainPanel>().UpdateCoinDiamond();
        }
        if (UIMng.IsExistPanel<ResultPanel>())
        {
            UIMng.GetPanel<ResultPanel>().UpdateCoinDia();
        }
        GameData.Instance.SaveCoinDiamondData();
    }

    public void UpdateGameTimes(int gametimes = 0)
    {
        // Only MainPanel is refreshed and nothing is saved, unlike the currency updates.
        GameData.Instance.gameTimes += gametimes;

        if (UIMng.IsExistPanel<MainPanel>())
        {
            UIMng.GetPanel<MainPanel>().UpdateCoinDiamond();
        }
    }

    /// <summary>
    /// 设置动画层级关系
    /// </summary>
    /// <param name="isplayerfront">玩家遮挡敌人</param>
    public void SetSpriteLayer(bool isplayerfront)
    {
        if (enemy != null)
        {
            if (isplayerfront)
            {
                // A lower sortingOrder draws the enemy before sprites with higher values.
                // SetFightState passes false only for Defense, and nothing happens when there is
                // no enemy.
                enemy.spriteRenderer.sortingOrder = -1;
            }
            else
            {
                enemy.spriteRenderer.sortingOrder = 1;
            }

        }
    }

    /// <summary>
    /// 设置状态
    /// </summary>
    /// <param name="state"></param>
    public void SetFightState(FightState state)
    {
        // Panel codes passed to GamePanel: Ready and Attack 1, Defense 2, FightEnd 3, LevelEnd -1.
        player.fightState = state;

        switch (state)
        {
            case FightState.Ready:
                {
                    SetGamePanelState(1);

                    SetSpriteLayer(true);
                    player.isSkill = true;
                    // Guide step 6 shows only when anger is exactly 100, currentLevel is 3 and
                    // equals currentLevelData, and GuideD is unset. Step 8 shows likewise on level
                    // 4 while GuideE is unset.
                    if (player.anger == 100 && GameData.Instance.currentLevel == GameData.Instance.currentLevelData && GameData.Instance.currentLevel == 3 && !IsGuideD())
                        UIMng.GetPanel<GamePanel>().GuidePlayer(6);
                    if (GameData.Instance.currentLevel == GameData.Instance.currentLevelData && GameData.Instance.currentLevel == 4 && !IsGuideE())
                        UIMng.GetPanel<GamePanel>().GuidePlayer(8);
                    break;
                }
            case FightState.Attack:
                {
                    SetGamePanelState(1);
                    SetSpriteLayer(true);
                    GamePanel.isDefense = false;
                    break;
                }
            case FightState.FightEnd:
                {
                    SetGamePanelState(3);
                    SetSpriteLayer(true);
                    break;
                }
            case FightState.LevelEnd:
                {
                    SetGamePanelState(-1);
                    SetSpriteLayer(true);
                    break;
                }
            case FightState.Defense:
                {
                    SetGamePanelState(2);
                    SetSpriteLayer(false);
                    break;
                }
        }
    }

    /// <summary>
    /// 设置游戏状态显示
    /// </summary>
    /// <param name="statetype"></param>
    private void SetGamePanelState(int statetype)
    {
        if (UIMng.IsExistPanel<GamePanel>())
        {
            UIMng.GetPanel<GamePanel>().SwitchPlayerState(statetype);
        }
    }

    /// <summary>
    /// 生成敌人
    /// </summary>
    public void CreateEnemy()
    {
        // Nothing spawns when the index is past the list, the ID is 0 or below, or no prefab
        // exists; only the missing-prefab case logs. In none of these cases does levelEnemyIndex
        // advance, so the next call retries the same slot.
        if (levelEnemyIndex < levelEnemys.Length)
        {
            int enemyId = levelEnemys[levelEnemyIndex];

            //创建敌人
            if (enemyId > 0)
            {
                //是否包含该敌人的资源
                if (enemyDic.ContainsKey(enemyId))
                {
                    BaseEnemy enemyCopy = Instantiate(enemyDic[enemyId]);
                    enemyCopy.InitEnemy(roadPosList[levelEnemyIndex]);
                    enemy = enemyCopy;
                    player.target = enemy.transform;

                    // Stats are the current level's LevelEnemy row scaled by the prefab's
                    // percentages and truncated by the int cast: Hp 1000 with HpPercent 1.5 gives
                    // 1500. Until GuideA is set, Hp is fixed at 25.
                    LevelEnemy enemyData = Table<LevelEnemy>.Find(GameData.Instance.currentLevel);
                    Debug.Log("++++ +++++" + enemyCopy.Name + "====" + enemyCopy.Hp);
                    enemyData.DebugFeild();
                    enemyCopy.Hp = enemyCopy.HpValue = IsGuided() ? (int)(enemyData.Hp * enemyCopy.HpPercent) : 25;
                    enemyCopy.PunchDefence = (int)(enemyData.PunchDefence * enemyCopy.PunchDefencePercent);
                    enemyCopy.KickDefence = (int)(enemyData.KickDefence * enemyCopy.KickDefencePercent);
                    enemyCopy.AttackValue = (int)(enemyData.Attack * enemyCopy.AttackPercent);
                    if (enemyCopy.isBoss)
                    {
                        // tempIndex keeps the slot, because levelEnemyIndex is incremented before
                        // the nested callbacks run and they would otherwise read the next slot.
                        int tempIndex = levelEnemyIndex;
                        // A boss starts 20 units above its slot and waits 1 s for the GamePanel
                        // boss intro. It then drops in 0.5 s, and landing shakes the screen and
                        // enables attacks.
                        enemyCopy.transform.position = new Vector3(roadPosList[levelEnemyIndex].x, roadPosList[levelEnemyIndex].y + 20, roadPosList[levelEnemyIndex].z);
                        int delay = 0;
                        DOTween.To(() => delay, x => delay = x, 1, 1f).OnComplete(() => {
                            UIMng.GetPanel<GamePanel>().BossComingAnim(() => {
                                enemyCopy.transform.DOMoveY(roadPosList[tempIndex].y, 0.5f).SetEase(Ease.InSine).OnComplete(() => {
                                    ScreenShock();
                                    enemyCopy.animtor.SetBool("walk", false);
                                    player.isCanAttack = true;
                                    SoundControl.Instance.PlaySoundGO(enemyCopy.gameObject, "BOSS落地", 1f);
                                });
                            });
                        });
                    }
                    else
                    {
                        // ID 20 appears in place and enables attacks after 1 s. Other enemies
                        // start 7.5 units to the right and walk in over 1 s with the walk
                        // animation on.
                        if (enemyCopy.ID == 20)
                        {
                            enemyCopy.transform.position = roadPosList[levelEnemyIndex];
                            int delay = 0;
                            DOTween.To(() => delay, x => delay = x, 1, 1f).OnComplete(() => {
                                player.isCanAttack = true;
                            });
                        }
                        else
                        {
                            enemyCopy.transform.position = new Vector3(roadPosList[levelEnemyIndex].x + 7.5f, roadPosList[levelEnemyIndex].y, roadPosList[levelEnemyIndex].z);
                            enemyCopy.transform.DOMoveX(roadPosList[levelEnemyIndex].x, 1f).SetEase(Ease.Linear).OnComplete(() =>
                            {
                                enemyCopy.animtor.SetBool("walk", false);
                                player.isCanAttack = true;
                            });
                            enemyCopy.animtor.SetBool("walk", true);
                        }
                    }
                    levelEnemyIndex++;
                }
                else
                {
                    Debug.Log("不存在该敌人");
                }
            }
        }
    }

    /// <summary>
    /// 创建练习敌人
    /// </summary>
    /// <param name="id"></param>
    public void CreateEnemyExercise(int id)
    {
        // Needs both a prefab and a LevelEnemy row for the given ID, which is 25 from
        // LoadLevelExercise. Only Hp is scaled; defence and attack stay 0.
        BaseEnemy enemyCopy = Instantiate(enemyDic[id]);
        enemyCopy.InitEnemy(new Vector3(7.5f, 1.6f, 0));
        enemy = enemyCopy;
        player.target = enemy.transform;
        LevelEnemy enemyData = Table<LevelEnemy>.Find(id);
        enemyCopy.Hp = enemyCopy.HpValue = (int)(enemyData.Hp * enemyCopy.HpPercent);
        enemyCopy.PunchDefence = 0;
        enemyCopy.KickDefence = 0;
        enemyCopy.AttackValue = 0;
        enemyCopy.animtor.SetBool("walk", false);
        player.isCanAttack = true;
    }

    public void SetSceneBackground()
    {
        // Cycles through backgroundSprites: with 3 sprites the index goes 0, 1, 2, 0. Every
        // renderer gets the same sprite.
        backgroundIndex++;
        if (backgroundIndex >= backgroundSprites.Length)
        {
            backgroundIndex = 0;
        }
        for (int i = 0; i < backgroundRenders.Length; i++)
        {
            backgroundRenders[i].sprite = backgroundSprites[backgroundIndex];
        }
        if (UIMng.IsExistPanel<MainPanel>())
        {
            UIMng.GetPanel<MainPanel>().SetMainBackGround(backgroundIndex);
        }
    }

    /// <summary>
    /// 使用饮品
    /// </summary>
    /// <param name="equipmentDrink"></param>
    public void UserEquipment(DrinkItem equipmentDrink)
    {
        playerEquipmentDrink = equipmentDrink;
        player.equipmentDrink = equipmentDrink;
        player.PlayerInitData();
        GameData.Instance.combTimes = equipmentDrink.CombLenght;
        if (UIMng.IsExistPanel<MainPanel>())
        {
            UIMng.GetPanel<MainPanel>().UpdateComb();
        }
        if (UIMng.IsExistPanel<HousePanel>())
        {
            Debug.Log("----------存在公寓");
            UIMng.GetPanel<HousePanel>().UpdateUseEquipment();
        }
        else
        {
            Debug.Log("----------不存在公寓");
        }
        // GameInit maps usingEquipmentId back to drinkItems[Id - 1], so a drink's Id must match
        // its 1-based position in drinkItems.
        GameData.Instance.usingEquipmentId = equipmentDrink.Id;
        PlayerPrefs.SetInt("UsingEquipment", equipmentDrink.Id);
    }

    /// <summary>
    /// 卸载饮品
    /// </summary>
    public void DestroyUsingEquipment()
    {
        // Does nothing when no drink is equipped. Otherwise it restores the default combTimes of 3
        // and writes -1 to UsingEquipment.
        if (playerEquipmentDrink != null)
        {
            playerEquipmentDrink = null;
            player.equipmentDrink = null;
            player.PlayerInitData();
            GameData.Instance.combTimes = 3;
            if (UIMng.IsExistPanel<MainPanel>())
            {
                UIMng.GetPanel<MainPanel>().UpdateComb();
            }
            if (UIMng.IsExistPanel<HousePanel>())
            {
                UIMng.GetPanel<HousePanel>().UpdateUseEquipment();
            }
            PlayerPrefs.SetInt("UsingEquipment", -1);
        }
    }

    public void PlayerReLife()
    {
        player.Hp = player.HpValue;
        player.transform.position = player.initPos;
        UIMng.GetPanel<GamePanel>().PlayerInfoInit();
    }

    #region GameFlow

    /// <summary>
    /// 获得奖励硬币
    /// </summary>
    /// <param name="num"></param>
    public void GetCoin(int num)
    {
        // Adds to the per-level total, not to coinNum; GetCoin(0) just refreshes the display.
        GameData.Instance.levelCoinNum += num;
        if (UIMng.IsExistPanel<GamePanel>())
        {
            UIMng.GetPanel<GamePanel>().UpdateCoin();
        }
    }

    public void GameFail()
    {
        UIMng.GetPanel<ResultPanel>().GameFail();
    }

    /// <summary>
    /// 游戏过关 -- 可能参数:新技能/硬币/钻石/体力
    /// </summary>
    public void GameSuccess(int coin = 0, int diamond = 0,int newskillindex = -1)
    {
        UIMng.GetPanel<ResultPanel>().GameSuccess(coin,diamond, newskillindex);
    }

    /// <summary>
    /// 屏幕震动
    /// </summary>
    public void ScreenShock()
    {
        // Shakes for 0.2 s with strength 0.4, vibrato 40 and randomness 90; the true argument
        // snaps positions to whole values.
        mainCamera.DOShakePosition(0.2f, 0.4f, 40, 90, true);
    }

    /// <summary>
    /// 是否指引过了
    /// </summary>
    /// <returns></returns>
    public bool IsGuided()
    {
        // A guide step counts as done only when its flag is stored as exactly 1; a missing key
        // reads as 0.
        return PlayerPrefs.GetInt("GuideA", 0) == 1;
    }

    public bool IsGuideB()
    {
        return PlayerPrefs.GetInt("GuideB", 0) == 1;
    }

    public bool IsGuideC()
    {
        return PlayerPrefs.GetInt("GuideC", 0) == 1;
    }

    public bool IsGuideD()
    {
        return PlayerPrefs.GetInt("GuideD", 0) == 1;
    }
    public bool IsGuideE()
    {
        return PlayerPrefs.GetInt("GuideE", 0) == 1;
    }

    public void HideGuide()
    {
        GuideManager.Instance.HideHand();
    }

    #endregion

    public Vector3 UIPos(Vector3 worldpos)
    {
        return uiCamera.WorldToScreenPoint(worldpos);
    }

    public Vector3 GetUIPos(Vector3 targetpos)
    {
        Vector3 uiPos = RectTransformUtility.WorldToScreenPoint(uiCamera, targetpos);
        // The target is projected to screen space with uiCamera and then back onto the uiCanvas
        // plane, giving a world position for UI elements. uiPos is reused as the out parameter.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(uiCanvas, uiPos, uiCamera, out uiPos);
        return uiPos;
    }

    public bool AdObjActive(GameObject adObj)
    {
        // Returns true when the ad object was hidden. 审核包 always hides it. Otherwise it is shown
        // when TJCfg.adOpen is true, or when TJAds.tags is non-null and contains Tag.channel, and
        // hidden in every other case.
        if (packageType == PackageType.审核包)
        {
            adObj.SetActive(false);
            return true;
        }
        else
        {
            if (TJCfg.adOpen == true)
            {
                adObj.SetActive(true);
                return false;
            }
            else
            {
                if (TJAds.tags != null && TJAds.tags.Contains(TJAds.Tag.channel))
                {
                    adObj.SetActive(true);
                    return false;
                }

                adObj.SetActive(false);
                return true;
            }
        }
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveEventListener<GameEvent<int, int>>("attackenemy", AttackEnemyEvent);
        EventDispatcher.RemoveEventListener<GameEvent<int, float, int>>("attacktosky", AttackEnemyToSkyEvent);
        EventDispatcher.RemoveEventListener<GameEvent<int>>("playerhurt", PlayerHurt);
        EventDispatcher.RemoveEventListener<GameEvent<int, Vector3>>("enemydef_atk", DefenseAttackEnemyEvent);
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            //save data
            if (UIMng.IsExistPanel<MainPanel>())
            {
                UIMng.GetPanel<MainPanel>().SaveData();
            }
        }
        else
        {
            //parse data
            if (UIMng.IsExistPanel<MainPanel>())
            {
                UIMng.GetPanel<MainPanel>().ParseData();
            }
        }
    }

    public void NativeShock(float t = 0.05f)
    {
        // No new vibration while the last one is cooling down.
        if (shockCdIns != null)
        {
            return;
        }
        if (vibrator == null)
        {
            vibrator = new Vibrator();
        }
        // t is in seconds and Vibrate takes milliseconds: the default 0.05 becomes 50.
        vibrator.Vibrate((long)(t * 1000));
        shockCdIns = StartCoroutine(ShockCdProcess());
    }

    IEnumerator ShockCdProcess()
    {
        // Waiting one frame before clearing shockCdIns lets at most one vibration start per frame.
        yield return null;
        shockCdIns = null;
    }
}
