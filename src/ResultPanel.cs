/*
 * Shows the end-of-level result: mask bars slide in, then either the success view with stars and
 * rewards or the failure view appears. Rewards from GameSuccess are stored and only added to
 * GameData when the panel is closed, doubled if the rewarded-ad button was used. On failure the
 * player can revive by paying 50 diamonds or through an ad, both calling
 * GameController.PlayerReLife. Closing returns to MainPanel, opening GymPanel after a loss and
 * NewSkillPanel after a win that unlocked a skill in range.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ResultPanel : BasePanel
{
    GameController gameController;
    public GameObject successPanel;
    public GameObject failPanel;

    public GameObject childPanel;
    public RectTransform topMask;
    public RectTransform bottomMask;
    public Image panelImg;
    public Button closeBtn;

    public Text coinTopTxt;
    public Text diaTopTxt;

    [Header("----------失败---------------------------")]
    public Button failRelifeBtn;
    public Button failAdBtn;
    [Header("----------成功---------------------------")]
    public Image[] stars;

    public GameObject coinObj;
    public GameObject diamondObj;
    public Text coinTxt;
    public Text diaTxt;
    public Button sucDoubleBtn;

    int coin;

    int diamond;

    /// <summary>
    /// A value of -1 means no new skill; only 0 to 5 opens NewSkillPanel on close.
    /// </summary>
    int newSkillIndex;

    /// <summary>
    /// Cleared by every GameSuccess and set only inside the double-reward ad callback.
    /// </summary>
    bool isDoubleReward;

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
    public override void Awake()
    {
        base.Awake();
        closeBtn.onClick.AddListener(CloseBtnClick);
        failRelifeBtn.onClick.AddListener(FailReLifeBtnClicky);
        failAdBtn.onClick.AddListener(FailAdBtnClick);
        sucDoubleBtn.onClick.AddListener(DoubleBtnClick);

        // Both ad-driven buttons are passed to GameController.AdObjActive once, when the panel
        // wakes.
        GameContrl.AdObjActive(sucDoubleBtn.gameObject);
        GameContrl.AdObjActive(failAdBtn.gameObject);
    }

    public override void OnEnter()
    {
       

        // Refreshes the top coin and diamond texts from GameData.
        UpdateCoinDia();
    }

    public override void OnExit()
    {
        OnEnd(null);
    }
    void CloseBtnClick()
    {
        OnExit();
        // Closing hides GamePanel and shows MainPanel regardless of the outcome.
        UIManager.ins.GetPanel<GamePanel>().OnExit();
        UIManager.ins.GetPanel<MainPanel>().OnEnter();
        if (!GameContrl.gameSuccess)//失败
        {
            UIManager.ins.GetPanel<GymPanel>().OnEnter();
        }
        else//胜利领取资源
        {
            //新技能
            if (newSkillIndex >= 0 && newSkillIndex < 6)
            {
                UIManager.ins.GetPanel<NewSkillPanel>().Display(newSkillIndex);
            }

            if (isDoubleReward)
            {
                // Doubling multiplies both stored amounts, e.g. coin 30 and diamond 5 add 60 and
                // 10.
                GameData.Instance.coinNum += coin *2;
                GameData.Instance.diamondNum += diamond *2;
                AdManager.Event("twice_stageclear", "", "");
            }
            else
            {
                GameData.Instance.coinNum += coin;
                GameData.Instance.diamondNum += diamond;
                AdManager.Event("stageclear", "", "");
            }
 

            // Refreshes the displayed totals after GameData has been changed.
            GameContrl.UpdateCoinDia();
        }
        SoundControl.Instance.PlaySoundUI("UI点击");
    }

    void FailReLifeBtnClicky()
    {
        // Below 50 diamonds nothing happens except the click sound, and the panel stays open.
        if (GameData.Instance.diamondNum >= 50)
        {
            GameContrl.UpdateDiamond(-50);
            GameContrl.PlayerReLife();
            UpdateCoinDia();
            OnExit();
            AdManager.Event("di_reburn","","");
        }
        SoundControl.Instance.PlaySoundUI("UI点击");
    }

    void FailAdBtnClick()
    {

        // Revival runs only inside the callback handed to ShowIncent.
        AdManager.Instance.ShowIncent(()=> {
            //复活
            GameContrl.gameSuccess = true;
            GameContrl.PlayerReLife();
            OnExit();
        }, null, true);
        SoundControl.Instance.PlaySoundUI("UI点击");
        AdManager.Event("ad_reburn","","");

    }
    void DoubleBtnClick()
    {
        AdManager.Instance.ShowIncent(()=> {
            // The flag is set before CloseBtnClick, so the close path adds the doubled rewards.
            isDoubleReward = true;

            GameContrl.gameSuccess = true;

            CloseBtnClick();
        }, null, true);
        SoundControl.Instance.PlaySoundUI("UI点击");
    }


    public void GameFail()
    {
        GameContrl.gameSuccess = false;
        // A failure carries no new skill.
        newSkillIndex = -1;
        MaskAnim(false);
        SoundControl.Instance.PlaySoundUI("游戏失败");
    }

    public void GameSuccess(int coinnum = 0, int diamondnum = 0, int newskillindex = -1)
    {
        isDoubleReward = false;

        GameContrl.gameSuccess = true;

        coin = coinnum;

        diamond = diamondnum;

        newSkillIndex = newskillindex;

        MaskAnim(true);


        // The star count comes from PlayerPrefs key "Level" plus the current level, defaulting to
        // 0; with 2 stars and three images, stars[0] and stars[1] are shown and stars[2] is
        // hidden.
        int star = PlayerPrefs.GetInt("Level" + GameData.Instance.currentLevel, 0);
        for (int i = 0; i < stars.Length; i++)
        {
            if (i + 1 <= star)
            {
                stars[i].enabled = true;
            }
            else
            {
                stars[i].enabled = false;
            }
        }


        SoundControl.Instance.PlaySoundUI("获胜BGM");
        if(GameData.Instance.currentLevel > 20)
        {

            // Level completion is reported only for levels above 20.
            AdManager.LevelFinish("Level" + GameData.Instance.currentLevel);
        }
        AdManager.Instance.CheckCommit();
    }

    void MaskAnim(bool isSuccess)
    {
        // Both masks are reset to their start positions so the slide-in replays on every result.
        topMask.anchoredPosition = new Vector2(topMask.anchoredPosition.x, 1960);
        bottomMask.anchoredPosition = new Vector2(bottomMask.anchoredPosition.x, -2050);

        // The result content stays hidden until the mask tween finishes.
        childPanel.SetActive(false);

        gameObject.SetActive(true);
        // The base panel fields are filled here when still null, since this path activates the
        // panel itself.
        if (panelRoot == null)
        {
            panelRoot = transform.GetChild(0);
        }

        if (CG == null)
        {
            CG = gameObject.GetComponent<CanvasGroup>();
        }
        panelRoot.localScale = Vector3.one;
        CG.alpha = 1;
        panelImg.color = new Color(0, 0, 0, 0);

        panelImg.DOFade(0.3f, 1);

        topMask.DOAnchorPosY(1020, 1);

        // Only the bottom mask's tween reveals the content; both tweens last one second, so they
        // finish together.
        bottomMask.DOAnchorPosY(-640, 1).OnComplete(() =>
        {

            childPanel.SetActive(true);
            if (isSuccess)
            {
                failPanel.SetActive(false);
                successPanel.SetActive(true);

                OnEnter();

                // A zero or negative amount hides its reward row.
                if (coin > 0)
                {
                    coinObj.SetActive(true);
                    coinTxt.text = coin.ToString();
                }
                else
                {
                    coinObj.SetActive(false);
                }

                if (diamond > 0)
                {
                    diamondObj.SetActive(true);
                    diaTxt.text = diamond.ToString();
                }
                else
                {
                    diamondObj.SetActive(false);
                }
            }
            else
            {
                failPanel.SetActive(true);
                successPanel.SetActive(false);

                OnEnter();
            }
        });
    }

    /// <summary>
    /// 更新顶部金币和钻石显示
    /// </summary>
    public void UpdateCoinDia()
    {
        coinTopTxt.text = GameData.Instance.coinNum.ToString();
        diaTopTxt.text = GameData.Instance.diamondNum.ToString();

    }
}
