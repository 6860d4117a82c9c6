/*
 * Shows one drink's details in a panel and lets the player equip or sell it. Display stores the
 * drink, fills the quality frame, stars and stat texts, then opens the panel. The use button
 * equips the drink and may finish a tutorial step. The sell button opens a scaled popup whose
 * confirm adds coins, removes the drink, refreshes open panels and saves. The shared drinkItem
 * field and the sellPrice set while the popup opens tie these steps together, so Display must run
 * before any button handler.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
public class DetailPanel : BasePanel
{
    // 游戏控制器 
    GameController gameController;
    /// <summary>
    /// Looks up GameController.Instance on first access and caches it in the field for later calls.
    /// </summary>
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



    // 饮料质量背景图片 
    public Sprite[] qualitySprites;
    /// <summary>
    /// Color codes inserted after '#' in the name's color tag, indexed like qualitySprites by
    /// StarLevel minus one.
    /// </summary>
    public string[] fontColors;

    public Image[] stars; //0-5


    // 信息展示
    [Header("---------信息展示---------")]
    public Image qualityImg;
    public Image drinkImg;
    public Text infoTxt;
    public Text hpTxt;
    public Text attackTxt;
    public Text combTxt;
    public Text critTxt;
    public Text airTxt;

    public Button useBtn;
    public Button sellBtn;
    public Button closeBtn;
    // 提示窗口 出售窗口
    [Header("------------提示窗口 出售窗口------------")]
    public Transform tipPanelTrans;
    public Transform tipPanel;
    public Text tipGetCoinTxt;
    public Button tipSureBtn;
    public Button tipCancleBtn;


    /// <summary>
    /// Set by GetSellPrice when the popup opens and read on confirm, so the coins added match the
    /// price shown.
    /// </summary>
    int sellPrice=0;
    /// <summary>
    /// Listeners are registered once here; every handler reads drinkItem, which Display sets.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        useBtn.onClick.AddListener(UseBtnClick);
        sellBtn.onClick.AddListener(SellBtnClick);
        closeBtn.onClick.AddListener(CloseBtnClick);
        tipSureBtn.onClick.AddListener(TipSureBtnClick);
        tipCancleBtn.onClick.AddListener(TipCancleBtnClick);


    }

    #region 生命周期
    public override void OnEnter()
    {

        OnStart(
              () =>
              {

                  // The guide starts only on level 3 when it also equals currentLevelData, guide C
                  // is not yet done and the shop guide has reached step 2.
                  if (GameData.Instance.currentLevel == GameData.Instance.currentLevelData && GameData.Instance.currentLevel == 3)
                  {
                      if (!GameControl.IsGuideC() && GuideManager.shopStep == 2)
                      {
                          GuidePlayer(1);
                      }
                  }
              }
             );
    }

    public override void OnExit()
    {
        OnEnd();
    }


    #endregion


    public DrinkItem drinkItem;

    private void InfoInit()
    {
        if (drinkItem != null)
        {
            // StarLevel is a 1-based index, so it must lie between 1 and the array length; level 3
            // picks qualitySprites[2].
            qualityImg.sprite = qualitySprites[drinkItem.StarLevel - 1];
            drinkImg.sprite = drinkItem.GetComponent<Image>().sprite;

            //StarLevel
            for (int i = 0; i < stars.Length; i++)
            {
                // Stars up to StarLevel are lit: with StarLevel 3, stars[0] to stars[2] show and
                // the rest hide.
                if (i + 1 <= drinkItem.StarLevel)
                {
                    stars[i].enabled = true;
                }
                else
                {
                    stars[i].enabled = false;
                }
            }

            infoTxt.text = "<color=#" + fontColors[drinkItem.StarLevel - 1] + "><size=55>" + drinkItem.Name + "</size></color>\n" + drinkItem.description;
            // Stats are fractions shown as percents; G7 keeps seven significant digits, so
            // HpPercent 0.15 prints as 15%.
            hpTxt.text = "生命+" + (drinkItem.HpPercent * 100).ToString("G7") +"%";
            attackTxt.text = "攻击+" + (drinkItem.AttackPercent * 100).ToString("G7") + "%";
            combTxt.text = "攻击槽" + drinkItem.CombLenght;
            critTxt.text = "暴击+" + (drinkItem.Crit * 100).ToString("G7") + "%";
            airTxt.text = "蓄气+" + (drinkItem.RagePercent * 100).ToString("G7") + "%";
        }
    }

    public void UseBtnClick()//使用
    {
        Debug.Log("使用饮料道具：" + drinkItem.Name);
        // 使用饮料
        GameController.Instance.UserEquipment(drinkItem);

        SoundControl.Instance.PlaySoundUI("UI点击", 1);

        //隐藏掉详情页面
        OnExit();

        ToolManager.Instance.ShowTip("装备成功");

        // Completes the guide step set by GuidePlayer(1): the GuideC flag is stored as 1 and the
        // restaurant button is made clickable.
        if (!GameControl.IsGuideC() && GuideManager.detailStep == 1)
        {
            GameControl.HideGuide();
            PlayerPrefs.SetInt("GuideC", 1);
            PlayerPrefs.Save();
            UIManager.ins.GetPanel<MainPanel>().restaurantBtn.interactable = true;
        }

        AdManager.Event("item_equip");
    }

    private void SellBtnClick()//出售
    {
        Debug.Log("出售饮料道具：" + drinkItem.Name);

        DiaplayTipPanel();

        SoundControl.Instance.PlaySoundUI("UI点击", 1);
    }
    private void CloseBtnClick()//返回
    {
        OnExit();

        SoundControl.Instance.PlaySoundUI("UI点击", 1);
    }




    /// <summary>
    /// Called from equipment slots; the texts are filled before OnEnter so the panel opens with
    /// this drink's data.
    /// </summary>
    public void Display(DrinkItem drink)
    {
        drinkItem = drink;
        InfoInit();
        OnEnter();

    }


    #region 提示窗口

    public void DiaplayTipPanel()
    {
        tipGetCoinTxt.text = GetSellPrice(drinkItem.StarLevel);

        // The popup starts at zero scale and grows to full size in 0.2 s; SetUpdate(true) runs the
        // tween on unscaled time, so it still plays when Time.timeScale is 0.
        tipPanelTrans.gameObject.SetActive(true);
        tipPanel.localScale = Vector3.zero;
        tipPanel.DOScale(Vector3.one, 0.2f).SetUpdate(true).SetEase(Ease.OutBack);

    }

    public void InDisplayTipPanel()
    {
        // The popup object is deactivated only after the shrink tween finishes, so it stays
        // visible while scaling down.
        tipPanel.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(()=> 
        {
            tipPanelTrans.gameObject.SetActive(false);
        });
        
        
    }

    // 确定出售
    public void TipSureBtnClick()
    {
        // Uses the sellPrice stored when the popup opened, so the popup must have been shown for
        // this drink first.
        GameData.Instance.coinNum += sellPrice;

        GameData.Instance.RemoveDrinkEquipment(drinkItem.Id);

        // Each panel is refreshed only if it exists, so an open coin display and equipment list
        // reflect the sale.
        if (UIManager.ins.IsExistPanel<MainPanel>())
        {
            UIManager.ins.GetPanel<MainPanel>().UpdateCoinDiamond();
        }

        if (UIManager.ins.IsExistPanel<HousePanel>())
        {
            UIManager.ins.GetPanel<HousePanel>().UpdataEquipmentList();

            Debug.Log("--------");
        }

        InDisplayTipPanel();

        OnExit();

        //保存
        GameData.Instance.GameDataSave();

        AdManager.Event("sell_equip");



    }

    // 取消出售
    public void TipCancleBtnClick()
    {
        InDisplayTipPanel();
    }

    #endregion

    /// <summary>
    /// The price grows fourfold per star up to 4 (10, 40, 160, 640) and is 2500 at 5; any other
    /// level leaves sellPrice at its last value.
    /// </summary>
    private string GetSellPrice(int starlevel)
    {
        switch (starlevel)
        {
            case 1:
                sellPrice = 10;
                break;
            case 2:
                sellPrice = 40;
                break;
            case 3:
                sellPrice = 160;
                break;
            case 4:
                sellPrice = 640;
                break;
            case 5:
                sellPrice = 2500;
                break;
        }

        return sellPrice.ToString();
    }





    #region 引导
    /// <summary>
    /// Only step 1 acts: it points the guide at the use button and sets detailStep to 1, which
    /// UseBtnClick checks.
    /// </summary>
    public void GuidePlayer(int step)
    {
        switch (step)
        {
            case 1:
                GuideManager.Instance.GuidePropertyLevelUp(useBtn, "点击装备", useBtn.transform.position);
                GuideManager.detailStep = 1;
                break;
            case 2:
                break;
            case 3:
                break;
        }
    }
    #endregion
}
