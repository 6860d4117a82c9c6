/*
 * Fills one equipment slot with a drink's look and opens its details when clicked. Init must run
 * before a click, because EbtnClick passes the stored drinkItem to the DetailPanel's Display.
 */
using UnityEngine.UI;
using UnityEngine;

public class EquipmentItem : MonoBehaviour
{
    public Button Ebtn;
    public Image img;
    public Image[] stars;
    public DrinkItem drinkItem;



    private void Awake()
    {
        Ebtn.onClick.AddListener(EbtnClick);
    }

    public void Init(DrinkItem drink, Sprite quality)
    {
        gameObject.SetActive(true);
        drinkItem = drink;
        // The button's own Image gets the quality frame, while img copies the sprite from the
        // drink's Image component.
        Ebtn.GetComponent<Image>().sprite = quality;
        img.sprite = drink.GetComponent<Image>().sprite;
        for (int i = 0; i < stars.Length; i++)
        {
            if (i + 1 <= drink.StarLevel)
            {
                stars[i].enabled = true;
            }
            else
            {
                stars[i].enabled = false;
            }
        }
    }


    // 点击
    private void EbtnClick()
    {
        Debug.Log("是否使用饮料：" + drinkItem.Name);

        UIManager.ins.GetPanel<DetailPanel>().Display(drinkItem);
    }


}
