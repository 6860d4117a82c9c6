/*
 * Drives tutorial guidance by placing a hand marker with tip text at a given screen position on an
 * overlay layer. Challenge guidance (GuideHand) shows the hand while leaving the overlay image
 * disabled. Upgrade guidance (GuidePropertyLevelUp) clones the target button onto the overlay,
 * wires the clone to a real panel handler chosen by the tip text, and enables the overlay image.
 * HideHand turns off the overlay and both markers and destroys the clone, which this component
 * owns; at most one clone exists at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideManager : MonoBehaviour
{
    public static int attackStep = -1;//引导阶段，这里始终与第几次挑战对应。

    public static int propLevelStep = -1;//商店属性升级引导阶段

    public static int shopStep = -1;//抽取装备引导阶段

    public static int detailStep = -1;//商店详情引导阶段

    /// <summary>
    /// Filled lazily by Instance and reused afterwards.
    /// </summary>
    private static GuideManager _instance;

    public Image img;//引导层

    public Transform handTrans;

    public Text handTxt;

    public Transform handTrans2;

    public Text handTxt2;

    private GameObject propCopyObj;

    public static GuideManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Searches by object name only on the first access; later calls return the cached
                // component.
                _instance = GameObject.Find("GuidePanel").GetComponent<GuideManager>();

            }
            return _instance;
        }
    }

    private void Awake()
    {
        // The overlay starts hidden, so nothing shows until a guide method activates it.
        img.gameObject.SetActive(false);
    }

    void Start()
    {
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.X))
        {
            // Pressing X logs the hand's transform position, its RectTransform position and its
            // anchoredPosition side by side for comparison.
            Debug.Log("----------:" + handTrans.transform.position + "+---rect:+" + handTrans.GetComponent<RectTransform>().position + "----+:" + handTrans.GetComponent<RectTransform>().anchoredPosition);
        }
    }

    /// <summary>
    /// 走流程检测
    /// </summary>
    public void CheckGuide()
    {
        // Only the overlay object is hidden here; the markers and any button clone are left as
        // they are.
        img.gameObject.SetActive(false);
    }

    #region 挑战引导
    public void GuideHand(string tip, Vector3 handpos)
    {
        // The overlay object is activated but its Image stays disabled, so the hand shows without
        // the layer being drawn.
        img.enabled = false;
        img.gameObject.SetActive(true);
        // Only one of the two hand markers is visible at a time.
        handTrans2.gameObject.SetActive(false);

        handTxt.text = tip;
        handTrans.gameObject.SetActive(true);
        handTrans.position = handpos;
    }

    public void HideHand()
    {
        img.enabled = false;
        img.gameObject.SetActive(false);
        handTrans.gameObject.SetActive(false);
        handTrans2.gameObject.SetActive(false);
        if (propCopyObj != null)
        {
            // Destroyed immediately so the clone disappears in the same frame.
            DestroyImmediate(propCopyObj);

        }
    }
    #endregion

    #region 属性升级引导
    public void GuidePropertyLevelUp(Button propBtn, string tip, Vector3 handpos)
    {
        if (propCopyObj != null)
        {
            // Replacing any earlier clone keeps a single copy on the overlay.
            DestroyImmediate(propCopyObj);
        }

        // Parenting the clone under img makes it show and hide together with the overlay; as first
        // sibling it draws before img's other children.
        propCopyObj = GameObject.Instantiate<GameObject>(propBtn.gameObject, img.transform);
        propCopyObj.transform.SetAsFirstSibling();
        propCopyObj.transform.position = handpos;

        if (propCopyObj.GetComponent<Canvas>())
        {
            // Only a clone carrying its own Canvas gets sorting order 8.
            propCopyObj.GetComponent<Canvas>().sortingOrder = 8;
        }

        Button copybtn = propCopyObj.GetComponent<Button>();
        // The clone is clickable even when the source button was not interactable.
        copybtn.interactable = true;

        // The tip text selects which panel handler the clone calls, e.g. "升级血量" wires
        // GymPanel.HpBuyBtnClick; a tip not listed adds no listener.
        switch (tip)
        {
            case "升级属性":
                copybtn.onClick.AddListener(UIManager.ins.GetPanel<MainPanel>().FactoryBtnClick);
                break;
            case "抽取装备":
                copybtn.onClick.AddListener(UIManager.ins.GetPanel<MainPanel>().RestaurantBtnClick);
                break;

            case "升级血量":
                copybtn.onClick.AddListener(UIManager.ins.GetPanel<GymPanel>().HpBuyBtnClick);
                break;
            case "升级攻击力":
                copybtn.onClick.AddListener(UIManager.ins.GetPanel<GymPanel>().AtkBuyBtnClick);
                break;
            case "点击抽取":
                copybtn.onClick.AddListener(UIManager.ins.GetPanel<ShopPanel>().CoinBtnClick);
                break;

            case "点击详情":
                copybtn.onClick.AddListener(UIManager.ins.GetPanel<ShopPanel>().GetDetailBtnClick);
                break;
            case "点击装备":
                copybtn.onClick.AddListener(UIManager.ins.GetPanel<DetailPanel>().UseBtnClick);
                break;
            case "查看属性":
                copybtn.onClick.AddListener(UIManager.ins.GetPanel<GamePanel>().InfoBookBtnClick);
                break;
        }

        img.gameObject.SetActive(true);
        // Unlike GuideHand, the overlay image is enabled here, so the layer itself is drawn behind
        // the clone.
        img.enabled = true;
        //小手引导点击该按钮
        if (tip == "查看属性")
        {
            // The "查看属性" tip uses the second marker and text; every other tip uses the first.
            handTrans.gameObject.SetActive(false);
            handTxt2.text = tip;
            handTrans2.gameObject.SetActive(true);
            handTrans2.transform.position = handpos;
        }
        else
        {
            handTrans2.gameObject.SetActive(false);
            handTxt.text = tip;
            handTrans.gameObject.SetActive(true);
            handTrans.position = handpos;
        }

    }
    #endregion
}
