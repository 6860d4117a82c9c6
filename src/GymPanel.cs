/*
 * Lets the player spend coins to raise the hp or attack level kept in GameData, showing each stat
 * from the PlayerLevel table with its level and next price. Both buy buttons go through LevelUp,
 * which checks the table cap and the coin balance, charges, saves, reapplies the player's stats
 * and refreshes the texts. On entering, if the current level is 2, equals currentLevelData and
 * guide B is not done, a guide points at the hp button. Buying hp moves the guide to the attack
 * button, and buying attack ends it, with the step shared through GuideManager.propLevelStep.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gym: raises the HP or attack level by one for coins, the price rising with the level, up to the
/// last PlayerLevel row. On level 2 it guides both upgrades once, then unlocks the gym button.
/// </summary>
public class GymPanel : BasePanel
{
    [Header("---------生命---------")]
    public Text hpTxt;
    public Text hpLevelTxt;
    public Text hpPriceTxt;
    public Button hpBuyBtn;
    [Header("---------攻击---------")]
    public Text atkTxt;
    public Text atkLevelTxt;
    public Text atkPriceTxt;
    public Button atkBuyBtn;

    public Button closeBtn;

    public override void Awake()
    {
        base.Awake();
        hpBuyBtn.onClick.AddListener(HpBuyBtnClick);
        atkBuyBtn.onClick.AddListener(AtkBuyBtnClick);
        closeBtn.onClick.AddListener(CloseBtnClick);
    }

    public override void OnEnter()
    {
        UpdateInfo();
        // The guide check runs in the OnStart callback, after the panel has opened, so the guide
        // is placed over buttons that are already shown.
        OnStart(() =>
        {
            if (GameData.Instance.currentLevel == GameData.Instance.currentLevelData && GameData.Instance.currentLevel == 2 && !GameController.Instance.IsGuideB())
            {
                GuidePlayer(1);
            }
        });
    }

    public override void OnExit()
    {
        OnEnd();
    }

    private void CloseBtnClick()
    {
        OnExit();
        SoundControl.Instance.PlaySoundUI("UI点击");
    }

    public void HpBuyBtnClick()
    {
        // The GameData field is passed by ref, so LevelUp raises the hp level in place.
        LevelUp(ref GameData.Instance.hpLevel);
        // Only advances the guide when it is at step 1, which GuidePlayer(1) sets on entering.
        // Outside the guide, buying hp leaves the step untouched.
        if (GuideManager.propLevelStep == 1)
        {
            GuidePlayer(2);
        }
    }

    public void AtkBuyBtnClick()
    {
        LevelUp(ref GameData.Instance.attackLevel);
        // The second guided upgrade ends the gym guide and unlocks the gym button for good.
        if (GuideManager.propLevelStep == 2)
        {
            GuideManager.propLevelStep = -1;
            GameController.Instance.HideGuide();
            PlayerPrefs.SetInt("GuideB", 1);
            UIManager.ins.GetPanel<MainPanel>().factoryBtn.interactable = true;
        }
    }

    /// <summary>
    /// 50 coins a level: going from level 3 to 4 costs 150.
    /// </summary>
    private int Price(int level)
    {
        return 50 * level;
    }

    private void LevelUp(ref int level)
    {
        SoundControl.Instance.PlaySoundUI("UI点击");
        // A level at or above the number of PlayerLevel rows counts as maxed. With 10 rows, level
        // 10 cannot rise.
        if (level >= Table<PlayerLevel>.values.Count)
        {
            ToolManager.Instance.ShowTip("已满级");
            return;
        }
        if (GameData.Instance.coinNum < Price(level))
        {
            ToolManager.Instance.ShowTip("金币不足");
            return;
        }
        // The price is taken before level++, so it is priced at the current level: 3 to 4 costs
        // 150.
        GameController.Instance.UpdateCoin(-Price(level));
        level++;
        // The player's stats are reset after the save, so the new level takes effect on the player
        // at once.
        GameData.Instance.GameDataSave();
        GameController.Instance.player.PlayerInitData();
        UpdateInfo();
    }

    private void UpdateInfo()
    {
        hpTxt.text = Table<PlayerLevel>.Find(GameData.Instance.hpLevel).Hp.ToString();
        hpLevelTxt.text = "Lv." + GameData.Instance.hpLevel;
        hpPriceTxt.text = PriceText(GameData.Instance.hpLevel);
        atkTxt.text = Table<PlayerLevel>.Find(GameData.Instance.attackLevel).Attack.ToString();
        atkLevelTxt.text = "Lv." + GameData.Instance.attackLevel;
        atkPriceTxt.text = PriceText(GameData.Instance.attackLevel);
    }

    private string PriceText(int level)
    {
        // Uses the same cap test as LevelUp, so the price text reads MAX exactly when buying would
        // be refused as maxed.
        return level >= Table<PlayerLevel>.values.Count ? "MAX" : Price(level).ToString();
    }

    public void GuidePlayer(int step)
    {
        switch (step)
        {
            case 1:
                GuideManager.Instance.GuidePropertyLevelUp(hpBuyBtn, "升级血量", hpBuyBtn.transform.position);
                // The step is stored so that HpBuyBtnClick and AtkBuyBtnClick know which guided
                // click they are handling.
                GuideManager.propLevelStep = 1;
                break;
            case 2:
                GuideManager.Instance.GuidePropertyLevelUp(atkBuyBtn, "升级攻击力", atkBuyBtn.transform.position);
                GuideManager.propLevelStep = 2;
                break;
        }
    }
}
