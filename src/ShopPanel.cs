/*
 * Runs the vending-machine shop panel. Each coin or diamond draw picks a drink by weighted tiers,
 * plays a machine shake and drop animation, then shows a reward popup that grants the drink and
 * offers detail, confirm or an ad-paid redraw. Free draws are tracked by two flags and two target
 * times kept in PlayerPrefs: GetFreeTime loads them, FreeTimer counts them down, and a free click
 * clears the flag and writes a new target. The close and draw buttons stay locked from a draw's
 * start until its popup appears, and the redraw handler relies on that lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : BasePanel
{
    /// <summary>
    /// Filled from GameController.Instance on the first read of GameControl and reused after that.
    /// </summary>
    private GameController gameController;
    public GameController GameControl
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

    #region 饮料机器显示

    public Transform machineTrans;
    
    [Header("--------饮料显示--------")]
    public Transform drinkParent;
    /// <summary>
    /// Pool indexed by LuckReward, which picks up to index 22, so it needs at least 23 entries; the
    /// shelf shuffle also needs at least 8.
    /// </summary>
    public DrinkItem[] drinkItems;
    /// <summary>
    /// UpdateDrinkList writes the first 8 of these images, so the array needs at least that many.
    /// </summary>
    public Image[] DrinkImgs;

    #endregion

    [Header("----------饮料抽取----------")]
    public Button freeBtn;

    public Button DiamondBtn;

    public GameObject freeCoinObj;
    public GameObject coinObj;

    public GameObject freeDiaObj;
    public GameObject diaObj;

    /// <summary>
    /// Drop sprites for coin and diamond draws. BuyDrink sets their sprite, and MachineAnim slides
    /// one of them from y 181 down to -4.
    /// </summary>
    public RectTransform normalDrink;
    public RectTransform bestDrink;

    #region 指针动画

    [Header("----------其  他----------")]
    public Button closeBtn;

    public Transform[] drinkPoints;

    public Image drinkPointer;
    private Vector3[] drinkPointerPos;
    
    /// <summary>
    /// Built once by PointerAnim and kept alive for replay; OnExit pauses it, so OnEnter must have
    /// run before OnExit.
    /// </summary>
    private Sequence pointerSequence;

    private int pointerIndex;
    private int drinkIndex;

    #endregion

    #region 计时器

    [Header("----------计时器----------")]
    public GameObject freeTimerObj;
    public GameObject diaTimerObj;

    public Image freeSlider;
    public Image diaSlider;

    public Text freeTimerTxt;
    public Text diamondTimerTxt;

    public float freeCoinCd = 15f;
    public float freeDiaCd = 30f;

    /// <summary>
    /// Holds a target time as year, month, day, hour, minute and second joined by '-', as
    /// RecordFreeTime writes it and GetFreeTime splits it; empty means GetFreeTime must read it
    /// from PlayerPrefs.
    /// </summary>
    private string TargetFreeTimeStr = "";
    private string TargetDiaTimeStr = "";

    private DateTime TargetFreeTime;
    private TimeSpan freeDelatTimer;

    private DateTime TargetDiaTime;
    private TimeSpan diaDelatTimer;

    /// <summary>
    /// Currency of the last draw, 1 for coins and 2 for diamonds; the redraw repeats this type.
    /// </summary>
    private int luckDrawType = 1;

    /// <summary>
    /// True while a free draw of that currency is available. GetFreeTime loads it, FreeTimer sets
    /// it again when the target passes, and RecordFreeTime clears it.
    /// </summary>
    private bool isFreeCoin;
    private bool isFreeDia;

    #endregion

    #region 获得窗口

    [Header("---------获得窗口---------")]
    public Transform getPanelTrans;

    public Transform getPanel;
    public Image getRewardImg;

    public Image[] getRewardStars;

    public Button getDetailBtn;
    public Button getSureBtn;
    public Button getRePumpBtn;
    #endregion

    /// <summary>
    /// Wires all six buttons once and hides the panel until it is opened.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        closeBtn.onClick.AddListener(CloseBtnClick);
        freeBtn.onClick.AddListener(CoinBtnClick);
        DiamondBtn.onClick.AddListener(DiaBtnClick);

        getDetailBtn.onClick.AddListener(GetDetailBtnClick);
        getSureBtn.onClick.AddListener(GetSureBtnClick);
        getRePumpBtn.onClick.AddListener(GetRePumpBtnClick);
        gameObject.SetActive(false);
    }

    void Start()
    {
    }


    // Update is called once per frame
    void Update()
    {
    }


    /// <summary>
    /// Each branch writes the label and bar from the span stored on the previous call, then
    /// recomputes the span from the target time. Once now passes the target, it flips to the free
    /// state.
    /// </summary>
    public void FreeTimer()
    {
        if (!isFreeCoin)
        {
            freeTimerTxt.text = freeDelatTimer.Hours + "小时" + freeDelatTimer.Minutes + "分钟后免费";

            // The bar drains toward 0 as the wait ends: 600 s left of the 1200 s (20 minute) coin
            // cooldown gives 0.5.
            freeSlider.fillAmount = ((float) freeDelatTimer.TotalSeconds / 1200f);

            freeDelatTimer = TargetFreeTime - DateTime.Now;

            // Only the flag and buttons change here; nothing is written to PlayerPrefs, and
            // GetFreeTime reaches the same state from the stored target on the next load.
            if (DateTime.Now.CompareTo(TargetFreeTime) > 0)
            {
                isFreeCoin = true;
                freeTimerObj.SetActive(false);
                freeCoinObj.SetActive(true);
                coinObj.SetActive(false);
            }
        }

        if (!isFreeDia)
        {
            diamondTimerTxt.text = diaDelatTimer.Hours + "小时" + diaDelatTimer.Minutes + "分钟后免费";

            // Uses TotalMinutes over 360, the 6-hour diamond cooldown: 90 minutes left gives 0.25.
            diaSlider.fillAmount = ((float) diaDelatTimer.TotalMinutes / 360f);


            diaDelatTimer = TargetDiaTime - DateTime.Now;

            if (DateTime.Now.CompareTo(TargetDiaTime) > 0)
            {
                isFreeDia = true;
                diaTimerObj.SetActive(false);
                freeDiaObj.SetActive(true);
                diaObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// True when either currency has a free draw waiting.
    /// </summary>
    public bool IsFreeLuckyDraw()
    {
        return isFreeCoin || isFreeDia;
    }

    /// <summary>
    /// Reshuffles the shelf, resumes or builds the pointer loop and raises both drops before the
    /// panel opens. The shelf pop-in and the first guide step run only in the OnStart callback, the
    /// guide only when currentLevel equals currentLevelData and is 3 and IsGuideC is false.
    /// </summary>
    public override void OnEnter()
    {
        UpdateDrinkList();

        PointerAnim();

        InitDrinkPos();

        OnStart(() =>
        {
            StartCoroutine(DrinkAnim());

            if (GameData.Instance.currentLevel == GameData.Instance.currentLevelData && GameData.Instance.currentLevel == 3)
            {
                if (!GameControl.IsGuideC())
                {
                    GuidePlayer(1);
                }
            }
        });
    }

    public override void OnExit()
    {
        // Pauses rather than kills the loop, so the next PointerAnim can resume the same sequence.
        pointerSequence.Pause();

        OnEnd();
    }

    #region 按钮

    public void CloseBtnClick()
    {
        OnExit();
        SoundControl.Instance.PlaySoundUI("UI点击");
    }

    /// <summary>
    /// Handles both the free and the 200-coin paid draw. Either path locks the close button until
    /// DisplayGetPanel unlocks it.
    /// </summary>
    public void CoinBtnClick()
    {
        luckDrawType = 1;

        if (isFreeCoin)
        {
            closeBtn.interactable = false;
            PlayerPrefs.SetInt("IsFreeCoin", 0);
            // RecordFreeTime acts only while isFreeCoin is still true, so it must run before
            // anything clears the flag.
            RecordFreeTime(1);

            freeTimerObj.SetActive(true);

            Debug.Log("金币免费-领取");

            BuyDrink(1);

            MachineAnim(1);

            freeCoinObj.SetActive(false);
            coinObj.SetActive(true);

            SoundControl.Instance.PlaySoundUI("贩卖机投币");
        }
        else
        {
            // While IsGuideC is false, the draw goes ahead even below 200 coins.
            if (GameData.Instance.coinNum >= 200 || !GameControl.IsGuideC())
            {
                GameController.Instance.UpdateCoin(-200);

                closeBtn.interactable = false;
                Debug.Log("金币购买-领取");

                BuyDrink(1);

                MachineAnim(1);
            }
            else
            {
                ToolManager.Instance.ShowTip("金币不足");
            }
        }

        // Runs whether or not a draw happened, moving the guide to its detail-button step.
        if (!GameControl.IsGuideC())
        {
            GameControl.HideGuide();
            GuidePlayer(2);
        }
        // Logged on every click, including refused ones.
        AdManager.Event("gold_draw");
    }

    /// <summary>
    /// Follows the same flow as CoinBtnClick, with a 6-hour free wait. The paid path needs 200
    /// diamonds and has no guide exception.
    /// </summary>
    public void DiaBtnClick()
    {
        luckDrawType = 2;

        if (isFreeDia)
        {
            closeBtn.interactable = false;
            
            PlayerPrefs.SetInt("IsFreeDia", 0);
            RecordFreeTime(2);
            diaTimerObj.SetActive(true);
            Debug.Log("钻石免费-领取");
            
            BuyDrink(2);

            MachineAnim(2);

            freeDiaObj.SetActive(false);
            diaObj.SetActive(true);

            SoundControl.Instance.PlaySoundUI("贩卖机投币");
        }
        else
        {
            if (GameData.Instance.diamondNum >= 200)
            {
                GameController.Instance.UpdateDiamond(-200);
                closeBtn.interactable = false;
                Debug.Log("钻石购买-领取");

                BuyDrink(2);

                MachineAnim(2);
            }
            else
            {
                ToolManager.Instance.ShowTip("钻石不足");
            }
        }
        AdManager.Event("dia_draw");
    }

    #endregion

    /// <summary>
    /// Last drink drawn. BuyDrink sets it before the animation, and the popup, detail and redraw
    /// handlers read it.
    /// </summary>
    DrinkItem rewardDrink;

    #region 领取界面按钮事件

    //详情
    public void GetDetailBtnClick()
    {
        // Opens details for the drink from the latest draw; during the guide the marker is hidden
        // after this.
        UIManager.ins.GetPanel<DetailPanel>().Display(rewardDrink);

        SoundControl.Instance.PlaySoundUI("UI点击");

        if (!GameControl.IsGuideC())
        {
            GameControl.HideGuide();
        }
    }

    //确定
    public void GetSureBtnClick()
    {
        // Only closes the popup, because the drink was already granted in DisplayGetPanel.
        InDisplayGetPanel();
        SoundControl.Instance.PlaySoundUI("UI点击");
    }

    //重抽
    public void GetRePumpBtnClick()
    {
        // The reward callback takes back the drink it just granted once the redraw has gone ahead.
        // The 0.2 s tween delays the redraw until the popup has closed.
        AdManager.Instance.ShowIncent(() =>
        {
            InDisplayGetPanel();

            // Copied here because the redraw's BuyDrink replaces rewardDrink before the removal
            // below runs.
            DrinkItem drawnDrink = rewardDrink;

            int t = 0;
            DOTween.To(() => t, x => t = x, 1, 0.2f).OnComplete(() =>
            {
                if (luckDrawType == 1)
                {
                    // The redraw goes through the normal handler. It is free only if a free draw
                    // of that currency is ready again; otherwise it charges 200 like any paid
                    // draw.
                    CoinBtnClick();
                }
                else
                {
                    DiaBtnClick();
                }

                // A draw locks the close button; a redraw short of funds only tips and keeps the drink.
                if (!closeBtn.interactable)
                {
                    GameData.Instance.RemoveDrinkEquipment(drawnDrink.Id);
                }
            });

        });
        SoundControl.Instance.PlaySoundUI("UI点击");
        AdManager.Event("ad_redraw");
        
    }
    #endregion

    #region 饮料抽取

    /// <summary>
    /// Picks 8 distinct indices by taking a random position from the remaining pool and removing
    /// it, so no drink repeats on the shelf. With 23 drinks, the first pick comes from 0–22, the
    /// second from the 22 left, and so on.
    /// </summary>
    public void UpdateDrinkList()
    {
        int[] useArray = new int[8];
        List<int> totalList = new List<int>(Enumerable.Range(0, drinkItems.Length));
        for (int i = 0; i < useArray.Length; i++)
        {
            int index = UnityEngine.Random.Range(0, totalList.Count);
            useArray[i] = totalList[index];
            totalList.RemoveAt(index);
        }

        for (int i = 0; i < useArray.Length; i++)
        {
            DrinkImgs[i].sprite = drinkItems[useArray[i]].GetComponent<Image>().sprite;
        }
    
    }

    /// <summary>
    /// Pops each shelf image from 0.8 to full size over 0.1 s with an overshoot ease, starting one
    /// every 0.1 s; 8 images take about 0.8 s.
    /// </summary>
    IEnumerator DrinkAnim()
    {
        for (int i = 0; i < DrinkImgs.Length; i++)
        {
            DrinkImgs[i].transform.localScale = Vector3.one * 0.8f;
            DrinkImgs[i].transform.DOScale(1, 0.1f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// The first call builds an endless loop that jumps the pointer to each point in turn and holds
    /// it 0.2 s, so 8 points make a 1.6 s cycle. Auto-kill is off so the paused sequence survives
    /// OnExit; later calls only resume it.
    /// </summary>
    void PointerAnim()
    {
        if (pointerSequence == null)
        {
            pointerSequence = DOTween.Sequence();

            for (int i = 0; i < drinkPoints.Length; i++)
            {
                // Per-iteration copy: a for loop shares one variable across iterations, so
                // capturing i would make every callback read drinkPoints.Length.
                int index = i;
                pointerSequence.AppendCallback(() =>
                {
                    drinkPointer.transform.position = drinkPoints[index].position;
                });
                pointerSequence.AppendInterval(0.2f);
            }

            pointerSequence.SetLoops(-1, LoopType.Restart);
            pointerSequence.SetAutoKill(false);
            pointerSequence.Play();
        }
        else
        {
            pointerSequence.Play();
        }
    }
    #endregion

    #region 记录免费状态
    /// <summary>
    /// Starts the next free wait, 20 minutes for coins or 6 hours for diamonds, and persists it.
    /// Parts are written without zero padding, for example a month of 3 as "3", and int.Parse in
    /// GetFreeTime reads them back either way. It does nothing if the flag is already false.
    /// </summary>
    void RecordFreeTime(int type)
    {
        if (type == 1)
        {
            if (isFreeCoin)
            {
                isFreeCoin = false;
                TargetFreeTime = DateTime.Now.AddMinutes(20);
                TargetFreeTimeStr = TargetFreeTime.Year + "-" + TargetFreeTime.Month + "-" + TargetFreeTime.Day + "-" +
                                    TargetFreeTime.Hour + "-" + TargetFreeTime.Minute + "-" + TargetFreeTime.Second;
                PlayerPrefs.SetString("TargetFreeCoinTime", TargetFreeTimeStr);
            }
        }
        else
        {
            if (isFreeDia)
            {
                Debug.Log("--------------------------");
                isFreeDia = false;
                TargetDiaTime = DateTime.Now.AddHours(6);
                TargetDiaTimeStr = TargetDiaTime.Year + "-" + TargetDiaTime.Month + "-" + TargetDiaTime.Day + "-" +
                                   TargetDiaTime.Hour + "-" + TargetDiaTime.Minute + "-" + TargetDiaTime.Second;
                PlayerPrefs.SetString("TargetFreeDiaTime", TargetDiaTimeStr);
            }
        }
    }

    /// <summary>
    /// Restores both free states, treating a missing flag as free, and sets which of the free, paid
    /// and timer objects are visible. For a used free draw, it rebuilds the target from its six
    /// parts and compares it with now. Past the target, the flag is set and saved back as 1;
    /// otherwise the timer and paid button show.
    /// </summary>
    public void GetFreeTime()
    {
        isFreeCoin = PlayerPrefs.GetInt("IsFreeCoin", 1) == 1;
        isFreeDia = PlayerPrefs.GetInt("IsFreeDia", 1) == 1;
        //gold
        if (!isFreeCoin)
        {
            // Reuses the string RecordFreeTime set this session; otherwise it reads the saved one,
            // which a free click writes together with the 0 flag.
            if (TargetFreeTimeStr == "")
            {
                TargetFreeTimeStr = PlayerPrefs.GetString("TargetFreeCoinTime");
            }

            string[] freeTimes = TargetFreeTimeStr.Split('-');

            // Parts are read in the order year, month, day, hour, minute, second, matching
            // RecordFreeTime.
            TargetFreeTime = new DateTime(int.Parse(freeTimes[0]), int.Parse(freeTimes[1]), int.Parse(freeTimes[2]), int.Parse(freeTimes[3]), int.Parse(freeTimes[4]),
                int.Parse(freeTimes[5]));

            // Seeds the span that FreeTimer displays on its first call.
            freeDelatTimer = TargetFreeTime - DateTime.Now;

            Debug.Log("++free 目标：++" + TargetFreeTime + "现在：" + DateTime.Now);

            if (DateTime.Now.CompareTo(TargetFreeTime) > 0)
            {
                isFreeCoin = true;

                Debug.Log("+=+" + freeDelatTimer);

                //记录免费状态
                PlayerPrefs.SetInt("IsFreeCoin", 1);


                freeTimerObj.SetActive(false);

                freeCoinObj.SetActive(true);
                coinObj.SetActive(false);
            }
            else
            {
                Debug.Log("+=+" + freeDelatTimer);
                freeTimerObj.SetActive(true);

                freeCoinObj.SetActive(false);
                coinObj.SetActive(true);
            }
        }
        else
        {
            Debug.Log("11111");
            freeTimerObj.SetActive(false);

            freeCoinObj.SetActive(true);
            coinObj.SetActive(false);
        }

        //dia
        if (!isFreeDia)
        {
            if (TargetDiaTimeStr == "")
            {
                TargetDiaTimeStr = PlayerPrefs.GetString("TargetFreeDiaTime");
            }


            string[] freeTimes = TargetDiaTimeStr.Split('-');

            TargetDiaTime = new DateTime(int.Parse(freeTimes[0]), int.Parse(freeTimes[1]), int.Parse(freeTimes[2]), int.Parse(freeTimes[3]), int.Parse(freeTimes[4]),
                int.Parse(freeTimes[5]));

            diaDelatTimer = TargetDiaTime - DateTime.Now;

            Debug.Log("++dia 目标：++" + TargetDiaTime + "现在：" + DateTime.Now);
            if (DateTime.Now.CompareTo(TargetDiaTime) > 0)
            {
                isFreeDia = true;
                Debug.Log("+=+" + diaDelatTimer);
                //记录免费状态
                PlayerPrefs.SetInt("IsFreeDia", 1);
                diaTimerObj.SetActive(false);

                freeDiaObj.SetActive(true);
                diaObj.SetActive(false);
            }
            else
            {
                Debug.Log("+=+" + diaDelatTimer);
                diaTimerObj.SetActive(true);

                freeDiaObj.SetActive(false);
                diaObj.SetActive(true);
            }
        }
        else
        {
            Debug.Log("0000");
            diaTimerObj.SetActive(false);

            freeDiaObj.SetActive(true);
            diaObj.SetActive(false);
        }
    }
    #endregion

    #region 机器动画
    /// <summary>
    /// Locks both draw buttons, resets the drops to the top, shakes the machine for 0.5 s, then
    /// slides the chosen drop down over 0.3 s. Only after that are the buttons unlocked and the
    /// popup shown.
    /// </summary>
    void MachineAnim(int type)
    {
        InitDrinkPos();
        DiamondBtn.interactable = false;
        freeBtn.interactable = false;
        // Shakes 40 units horizontally with vibrato 40 and randomness 90, snapped to whole units
        // and fading out.
        machineTrans.DOShakePosition(0.5f, new Vector3(40, 0, 0), 40, 90, true, true).OnComplete(() =>
        {
            RectTransform drink;
            if (type == 1)
            {
                drink = normalDrink;
            }
            else
            {
                drink = bestDrink;
            }

            drink.DOAnchorPosY(-4, 0.3f).OnComplete(() =>
            {
                DiamondBtn.interactable = true;
                freeBtn.interactable = true;
                DisplayGetPanel();
            });

            SoundControl.Instance.PlaySoundUI("贩卖机取货");
        });
    }

    void InitDrinkPos()
    {
        // Puts both drops back at y 181, keeping x, so each draw falls from the same height.
        normalDrink.anchoredPosition = new Vector2(normalDrink.anchoredPosition.x, 181f);
        bestDrink.anchoredPosition = new Vector2(bestDrink.anchoredPosition.x, 181f);
    }
    #endregion

    #region 抽取 展示 

    /// <summary>
    /// Chooses the reward and shows it on the drop sprite for that currency; the drink is granted
    /// only later, in DisplayGetPanel.
    /// </summary>
    void BuyDrink(int type)
    {
        rewardDrink = drinkItems[LuckDraw(type)];

        if (type == 1)
        {
            normalDrink.GetComponent<Image>().sprite = rewardDrink.GetComponent<Image>().sprite;
        }
        else
        {
            bestDrink.GetComponent<Image>().sprite = rewardDrink.GetComponent<Image>().sprite;
        }

    }

    /// <summary>
    /// Caps the tier roll by player level. Integer Random.Range excludes its max, so Range(1, 76)
    /// gives 1–75, and a coin roll below level 5 reaches only indices 0–9. Below 15 it reaches
    /// 10–13 and below 25 it reaches 14–17; from 25 on, both currencies roll 1–100 and can reach
    /// index 22. Below level 5, a diamond roll of 1–60 sends 35 values to 0–4 and 25 to 5–9.
    /// </summary>
    int LuckDraw(int type)
    {
        int rangeNum = 0;
        if (GameData.Instance.playerLevel < 5)
        {
            if (type == 1)
            {
                rangeNum = UnityEngine.Random.Range(1, 76);
            }
            else
            {
                rangeNum = UnityEngine.Random.Range(1, 61);
            }

            Debug.Log("------1 2 ★------");
        }
        else if (GameData.Instance.playerLevel < 15)
        {
            if (type == 1)
            {
                rangeNum = UnityEngine.Random.Range(1, 91);
            }
            else
            {
                rangeNum = UnityEngine.Random.Range(1, 81);
            }

            Debug.Log("------1 2 3 ★------");
        }
        else if (GameData.Instance.playerLevel < 25)
        {
            if (type == 1)
            {
                rangeNum = UnityEngine.Random.Range(1, 98);
            }
            else
            {
                rangeNum = UnityEngine.Random.Range(1, 96);
            }

            Debug.Log("------1 2 3 4 ★------");
        }
        else
        {
            rangeNum = UnityEngine.Random.Range(1, 101);
            Debug.Log("------1 2 3 4 5 ★------");
        }

        return LuckReward(rangeNum, type);
    }

    /// <summary>
    /// Maps the roll to index bands 0–4, 5–9, 10–13, 14–17 and 18–22, then picks evenly inside the
    /// band. Coin cut-offs are 50, 75, 90, 97 and diamond cut-offs 35, 60, 80, 95, so a roll of 82
    /// gives 10–13 for coins and 14–17 for diamonds.
    /// </summary>
    int LuckReward(int rangeNum, int type)
    {
        int index = 0;
        if (type == 1)
        {
            if (rangeNum <= 50)
            {
                index = UnityEngine.Random.Range(0, 5);
            }
            else if (rangeNum <= 75)
            {
                index = UnityEngine.Random.Range(5, 10);
            }
            else if (rangeNum <= 90)
            {
                index = UnityEngine.Random.Range(10, 14);
            }
            else if (rangeNum <= 97)
            {
                index = UnityEngine.Random.Range(14, 18);
            }
            else if (rangeNum <= 100)
            {
                index = UnityEngine.Random.Range(18, 23);
            }
        }
        else
        {
            if (rangeNum <= 35)
            {
                index = UnityEngine.Random.Range(0, 5);
            }
            else if (rangeNum <= 60)
            {
                index = UnityEngine.Random.Range(5, 10);
            }
            else if (rangeNum <= 80)
            {
                index = UnityEngine.Random.Range(10, 14);
            }
            else if (rangeNum <= 95)
            {
                index = UnityEngine.Random.Range(14, 18);
            }
            else if (rangeNum <= 100)
            {
                index = UnityEngine.Random.Range(18, 23);
            }
        }

        return index;
    }

    /// <summary>
    /// Grants the drawn drink, unlocks closing and lets AdObjActive decide the redraw button. The
    /// popup then scales up from zero with an overshoot over 0.2 s, independent of time scale.
    /// </summary>
    void DisplayGetPanel()
    {
        closeBtn.interactable = true;

        GameData.Instance.GetDrinkEquipment(rewardDrink.Id);

        GameControl.AdObjActive(getRePumpBtn.gameObject);

        getPanelTrans.gameObject.SetActive(true);

        getPanel.localScale = Vector3.zero;

        getPanel.DOScale(Vector3.one, 0.2f).SetUpdate(true).SetEase(Ease.OutBack);

        getRewardImg.sprite = rewardDrink.GetComponent<Image>().sprite;

        // Lights the first StarLevel stars: with 5 images and StarLevel 3, stars 0–2 show and 3–4
        // hide.
        for (int i = 0; i < getRewardStars.Length; i++)
        {
            if (i + 1 <= rewardDrink.StarLevel)
            {
                getRewardStars[i].enabled = true;
            }
            else
            {
                getRewardStars[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Shrinks the popup over 0.2 s and only then deactivates its root, so the closing animation
    /// stays visible.
    /// </summary>
    void InDisplayGetPanel()
    {
        getPanel.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(() =>
        {
            getPanelTrans.gameObject.SetActive(false);
        });
    }
    #endregion

    #region 引导方法

    public void GuidePlayer(int step)
    {
        switch (step)
        {
            case 1:
                GuideManager.Instance.GuidePropertyLevelUp(freeBtn, "点击抽取", freeBtn.transform.position);
                GuideManager.shopStep = 1;
                break;
            case 2:
                // The tween on a dummy int acts as a 1.05 s timer. That is long enough for the 0.5
                // s shake, 0.3 s drop and 0.2 s popup to finish before the detail button is
                // pointed at.
                int t = 0;
                DOTween.To(()=>t,x=>t=x,1,1.05f).OnComplete(()=>
                {
                    GuideManager.Instance.GuidePropertyLevelUp(getDetailBtn, "点击详情", getDetailBtn.transform.position);
                    GuideManager.shopStep = 2;
                });
                break;
        }
    }
    #endregion
}
