/*
 * Runs a prize wheel panel where a spin costs either 200 coins or an incentive ad that uses one of
 * a daily stock of free turns. LuckDraw picks a weighted prize, tweens the wheel to that prize's
 * 45-degree slot, and then opens the reward window. The chosen prize is kept in rewardIndex (and
 * rewardDrinkIndex for the drink prize) between the spin and the claim, so the claim buttons read
 * whatever the latest spin left there. The free-turn count and the last visit date are kept in
 * PlayerPrefs and checked in Awake. Claiming grants the prize once, while watching another ad
 * grants double.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LuckyPanel : BasePanel
{
    /// <summary>
    /// Filled from GameController.Instance on the first access to GameControl and reused after
    /// that.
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

    /// <summary>
    /// Pool for the rarest prize (index 0); LuckDraw picks one entry at random, and both claim
    /// handlers grant that entry's Id.
    /// </summary>
    public DrinkItem[] fourStarDrinks;

    [Header("------------转  盘------------")]
    public Text FreeTimesTxt;
    public RectTransform tableRecttrans;
    public Button buyBtn;
    public Button adBtn;
    public Button closeBtn;
    public RectTransform pointerTrans;
    public ParticleSystem ps;

    /// <summary>
    /// Current pointer wobble; it is killed before a new one is built so wobbles don't stack while
    /// the wheel crosses slots quickly.
    /// </summary>
    Sequence pointerSequence;
    [Header("---------获得窗口---------")]
    public Transform getPanelTrans;
    public Transform getPanel;
    public Image getRewardImg;
    public GameObject[] getRewardObjs;
    public Button getSureBtn;
    public Button getRePumpBtn;

    /// <summary>
    /// Free-turn state loaded by InitData: the stored visit date as year-month-day text, the
    /// remaining free ad turns, and that date split into numbers for IsSecondDay.
    /// </summary>
    private string freeLuckyTimeData;
    private int freeTimesData;
    private int freeTimeYear;
    private int freeTimeMonth;
    private int freeTimeDay;

    /// <summary>
    /// Prize chosen by the latest spin, 0..7, matching the getRewardObjs entries and the claim
    /// switch cases; rewardDrinkIndex is only set when rewardIndex is 0.
    /// </summary>
    private int rewardIndex;
    private int rewardDrinkIndex;
    public override void Awake()
    {
        base.Awake();
        closeBtn.onClick.AddListener(CloseBtnClick);
       
        buyBtn.onClick.AddListener(BuyBtnClick);
        adBtn.onClick.AddListener(AdBtnClick);
        getSureBtn.onClick.AddListener(GetSureBtnClick);
        getRePumpBtn.onClick.AddListener(GetRePumpBtnClick);

        // Free-turn data is loaded in Awake, not in OnEnter, so the daily reset check happens when
        // the panel wakes rather than each time it opens.
        InitData();
        GameControl.AdObjActive(getRePumpBtn.gameObject);
    }

    public override void OnEnter()
    {
        OnStart(null);
        // Reset the wheel so each opening starts from angle 0.
        tableRecttrans.eulerAngles = Vector3.zero;
        GameControl.AdObjActive(adBtn.gameObject);
    }

    public override void OnExit()
    {
        OnEnd(null);
    }
    /// <summary>
    /// Close is hidden and the buy and ad buttons are disabled for the whole 7-second spin, so a
    /// second spin can't overwrite rewardIndex; DisplayGetPanel turns them back on.
    /// </summary>
    private void LuckDraw()
    {
        closeBtn.gameObject.SetActive(false);
        buyBtn.interactable = false;
        adBtn.interactable = false;
        // roll is 1..100 inclusive, so each branch's share is its range width: index 0 is 1%, 1 is
        // 4%, 2 is 5%, 3 is 10%, 4 is 10%, 5 is 20%, 6 is 20%, 7 is 30%.
        int roll = UnityEngine.Random.Range(1, 101);
        // A random 1..44 degree offset is added to the slot's base angle, so the wheel stops
        // somewhere inside that 45-degree slot rather than on its edge.
        float endAngle = UnityEngine.Random.Range(1f, 44f);
        if (roll <= 1)
        {
            endAngle += 135;
            rewardIndex = 0;
            rewardDrinkIndex = UnityEngine.Random.Range(0, fourStarDrinks.Length);
        }
        else if (roll <= 5)
        {
            endAngle += 270;
            rewardIndex = 1;
        }
        else if (roll <= 10)
        {
            endAngle += 90;
            rewardIndex = 2;
        }
        else if (roll <= 20)
        {
            endAngle += 45;
            rewardIndex = 3;
        }
        else if (roll <= 30)
        {
            endAngle += 225;
            rewardIndex = 4;
        }
        else if (roll <= 50)
        {
            endAngle += 180;
            rewardIndex = 5;
        }
        else if (roll <= 70)
        {
            endAngle += 0;
            rewardIndex = 6;
        }
        else if (roll <= 100)
        {
            endAngle += 315;
            rewardIndex = 7;
        }
        // Four extra full turns (4 x 360) are added so the wheel always spins visibly; e.g.
        // roll = 15 with offset 10 gives 45 + 10 + 1440 = 1495.
        endAngle += 1440;
        Debug.Log("目标角度：" + endAngle + "奖励：" + rewardIndex);
        // Rotation is tweened on a copy of eulerAngles that is written back each update. Because
        // endAngle is absolute, a spin starting from an earlier stop (below 360) still turns more
        // than three full times and ends at endAngle mod 360, the slot's base angle plus the
        // offset.
        Vector3 angle = tableRecttrans.eulerAngles;
        // pointerTimes counts the 45-degree slot boundaries passed so far, and each change in that
        // count triggers one pointer tick; for example, spinning from 0 to 1495 degrees gives 33
        // ticks.
        int pointerTimes = (int)(angle.z / 45);
        DOTween.To(() => angle.z, x => angle.z = x, endAngle, 7).SetEase(Ease.OutQuart).OnUpdate(() =>
        {
            tableRecttrans.eulerAngles = angle;
            if (pointerTimes != (int)(angle.z / 45))
            {
                pointerTimes = (int)(angle.z / 45);
                if(pointerSequence != null)
                {
                    pointerSequence.Kill();
                }
                pointerSequence = DOTween.Sequence();
                // Pointer tilts to 15 degrees and back over 0.4 seconds.
                pointerSequence.Append(pointerTrans.DORotate(new Vector3(0, 0, 15), 0.2f));
                pointerSequence.Append(pointerTrans.DORotate(new Vector3(0, 0, 0), 0.2f));
                pointerSequence.Play();
                //粒子特效
                Component psComponent = Instantiate(ps, ps.transform.parent).GetComponent<ParticleSystem>();
                psComponent.GetComponent<RectTransform>().anchoredPosition3D = pointerTrans.anchoredPosition3D + pointerTrans.up * 210f;
                psComponent.gameObject.SetActive(true);
                Destroy(psComponent.gameObject, 0.8f);
            }
        }).OnComplete(() =>
        {
            // Reward window opens only when the tween ends, after rewardIndex has already been
            // set.
            DisplayGetPanel();
        });
        

    }
    private void DisplayGetPanel()
    {
        closeBtn.gameObject.SetActive(true);
        buyBtn.interactable = true;
        adBtn.interactable = true;
        getPanelTrans.gameObject.SetActive(true);
        // Pops in from zero scale; SetUpdate(true) makes the 0.2-second tween ignore
        // Time.timeScale.
        getPanel.localScale = Vector3.zero;
        getPanel.DOScale(Vector3.one, 0.2f).SetUpdate(true).SetEase(Ease.OutBack);
        // Only the object whose index equals rewardIndex is shown.
        for(int i = 0; i < getRewardObjs.Length; i++)
        {
            if(i == rewardIndex)
            {
                getRewardObjs[i].SetActive(true);
            }
            else
            {
                getRewardObjs[i].SetActive(false);
            }
        }
        // The drawn drink's picture is shown before it is claimed.
        if (rewardIndex == 0)
        {
            getRewardImg.sprite = fourStarDrinks[rewardDrinkIndex].GetComponent<Image>().sprite;
        }
    }
    private void InDisplayGetPanel()
    {
        // Hidden only after the shrink finishes, so the window stays visible through the
        // 0.2-second close tween.
        getPanel.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(() =>
        {
            getPanelTrans.gameObject.SetActive(false);
        });
    }

    private void GetLuckyReward()
    {
    }

    private void InitData()
    {
        // A missing key marks a new player, and the default of 5 is used for the count.
        freeLuckyTimeData = PlayerPrefs.GetString("FreeLuckyTime", "Null");
        freeTimesData = PlayerPrefs.GetInt("FreeTimes", 5);

        if (freeLuckyTimeData == "Null")
        {
            //新玩家 获得免费次数为5次
            freeTimeYear = System.DateTime.Now.Year;
            freeTimeMonth = System.DateTime.Now.Month;
            freeTimeDay = System.DateTime.Now.Day;
            freeTimesData = 5;
            // The date is stored unpadded as year-month-day, the format that the else branch
            // splits on '-'.
            PlayerPrefs.SetString("FreeLuckyTime", System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day);
        }
        else
        {
            // The old date is parsed into the fields before today's date overwrites the key,
            // because IsSecondDay compares against the old one.
            string[] getFreeTime = PlayerPrefs.GetString("FreeLuckyTime").Split('-');
            freeTimeYear = int.Parse(getFreeTime[0]);
            freeTimeMonth = int.Parse(getFreeTime[1]);
            freeTimeDay = int.Parse(getFreeTime[2]);
            PlayerPrefs.SetString("FreeLuckyTime", System.DateTime.Now.Year + "-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day);
            // On a later day the count is refilled to 5 and saved; on the same day the saved count
            // stands.
            if (IsSecondDay())
            {
                //不是当天进入，免费次数为5
                freeTimesData = 5;
                PlayerPrefs.SetInt("FreeTimes", freeTimesData);
            }
        }

        FreeTimesTxt.text = freeTimesData.ToString();
    }
    private bool IsSecondDay()
    {
        // True when the current year, month or day is greater than the stored one; for example,
        // stored day 10 and current day 11 in the same year and month gives true through the day
        // check, while the same date gives false.
        if (System.DateTime.Now.Year > freeTimeYear || System.DateTime.Now.Month > freeTimeMonth || System.DateTime.Now.Day > freeTimeDay)
        {
            return true;
        }
        return false;
    }
    public void CloseBtnClick()
    {
        Debug.Log("退出转盘");
        OnExit();
    }
    public void BuyBtnClick()
    {
        // Coins are checked against GameData but deducted through GameController, and the spin
        // starts only after the 200 is removed.
        if (GameData.Instance.coinNum >= 200)
        {
            GameController.Instance.UpdateCoin(-200);
            LuckDraw();
            AdManager.Event("gold_wheel");
        }
        else
        {
            ToolManager.Instance.ShowTip("金币不足");
        }
    }
    public void AdBtnClick()
    {
        // The count is checked before the ad, but it is decremented and saved inside the callback
        // passed to ShowIncent along with the spin, so that callback is what uses up a free turn.
        if (freeTimesData > 0)
        {
            AdManager.Instance.ShowIncent(() =>
            {
                freeTimesData--;
                PlayerPrefs.SetInt("FreeTimes", freeTimesData);
                LuckDraw();
                FreeTimesTxt.text = freeTimesData.ToString();
                AdManager.Event("ad_wheel");
            }, null, true);
        }
        else
        {
            ToolManager.Instance.ShowTip("免费次数不足");
        }
    }

    public void GetSureBtnClick()
    {
        // The window starts closing and the grant runs right away, using rewardIndex from the last
        // spin.
        InDisplayGetPanel();
        // Single grants: 0 the drawn drink, 1 150 diamonds, 2 500 coins, 3 UpdateGameTimes(3), 4
        // 100 coins, 5 UpdateGameTimes(1), 6 50 diamonds, 7 50 coins.
        switch (rewardIndex)
        {
            case 0:
                DrinkItem drinkItem = fourStarDrinks[rewardDrinkIndex];
                getRewardImg.sprite = drinkItem.GetComponent<Image>().sprite;
                GameData.Instance.GetDrinkEquipment(drinkItem.Id);
                break;
            case 1:
                GameController.Instance.UpdateDiamond(150);
                break;
            case 2:
                GameController.Instance.UpdateCoin(500);
                break;
            case 3:
                GameController.Instance.UpdateGameTimes(3);
                break;
            case 4:
                GameController.Instance.UpdateCoin(100);
                break;
            case 5:
                GameController.Instance.UpdateGameTimes(1);
                break;
            case 6:
                GameController.Instance.UpdateDiamond(50);
                break;
            case 7:
                GameController.Instance.UpdateCoin(50);
                break;
            default:
                break;
        }
    }
    public void GetRePumpBtnClick()
    {
        // The window closes before the ad; the grant inside the callback doubles each
        // GetSureBtnClick amount, and the drink is granted twice.
        InDisplayGetPanel();
        AdManager.Instance.ShowIncent(() =>
        {
            switch (rewardIndex)
            {
                case 0:
                    DrinkItem drinkItem = fourStarDrinks[rewardDrinkIndex];
                    getRewardImg.sprite = drinkItem.GetComponent<Image>().sprite;
                    GameData.Instance.GetDrinkEquipment(drinkItem.Id);
                    GameData.Instance.GetDrinkEquipment(drinkItem.Id);
                    break;
                case 1:
                    GameController.Instance.UpdateDiamond(300);
                    break;
                case 2:
                    GameController.Instance.UpdateCoin(1000);
                    break;
                case 3:
                    GameController.Instance.UpdateGameTimes(6);
                    break;
                case 4:
                    GameController.Instance.UpdateCoin(200);
                    break;
                case 5:
                    GameController.Instance.UpdateGameTimes(2);
                    break;
                case 6:
                    GameController.Instance.UpdateDiamond(100);
                    break;
                case 7:
                    GameController.Instance.UpdateCoin(100);
                    break;
                default:
                    break;
            }
            AdManager.Event("twice_wheel");
        }, null, true);
    }

}
