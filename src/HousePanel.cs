/*
 * Shows the drink ids held in GameData as a grid of item copies, and moves a single mark over the
 * one the player is wearing. UpdataEquipmentList rebuilds every item and then calls
 * UpdateUseEquipment, which can also be called alone when only the worn drink has changed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// House: lists the owned drinks, four to a row, with the worn one marked; each opens its detail.
/// </summary>
public class HousePanel : BasePanel
{
    public Transform content;
    public EquipmentItem itemTemplate;
    public Sprite[] qualitySprites;
    public GameObject useMarkObj;
    public Button closeBtn;

    private readonly List<EquipmentItem> items = new List<EquipmentItem>();

    public override void Awake()
    {
        base.Awake();
        closeBtn.onClick.AddListener(CloseBtnClick);
    }

    public override void OnEnter()
    {
        OnStart(null);
        UpdataEquipmentList();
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

    public void UpdataEquipmentList()
    {
        // Old items are destroyed before rebuilding so that repeated calls don't stack copies.
        foreach (EquipmentItem item in items)
        {
            Destroy(item.gameObject);
        }
        items.Clear();
        foreach (int id in GameData.Instance.drinkEquipments)
        {
            // Drink ids are 1-based, as in GameController.drinkItems.
            DrinkItem drink = GameController.Instance.drinkItems[id - 1];
            EquipmentItem item = Instantiate(itemTemplate, content);
            // Four items per row, 200 units apart. The sixth item (index 5) lands at column 1, row
            // 1, that is (200, -200).
            item.transform.localPosition = new Vector3(items.Count % 4 * 200, -(items.Count / 4) * 200, 0);
            // Star levels start at 1, so a one-star drink uses qualitySprites[0].
            item.Init(drink, qualitySprites[drink.StarLevel - 1]);
            items.Add(item);
        }
        // Runs after the rebuild, because the mark is placed on one of the new items.
        UpdateUseEquipment();
    }

    public void UpdateUseEquipment()
    {
        DrinkItem worn = GameController.Instance.playerEquipmentDrink;
        // Matches by Id. With nothing worn, or the worn drink not in the list, used is null and
        // the mark is hidden.
        EquipmentItem used = worn == null ? null : items.Find(item => item.drinkItem.Id == worn.Id);
        useMarkObj.SetActive(used != null);
        if (used != null)
        {
            useMarkObj.transform.position = used.transform.position;
        }
    }
}
