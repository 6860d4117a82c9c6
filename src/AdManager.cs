/*
 * Shows a rating prompt on level 4 with a scale-in tween, grants 50 diamonds when the player taps
 * to rate, and writes IsCommit = 1 to PlayerPrefs so the prompt stops appearing. It also wraps
 * TJAds rewarded ads, mapping their reward, no-ad and close events to caller callbacks. It
 * forwards level and custom events to TJGsa. Other scripts reach it through the static Instance
 * set in Awake.
 */
using UnityEngine;
using TJ.DevKit;
using DG.Tweening;
using TJ.MSGSDK;
using System;

public class AdManager : MonoBehaviour
{
    public static AdManager Instance;
    public MrQianDao qiandaoScript;

    [Header("--------好评引导-------")]
    public RectTransform commitPanel;
    public RectTransform commitBg;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
    }
    public void CheckCommit()
    {
        // The prompt opens on every call made at level 4 until CommitBtnClick stores IsCommit = 1;
        // LaterProcessing only closes it and leaves the key unset.
        if (IsCanCommit() && GameData.Instance.currentLevel == 4)
        {
            ActiveCommitPanel();
        }
    }

    private void ActiveCommitPanel()
    {
        // Resetting the scale to zero before activation makes the OutBack tween grow from nothing
        // each time.
        commitBg.localScale = Vector3.zero;
        commitPanel.gameObject.SetActive(true);
        commitBg.DOScale(1, 0.3f).SetEase(Ease.OutBack);
    }

    private void CloseCommitPanel()
    {
        // The panel is deactivated only when the 0.3 s shrink completes, so it stays visible while
        // animating.
        commitBg.DOScale(0, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
         {
             commitPanel.gameObject.SetActive(false);
         });
    }

    public void CommitBtnClick()
    {
        RateApp.RateGame();


        GameController.Instance.UpdateDiamond(50);
        ToolManager.Instance.ShowTip("恭喜获得50钻石");
        PlayerPrefs.SetInt("IsCommit", 1);
        CloseCommitPanel();
    }

    public void LaterProcessing()
    {
        CloseCommitPanel();
    }

    public void ShowIncent(Action act = null, Action actfail = null, bool forceExtra = true)
    {
        TJAds.Param p = new TJAds.Param();
        if (!forceExtra)
        {
            p.extraAd = false;
        }
        else
        {
            p.extraAd = true;
        }
        Debug.Log("--------插屏状态：" + TJApp.channel + "----" + p.extraAd.ToString() + "ForceExtra:" + forceExtra.ToString());
        // act runs on 发放奖励; on 没有广告 actfail runs before the toast; 关闭 sets Time.timeScale back to
        // 1, resuming a caller that paused time.
        p.cbi.Add(EventType.发放奖励, () =>
        {
            if (act != null)
            {
                act();
            }
        });

        p.cbi.Add(EventType.没有广告, () =>
        {
            if (actfail != null)
            {
                actfail();
            }
            TJApp.ShowToast("暂无广告，请稍后尝试");
        });
        p.cbi.Add(EventType.关闭, () =>
        {
            Time.timeScale = 1;
        });
        TJAds.ShowReward(p);
    }
    private bool IsCanCommit()
    {
        return PlayerPrefs.GetInt("IsCommit", 0) == 0;
    }

    /// <summary>
    /// 关卡开始
    /// </summary>
    /// <param name="level_id">关卡ID</param>
    public static void LevelStart(string level_id)
    {
        TJGsa.Param param = new TJGsa.Param();
        param.id = level_id;
        TJGsa.LevelStart(param);
    }

    /// <summary>
    /// 关卡完成
    /// </summary>
    /// <param name="level_id">关卡ID</param>
    public static void LevelFinish(string level_id)
    {
        TJGsa.Param param = new TJGsa.Param();
        param.id = level_id;
        TJGsa.LevelFinish(param);
    }

    /// <summary>
    /// 关卡失败
    /// </summary>
    /// <param name="level_id">关卡ID</param>
    public static void LevelFail(string level_id)
    {
        TJGsa.Param param = new TJGsa.Param();
        param.id = level_id;
        TJGsa.LevelFail(param);
    }

    public static void Event(string id, string dic = "", string value = "")
    {
        TJGsa.Param param = new TJGsa.Param();
        param.id = id;
        // A custom event carries at most one key/value pair; with the default empty dic it is sent
        // with no entry.
        if (dic != "")
        {
            param.dic[dic] = value;
        }
        TJGsa.Event(param);
    }
}
