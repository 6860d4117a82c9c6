/*
 * Runs the main menu: Awake wires the buttons once, OnEnter refreshes every display from GameData
 * and PlayerPrefs through MainPanelInit, and OnExit and quitting save both timers. Update ticks
 * two timers each frame: an hourly offline-coin counter capped at 80 plus playerLevel, and a
 * 300-second play-count refill capped at 8. Each timer saves its partial seconds with a
 * dash-separated local timestamp, so the matching Init method on the next entry credits the time
 * spent away. Play spends one play count after a jump-and-drive animation, loads the level and
 * opens GamePanel. Level browsing scrolls a strip of preview items placed 200 units apart, built
 * only once.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainPanel : BasePanel
{

    /// <summary>
    /// Filled on the first read of UIMng, so later reads skip UIManager.ins.
    /// </summary>
    private UIManager _uimng;

    public UIManager UIMng
    {
        get
        {
            if (_uimng == null)
            {
                _uimng = UIManager.ins;
            }
            return _uimng;
        }
    }

    /// <summary>
    /// Filled on the first read of GameContrl from GameController.Instance.
    /// </summary>
    private GameController gameController;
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

    public Button factoryBtn;//健身房
    public Button houseBtn;//住房
    public Button restaurantBtn;//食堂
    public Button luckyBtn;//幸运
    public Button playBtn;//开始按钮

    public Button qianDaoBtn;//签到按钮
    public GraphicRaycaster GR;

    [Header("-------------提示标签-----------------")]
    public GameObject shopTipObj;
    /// <summary>
    /// Fetched once in Awake; Update and OnEnter skip all shop work when it is null.
    /// </summary>
    private ShopPanel shopPanel;


    [Header("--------关卡预览  背景显示-----------------")]
    public Image previewImg;
    public Text levelTxt;
    public RectTransform previewRectTrans;
    public RectTransform[] levelItems;
    public Image[] levelStars;
    public List<Image> levelPreviewImgs = new List<Image>();

    /// <summary>
    /// Zero-based strip index of the item for currentLevelData, set while LevelPreviewInit builds
    /// the strip and advanced by UpdateLevelPreview.
    /// </summary>
    private int levelCurPrevew;

    public Image mainBGImg;
    public Sprite[] mainBGSprites;

    [Header("---------开始游戏动画---------------")]
    public Animator uiPlayerAnimtor;
    public RectTransform uiCarRecttrans;
    /// <summary>
    /// Anchored start positions recorded by UIPlayerInit and restored by RevertUIPlayer, so the
    /// start animation can play again.
    /// </summary>
    private Vector3 uiPlayerPos;
    private Vector3 uiCarPos;

    [Header("-------TOP 显示-----------------")]
    public Image combImg;
    public Text coinTxt;
    public Text diamondTxt;
    public Text gameTimesTxt;
    public Text gameTimerTxt;
    public RectTransform combBgRectTrans;
    public RectTransform combSliderTrans;
    public Image[] combItems;

    /// <summary>
    /// Seconds into the current 300-second play-count refill interval.
    /// </summary>
    private float gameTimer;

    [Header("--------离线奖励------------------")]
    public Image offLineSlider;
    public Button offLineBtn;
    public Text offLineTxt;
    public Text offLineTimerTxt;

    [Header("--------设置窗口------------------")]
    public Button settingBtn;


    /// <summary>
    /// Coins waiting to be claimed; after init or a tick this is at most 80 plus playerLevel.
    /// </summary>
    private int offLineCoinNum;
    private float offLineTimer;
    /// <summary>
    /// True once the cap is reached; while it is set, the hourly timer is held at zero.
    /// </summary>
    private bool isOffLineFill;

    /// <summary>
    /// Partial-hour seconds read from PlayerPrefs and added to the time elapsed since the saved
    /// timestamp.
    /// </summary>
    private float offLineTimeData;
    private string offLineTimeDate;
    private System.DateTime offLineDateTime;

    /// <summary>
    /// Saved timestamp string for the play-count refill and its parsed DateTime.
    /// </summary>
    private string gameTimesDate;
    private System.DateTime gameTimesDateTime;


    /// <summary>
    /// Listeners are added here, once per instance, so repeated OnEnter calls do not add duplicate
    /// handlers.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        factoryBtn.onClick.AddListener(FactoryBtnClick);
        houseBtn.onClick.AddListener(HouseBtnClick);
        restaurantBtn.onClick.AddListener(RestaurantBtnClick);
        luckyBtn.onClick.AddListener(LuckBtnClick);
        playBtn.onClick.AddListener(PlayBtnClick);

        settingBtn.onClick.AddListener(SettingBtnClick);

        qianDaoBtn.onClick.AddListener(QianDaoBtnClick);

        offLineBtn.onClick.AddListener(OffLineBtnClick);

        shopPanel = UIMng.GetPanel<ShopPanel>();

        // Runs before any animation has moved the figure or the car, so their recorded start
        // positions are the scene's own.
        UIPlayerInit();
    }



    // Start is called before the first frame update
    void Start()
    {
        // Set once, when Start runs: each facility button stays disabled until its guide check
        // returns true.
        if (!GameContrl.IsGuideB())
        {
            factoryBtn.interactable = false;
        }
        else
        {
            factoryBtn.interactable = true;
        }

        if (!GameContrl.IsGuideC())
        {
            restaurantBtn.interactable = false;
        }
        else
        {
            restaurantBtn.interactable = true;
        }

    }


    // Update is called once per frame
    void Update()
    {
        // Both timers advance only while this component is active and enabled, because Unity calls
        // Update only then.
        OffLineRewardTimer();
        GameTimesTimer();
        if (shopPanel != null)
        {
            // Lets the shop advance its free-draw timer while the main panel is showing.
            shopPanel.FreeTimer();
            //判断是否有免费次数
            if (shopPanel.IsFreeLuckyDraw() && GameContrl.IsGuideC())
            {
                // The tip shows only when a free draw is available and IsGuideC is true; the
                // activeInHierarchy checks avoid calling SetActive every frame when nothing
                // changed.
                if (!shopTipObj.activeInHierarchy)
                {
                    shopTipObj.SetActive(true);
                }
            }
            else
            {
                if (shopTipObj.activeInHierarchy)
                {
                    shopTipObj.SetActive(false);
                }
            }
        }


    }

    public override void OnEnter()
    {
        // Displays are refreshed before the object is activated.
        MainPanelInit();
        if (shopPanel != null)
        {
            shopPanel.GetFreeTime();
        }
        gameObject.SetActive(true);
        GameContrl.HideGuide();
        // A guide starts only when the player is viewing their furthest unlocked level and that
        // level is 2 or 3, e.g. level 2 with IsGuideB false calls GuidePlayer(1) on the factory
        // button.
        if (GameData.Instance.currentLevel == GameData.Instance.currentLevelData && GameData.Instance.currentLevel == 2 && !GameContrl.IsGuideB())
        {
            GuidePlayer(1);
        }
        if (GameData.Instance.currentLevel == GameData.Instance.currentLevelData && GameData.Instance.currentLevel == 3 && !GameContrl.IsGuideC())
        {
            GuidePlayer(2);
        }

    }

    public override void OnExit()
    {
        // Saving with the current time lets the next init credit the time spent away from this
        // panel.
        SaveOffLineData();
        SaveGameTimesData();
        gameObject.SetActive(false);
        SoundControl.Instance.StopBG();
    }


    /// <summary>
    /// 主界面初始化
    /// </summary>
    private void MainPanelInit()
    {
        // Re-enables the input that PlayBtnClick switched off for its animation.
        playBtn.interactable = true;
        GR.enabled = true;
        if (CG != null)
        {
            CG.blocksRaycasts = true;
        }
        // Both inits run before UpdateCoinDiamond, so the shown play count includes refills earned
        // while away.
        OffLineRewardInit();
        GameTimesInit();
        UpdateCoinDiamond();
        UpdateComb();
        LoadPreviewLevel();
        GameContrl.SetSceneBackground();
        SettingPanelInit();
        // Puts the figure and car back after a previous start animation moved or hid them.
        RevertUIPlayer();
    }


    /// <summary>
    /// 健身房按钮
    /// </summary>
    public void FactoryBtnClick()
    {
        UIMng.GetPanel<GymPanel>().OnEnter();
        SoundControl.Instance.PlaySoundUI("UI点击");
    }

    /// <summary>
    /// 住房
    /// </summary>
    public void HouseBtnClick()
    {
        UIMng.GetPanel<HousePanel>().OnEnter();
        SoundControl.Instance.PlaySoundUI("UI点击");
    }

    /// <summary>
    /// 食堂按钮
    /// </summary>
    public void RestaurantBtnClick()
    {
        UIMng.GetPanel<ShopPanel>().OnEnter();
        SoundControl.Instance.PlaySoundUI("UI点击");
    }

    /// <summary>
    /// 幸运按钮
    /// </summary>
    public void LuckBtnClick()
    {
        UIMng.GetPanel<LuckyPanel>().OnEnter();
        SoundControl.Instance.PlaySoundUI("UI点击");
    }

    private void SettingBtnClick()
    {

        UIMng.GetPanel<SettingPanel>().DisplaySettingPanel();
        SoundControl.Instance.PlaySoundUI("UI点击");
    }

    /// <summary>
    /// 开始游戏按钮
    /// </summary>
    public void PlayBtnClick()
    {
        // Needs at least one play count; with zero, only a tip is shown.
        if (GameData.Instance.gameTimes > 0)
        {
            SoundControl.Instance.PlaySoundUI("UI开始");
            // Switching off the button and GR keeps further clicks out while the animation runs;
            // MainPanelInit turns them back on.
            playBtn.interactable = false;

            CG.blocksRaycasts = false;
            GR.enabled = false;
            StartGameAnim(()
                => {
                // Runs after the car has driven off; the level loads first, then the 0.2-second
                // tween serves only as a delay before GamePanel opens.
                GameController.Instance.LoadLevel(GameData.Instance.currentLevel);
                int i = 0;
                DOTween.To(() => i, x => i = x, 1, 0.2f).OnComplete(() =>
                {
                    UIMng.GetPanel<GamePanel>().OnEnter();
                });

                // Spending from a full count of 8 restarts the refill interval, so the first
                // refill comes a full 300 seconds later.
                if (GameData.Instance.gameTimes == 8)
                {
                    gameTimer = 0f;
                }
                GameData.Instance.gameTimes -= 1;

                UpdateCoinDiamond();
                // Saved right away so the spent count persists.
                SaveGameTimesData();

            });
            AdManager.Event("start_game", "", "");
            // LevelStart is reported only for levels above 20.
            if (GameData.Instance.currentLevel > 20)
            {
                AdManager.LevelStart("Level" + GameData.Instance.currentLevel);

            }
        }
        else
        {
            SoundControl.Instance.PlaySoundUI("UI点击");
            ToolManager.Instance.ShowTip("体力不足");
        }

    }

    /// <summary>
    /// 上一关按钮
    /// </summary>
    public void LastLevelBtnClick()
    {
        // Wraps around: going back from level 1 selects TotalLevelNum.
        if (GameData.Instance.currentLevel > 1)
        {
            GameData.Instance.currentLevel--;
        }
        else
        {
            GameData.Instance.currentLevel = GameData.Instance.TotalLevelNum;
        }
        // Play is allowed only up to currentLevelData; e.g. with currentLevelData 5, browsing to
        // level 6 disables it.
        if (GameData.Instance.currentLevel <= GameData.Instance.currentLevelData)
        {
            playBtn.interactable = true;
        }
        else
        {
            playBtn.interactable = false;
        }
        LoadPreviewLevel();
        SoundControl.Instance.PlaySoundUI("UI选关");
    }

    /// <summary>
    /// 下一关按钮
    /// </summary>
    public void NextLevelBtnClick()
    {
        // Wraps around: going forward from TotalLevelNum selects level 1.
        if (GameData.Instance.currentLevel < GameData.Instance.TotalLevelNum)
        {
            GameData.Instance.currentLevel++;
        }
        else
        {
            GameData.Instance.currentLevel = 1;
        }
        if (GameData.Instance.currentLevel <= GameData.Instance.currentLevelData)
        {
            playBtn.interactable = true;
        }
        else
        {
            playBtn.interactable = false;
        }
        LoadPreviewLevel();
        SoundControl.Instance.PlaySoundUI("UI选关");
    }

    public void QianDaoBtnClick()
    {
        AdManager.Instance.qiandaoScript.QiandaoBtnClick();
        SoundControl.Instance.PlaySoundUI("UI点击");

    }

    /// <summary>
    /// 离线奖励领取按钮
    /// </summary>
    public void OffLineBtnClick()
    {
        // With no stored coins, nothing is credited and a tip shows instead.
        if (offLineCoinNum > 0)
        {
            GameController.Instance.UpdateCoin(offLineCoinNum);
            offLineCoinNum = 0;
            offLineTimeData = offLineTimer;
            offLineTxt.text = "0";
            // If the cap had been reached, clearing the flag and timer restarts hourly accrual;
            // without this, OffLineRewardTimer would keep the timer frozen.
            if (isOffLineFill)
            {
                offLineTimer = 0f;
                isOffLineFill = false;
            }
            // Saved immediately so the next init does not restore the claimed coins.
            SaveOffLineData();

            ToolManager.Instance.GetCoinUIEffect(offLineSlider.transform.position, 15);
            AdManager.Event("offline_gold", "", "");
        }
        else
        {
            ToolManager.Instance.ShowTip("无金币可领取");
        }
        SoundControl.Instance.PlaySoundUI("UI点击");
    }

    /// <summary>
    /// 加载预览关卡
    /// </summary>
    private void LoadPreviewLevel()
    {
        // Enemy10 from the level's table row is the key into levelBossDic for the preview sprite.
        int bossIndex = Table<LevelData>.Find(GameData.Instance.currentLevel).Enemy10;
        previewImg.sprite = GameController.Instance.levelBossDic[bossIndex];
        levelTxt.text = "第" + GameData.Instance.currentLevel + "关";
        // Strip items sit at x = i * 200, so moving to -(level - 1) * 200 brings the current
        // level's item to the origin; e.g. level 4 scrolls to -600 over 0.2 seconds.
        previewRectTrans.DOAnchorPosX(-(GameData.Instance.currentLevel - 1) * 200, 0.2f);
        // Builds the strip only on the first call.
        LevelPreviewInit();
        ShowLevelStars();
    }

    /// <summary>
    /// 显示关卡结束评分
    /// </summary>
    private void ShowLevelStars()
    {
        // Stars are read from the key "Level" plus the number, defaulting to 0; a saved 2 enables
        // indices 0 and 1 and disables the rest.
        int starNum = PlayerPrefs.GetInt("Level" + GameData.Instance.currentLevel, 0);
        for (int i = 0; i < levelStars.Length; i++)
        {
            if (i + 1 <= starNum)
            {
                levelStars[i].enabled = true;
            }
            else
            {
                levelStars[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// 更新金币钻石 显示
    /// </summary>
    public void UpdateCoinDiamond()
    {
        coinTxt.text = GameData.Instance.coinNum.ToString();
        diamondTxt.text = GameData.Instance.diamondNum.ToString();
        // Shown against 8, the cap both play-count timers use.
        gameTimesTxt.text = GameData.Instance.gameTimes.ToString() + "/8";
    }

    /// <summary>
    /// 离线奖励计时器
    /// </summary>
    private void OffLineRewardTimer()
    {
        // Counts only while below the cap.
        if (!isOffLineFill)
        {
            offLineTimer += Time.deltaTime;
            // Each full hour adds 20 plus playerLevel coins, e.g. 25 at player level 5.
            if (offLineTimer >= 3600f)
            {
                offLineTimer = 0f;
                offLineCoinNum += 20 + GameData.Instance.playerLevel;
            }
            // The cap is 80 plus playerLevel; at level 5 three hours give 75, and a fourth gives
            // 100, which is clamped to 85 and marks the counter full.
            if (offLineCoinNum >= 80 + GameData.Instance.playerLevel)
            {
                offLineCoinNum = 80 + GameData.Instance.playerLevel;
                isOffLineFill = true;
                offLineSlider.fillAmount = 1f;
            }
            else
            {
                // The fill shows progress through the current hour.
                offLineSlider.fillAmount = offLineTimer / 3600f;
            }
            offLineTxt.text = offLineCoinNum.ToString();
            // Countdown to the next hour as mm:ss; e.g. a timer of 3000 leaves 600 seconds, shown
            // as 10:00.
            float showTimer = 3600f - offLineTimer;
            offLineTimerTxt.text = string.Format("{0:D2}:{1:D2}", (int)(showTimer / 60), (int)(showTimer % 60));
        }
        else
        {
            offLineTimer = 0f;
            offLineSlider.fillAmount = 1f;
        }

    }

    /// <summary>
    /// 离线奖励初始化 存储数据
    /// </summary>
    private void OffLineRewardInit()
    {
        // Restores the saved coins and partial-hour seconds, then credits whole hours elapsed
        // since the saved timestamp.
        offLineCoinNum = PlayerPrefs.GetInt("OffLineCoin", 0);
        offLineTimeData = PlayerPrefs.GetFloat("OffLineTime", 0f);
        offLineTimeDate = PlayerPrefs.GetString("OffLineDate", "");
        double offLineHour = 0;
        // An empty saved date means nothing has been saved yet, so the timer starts from zero.
        if (offLineTimeDate != "")
        {
            string[] dateStrArray = offLineTimeDate.Split('-');
            // Splits the six fields SaveOffLineData writes: year, month, day, hour, minute and
            // second; int.Parse throws on a field that is not a number.
            offLineDateTime = new System.DateTime(int.Parse(dateStrArray[0]), int.Parse(dateStrArray[1]), int.Parse(dateStrArray[2]), int.Parse(dateStrArray[3]), int.Parse(dateStrArray[4]), int.Parse(dateStrArray[5]));
            System.TimeSpan ts = System.DateTime.Now - offLineDateTime;
            // Saved partial seconds count toward the elapsed time, e.g. 1800 saved plus 5400 away
            // gives 7200 seconds, which is 2 hours.
            double seconds = ts.TotalSeconds + offLineTimeData;
            offLineHour = seconds / 3600;
            // Four hours or more are clamped to 4 and the counter is marked full.
            if (offLineHour >= 4)
            {
                offLineHour = 4;
                isOffLineFill = true;
                offLineSlider.fillAmount = 1f;
            }
            else
            {
                // The leftover part of an hour carries into the running timer.
                offLineTimer = (float)(seconds % 3600);
                isOffLineFill = false;
            }
        }
        else
        {
            offLineTimer = 0f;
            isOffLineFill = false;
        }
        // Only whole hours pay out: 2.5 hours at player level 10 add 2 * 30 = 60 coins, and the
        // half hour stays in offLineTimer.
        offLineCoinNum += ((int)offLineHour) * (20 + GameData.Instance.playerLevel);
        // E.g. 70 saved plus 60 earned at player level 10 is clamped to 90.
        offLineCoinNum = Mathf.Clamp(offLineCoinNum, 0, 80 + GameData.Instance.playerLevel);
        offLineTxt.text = offLineCoinNum.ToString();
    }

    /// <summary>
    /// 存储离线奖励的数据
    /// </summary>
    private void SaveOffLineData()
    {
        // The timestamp uses local time with no zero padding, in the dash-separated form that
        // OffLineRewardInit splits.
        PlayerPrefs.SetInt("OffLineCoin", offLineCoinNum);
        PlayerPrefs.SetFloat("OffLineTime", offLineTimer);
        PlayerPrefs.SetString("OffLineDate", System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + "-" +
            System.DateTime.Now.Hour + "-" + System.DateTime.Now.Minute + "-" + System.DateTime.Now.Second);
    }







    /// <summary>
    /// 体力计时器
    /// </summary>
    private void GameTimesTimer()
    {
        // Refills run only while fewer than 8 play counts remain; each 300 seconds adds one.
        if (GameData.Instance.gameTimes < 8)
        {
            gameTimer += Time.deltaTime;
            if (gameTimer >= 300f)
            {
                gameTimer = 0f;
                GameData.Instance.gameTimes++;
                GameContrl.UpdateGameTimes();
            }
            // E.g. a gameTimer of 45 leaves 255 seconds, shown as 04:15.
            float showTimer = 300f - gameTimer;
            gameTimerTxt.text = string.Format("{0:D2}:{1:D2}", (int)(showTimer / 60), (int)(showTimer % 60));
        }
        else
        {
            // At full count the timer is held at zero and the countdown text is cleared.
            gameTimer = 0f;
            gameTimerTxt.text = "";
        }
    }

    /// <summary>
    /// 体力数据初始化
    /// </summary>
    private void GameTimesInit()
    {
        // Restores the seconds already spent in the current refill interval.
        gameTimer = PlayerPrefs.GetFloat("GameTimesTime", 0f);
        gameTimesDate = PlayerPrefs.GetString("GameTimesDate", "");
        if (gameTimesDate != "")
        {
            string[] gameTimesDateTimeArray = gameTimesDate.Split('-');
            gameTimesDateTime = new System.DateTime(int.Parse(gameTimesDateTimeArray[0]), int.Parse(gameTimesDateTimeArray[1]), int.Parse(gameTimesDateTimeArray[2]), int.Parse(gameTimesDateTimeArray[3]), int.Parse(gameTimesDateTimeArray[4]), int.Parse(gameTimesDateTimeArray[5]));
            System.TimeSpan ts = System.DateTime.Now - gameTimesDateTime;
            // E.g. 100 saved plus 1000 away gives 1100 seconds: 3 refills, with 200 seconds
            // carried into the timer.
            double offLineTime = ts.TotalSeconds + gameTimer;
            int offLineGameTimes = (int)(offLineTime / 300);//离线状态下 增加的游戏次数
            // At most 8 refills are credited, however long the player was away.
            offLineGameTimes = Mathf.Clamp(offLineGameTimes, 0, 8);
            GameData.Instance.gameTimes += offLineGameTimes;
            // The total is held at 8, and a full count needs no running timer.
            if (GameData.Instance.gameTimes >= 8)
            {
                GameData.Instance.gameTimes = 8;
                gameTimer = 0f;
                gameTimerTxt.text = "";
            }
            else
            {
                gameTimer = (float)(offLineTime % 300);
            }

        }
        else
        {
            gameTimer = 0f;
            gameTimerTxt.text = "";
        }


    }








    /// <summary>
    /// 存储体力数据的数据
    /// </summary>
    private void SaveGameTimesData()
    {
        // Saves the partial interval, the current local time in the same dash form, and the count
        // itself.
        PlayerPrefs.SetFloat("GameTimesTime", gameTimer);
        PlayerPrefs.SetString("GameTimesDate",
            System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + "-" +
            System.DateTime.Now.Hour + "-" + System.DateTime.Now.Minute + "-" + System.DateTime.Now.Second);
        PlayerPrefs.SetInt("GameTimes", GameData.Instance.gameTimes);
    }

    /// <summary>
    /// 连击数量 UI初始化
    /// </summary>
    public void UpdateComb()
    {
        combImg.fillAmount = 1f;
        // Width grows by 70 per combTimes, e.g. 3 gives 210.
        combBgRectTrans.sizeDelta = new Vector2(70 * GameData.Instance.combTimes, combBgRectTrans.sizeDelta.y);
        combSliderTrans.sizeDelta = new Vector2(70 * GameData.Instance.combTimes, combSliderTrans.sizeDelta.y);
        // The first combTimes items are shown and the rest hidden.
        for (int i = 0; i < combItems.Length; i++)
        {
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


    /// <summary>
    /// 刷新连击数量
    /// </summary>
    public void UpdateCombTimes(int combnum)
    {


    }

    /// <summary>
    /// 关卡预览初始化
    /// </summary>
    private void LevelPreviewInit()
    {
        // Builds only while the list is empty, so later calls reuse the strip.
        if (levelPreviewImgs.Count == 0)
        {
            for (int i = 0; i < GameData.Instance.TotalLevelNum; i++)
            {
                RectTransform item = null;
                // Every fifth level (5, 10, ...) uses the boss template levelItems[3]; the others
                // use [0] when passed, [1] when current and [2] when locked.
                if ((i + 1) % 5 == 0)
                {
                    item = Instantiate(levelItems[3], previewRectTrans);
                    if (i + 1 == GameData.Instance.currentLevelData)
                    {
                        levelCurPrevew = i;
                    }
                    // The boss skill is active for levels from currentLevelData up to below 35 and
                    // gets level / 5, e.g. level 10 passes 2.
                    if (i + 1 >= GameData.Instance.currentLevelData && i + 1 < 35)
                    {
                        item.GetComponent<BossPreview>().ActiveSkill((i + 1) / 5);
                    }
                    else
                    {
                        item.GetComponent<BossPreview>().InActiveSkill();
                    }

                }
                else
                {
                    if (i + 1 < GameData.Instance.currentLevelData)
                    {
                        item = Instantiate(levelItems[0], previewRectTrans);
                    }
                    else if (i + 1 == GameData.Instance.currentLevelData)
                    {
                        item = Instantiate(levelItems[1], previewRectTrans);
                        levelCurPrevew = i;
                    }
                    else if (i + 1 > GameData.Instance.currentLevelData)
                    {
                        item = Instantiate(levelItems[2], previewRectTrans);
                    }
                }

                // The x = i * 200 spacing matches the scroll in LoadPreviewLevel.
                item.anchoredPosition = new Vector2(i * 200, 0f);
                item.gameObject.SetActive(true);
                // Items are added in order, so list index i belongs to level i + 1.
                levelPreviewImgs.Add(item.GetComponent<Image>());
            }
        }

    }

    /// <summary>
    /// 更新关卡预览
    /// </summary>
    public void UpdateLevelPreview()
    {
        Debug.Log("--------更新关卡图标----------:" + levelCurPrevew);
        // A non-boss current item takes the passed sprite; a boss item refreshes its skill state
        // instead.
        if ((levelCurPrevew + 1) % 5 != 0)
        {
            levelPreviewImgs[levelCurPrevew].sprite = levelItems[0].GetComponent<Image>().sprite;
        }
        else
        {
            if (levelCurPrevew + 1 >= GameData.Instance.currentLevelData && levelCurPrevew + 1 < 35)
            {
                levelPreviewImgs[levelCurPrevew].GetComponent<BossPreview>().ActiveSkill((levelCurPrevew + 1) / 5);
            }
            else
            {
                levelPreviewImgs[levelCurPrevew].GetComponent<BossPreview>().InActiveSkill();
            }


        }
        // Advances to the next level; e.g. from index 3 (level 4) to index 4, a boss item, so no
        // sprite is swapped.
        if (levelCurPrevew < GameData.Instance.TotalLevelNum)
        {
            levelCurPrevew++;
            if ((levelCurPrevew + 1) % 5 != 0)
            {
                // Bounds check before indexing, because the advance can reach TotalLevelNum.
                if (levelCurPrevew < GameData.Instance.TotalLevelNum)
                {
                    levelPreviewImgs[levelCurPrevew].sprite = levelItems[1].GetComponent<Image>().sprite;
                }

            }
        }



    }

    public void SetMainBackGround(int bgIndex)
    {
        // bgIndex has to fall within mainBGSprites.
        mainBGImg.sprite = mainBGSprites[bgIndex];
    }

    /// <summary>
    /// 设置界面初始化
    /// </summary>
    private void SettingPanelInit()
    {
        // Mutes audio when SoundOpen is false and unmutes it otherwise.
        if (SoundControl.Instance.SoundOpen)
        {
            SoundControl.Instance.AudioMute(false);
        }
        else
        {
            SoundControl.Instance.AudioMute(true);
        }
    }

    /// <summary>
    /// 开始游戏动画
    /// </summary>
    private void StartGameAnim(System.Action act = null)
    {
        // The figure jumps onto the car in 0.3333 seconds and is hidden, the car drives to x =
        // 1050 in 0.5 seconds, and only then does act run; act may be null.
        uiPlayerAnimtor.SetTrigger("jump");
        uiPlayerAnimtor.transform.DOJump(uiCarRecttrans.position, 1f, 1, 0.3333f).OnComplete(() =>
        {
            uiPlayerAnimtor.gameObject.SetActive(false);
            uiCarRecttrans.DOAnchorPosX(1050f, 0.5f).OnComplete(() =>
            {
                act?.Invoke();
            });
        });


    }

    private void RevertUIPlayer()
    {
        // Undoes StartGameAnim using the positions UIPlayerInit recorded, and reactivates the
        // hidden figure.
        uiPlayerAnimtor.GetComponent<RectTransform>().anchoredPosition = uiPlayerPos;
        uiCarRecttrans.anchoredPosition = uiCarPos;
        uiPlayerAnimtor.SetTrigger("idle");
        uiPlayerAnimtor.gameObject.SetActive(true);
    }

    /// <summary>
    /// UI小人数据初始化
    /// </summary>
    private void UIPlayerInit()
    {
        // Must run before any animation moves these objects, which is why Awake calls it.
        uiPlayerPos = uiPlayerAnimtor.GetComponent<RectTransform>().anchoredPosition;
        uiCarPos = uiCarRecttrans.anchoredPosition;
        Debug.Log("----------------------:" + uiPlayerPos + "[]:" + uiCarPos);
        uiPlayerAnimtor.SetTrigger("jump");
        uiPlayerAnimtor.SetTrigger("idle");
    }



    private void OnApplicationQuit()
    {
        // Saves both timers so time away after quitting is credited on the next init.
        SaveOffLineData();
        SaveGameTimesData();
    }

    /// <summary>
    ///  保存游戏数据
    /// </summary>
    /// 
    public void SaveData()
    {
        SaveOffLineData();
        SaveGameTimesData();
    }
    /// <summary>
    /// 解析游戏数据
    /// </summary>
    public void ParseData()
    {
        // Re-reads both saved timers, crediting elapsed time, and refreshes the top bar.
        OffLineRewardInit();
        GameTimesInit();
        UpdateCoinDiamond();
    }

    public void GuidePlayer(int step)
    {
        // Step 1 points the guide at the factory button and step 2 at the restaurant button; any
        // other value does nothing.
        switch (step)
        {
            case 1:
                GuideManager.Instance.GuidePropertyLevelUp(factoryBtn, "升级属性", factoryBtn.transform.position);
                break;
            case 2:
                GuideManager.Instance.GuidePropertyLevelUp(restaurantBtn, "抽取装备", restaurantBtn.transform.position);
                break;


        }
    }

}
