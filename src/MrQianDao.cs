using System;
using UnityEngine;

/// <summary>
/// Daily check-in: a coin reward once per calendar day, the day saved as "Y-M-D".
/// </summary>
public class MrQianDao : MonoBehaviour
{
    public int rewardCoin = 100;

    public void QiandaoBtnClick()
    {
        string today = DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day;
        if (PlayerPrefs.GetString("QianDaoDate", "") == today)
        {
            ToolManager.Instance.ShowTip("今天已经签到过了");
            return;
        }
        PlayerPrefs.SetString("QianDaoDate", today);
        GameController.Instance.UpdateCoin(rewardCoin);
        ToolManager.Instance.ShowTip("签到成功，获得" + rewardCoin + "金币");
    }
}
