/*
 * Scene-wide feedback helpers: floating numbers, coin pickups in world space and on the UI canvas,
 * a rising warning text, enemy attack markers and a four-panel loading transition. Instance is
 * found lazily on a GameObject named "Scripts". Most effects instantiate a prefab copy, drive it
 * with a DOTween tween or sequence, and destroy it when that finishes. Coin effects report the
 * amount to GameController.GetCoin at once; two of them also add to GameData.coinNum when the coin
 * lands, through GetGamingCoin.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ToolManager : MonoBehaviour
{
    private static ToolManager _instance;
    [Header("------伤害显示----------------")]
    public GameObject hurtTxtObj;   //飘字
    [Header("------金币显示----------------")]
    public RectTransform canvasRecttrans;   //画布
    public RectTransform coinTrans; //UI金币 - 获取金币目标
    public Transform coinMaxDistanceTrans;
    public GameObject coinObj; //掉落金币 - 游戏内
    public GameObject coinUIObj;    //掉落金币 - UI
    [Header("------警告提示----------------")]
    public GameObject TipObj;   //警告提示

    [Header("------敌人攻击提示----------------")]
    public GameObject RedMark;
    public GameObject BlueMark;

    [Header("------进入游戏UI动画------------------")]
    public RectTransform LT;
    public RectTransform LD;
    public RectTransform RT;
    public RectTransform RD;

    /// <summary>
    /// Found with GameObject.Find on first use and cached; an active object named Scripts carrying
    /// this component must exist by then.
    /// </summary>
    public static ToolManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("Scripts").GetComponent<ToolManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Minimum and maximum scatter distance for UI coins.
    /// </summary>
    private Vector2 FlyOutRange;
     

    private void Start()
    {
        // Both ends are the same distance, coinTrans to coinMaxDistanceTrans, so every UI coin
        // flies out exactly that far.
        FlyOutRange.x = Vector3.Distance(coinTrans.position, coinMaxDistanceTrans.position);
        FlyOutRange.y = Vector3.Distance(coinTrans.position, coinMaxDistanceTrans.position);
         
    }

    /// <summary>
    /// 展示伤害
    /// </summary>
    public void ShowHurtObj(int num, Vector3 initpos, int hurtType = 0)
    {
        // Type 0 is white at scale 0.7; type 1 is yellow at scale 1, moved 0.1 along negative z;
        // other values stay white at 0.7. The copy starts at zero scale, grows in 0.2 s while
        // rising 3 units over 1 s, fades from 0.5 s to 1 s, and is destroyed when the rise ends.
        Color fontColor = Color.white;
        float endSize = 0.7f;
        GameObject hurtTxt = Instantiate(hurtTxtObj);
        hurtTxt.transform.position = initpos;
        hurtTxt.transform.localScale = Vector3.zero;
        switch (hurtType)
        {
            case 0:
                fontColor = new Color(1f, 1f, 1f, 1f);
                break;

            case 1:
                fontColor = new Color(1f, 1f, 0f, 1f);
                hurtTxt.transform.position += Vector3.forward * -0.1f;
                endSize = 1f;
                break;

            default:
                break;
        }
        TextMesh text = hurtTxt.GetComponentInChildren<TextMesh>();
        text.text = num.ToString();
        text.color = fontColor;
        //扶摇直上
        Sequence seq = DOTween.Sequence();
        // An independent update lets the sequence ignore Time.timeScale, so numbers still animate
        // while the game is slowed or paused.
        seq.SetUpdate(true);
        seq.Append(hurtTxt.transform.DOMoveY(initpos.y + 3, 1).OnComplete(() =>
        {
            Destroy(hurtTxt);
        }));
        seq.Join(hurtTxt.transform.DOScale(endSize, 0.2f));  //放大
        //出现结束后的半秒开始每一帧改变颜色透明度。

        float trasp = 1;
        // DOTween.To drives the local trasp, and OnUpdate copies it into the text's alpha each
        // frame.
        seq.Insert(0.5f, DOTween.To(() => { return trasp; }, x => trasp = x, 0, 0.5f).OnUpdate(() =>
        {
            text.color = new Color(fontColor.r, fontColor.g, fontColor.b, trasp);
        }));

        hurtTxt.SetActive(true);
    }

    /// <summary>
    /// 展示数量显示
    /// </summary>
    public void ShowTextObj(int num, Vector3 initpos, Color fontColor)
    {
        // Same rise, grow and fade as ShowHurtObj, with the caller's colour and a final scale of
        // 0.9.
        float endSize = 0.9f;
        GameObject hurtTxt = Instantiate(hurtTxtObj);
        hurtTxt.transform.position = initpos;
        hurtTxt.transform.localScale = Vector3.zero;
        TextMesh text = hurtTxt.GetComponentInChildren<TextMesh>();
        text.text = num.ToString();
        text.color = fontColor;
        //扶摇直上
        Sequence seq = DOTween.Sequence();
        seq.SetUpdate(true);
        seq.Append(hurtTxt.transform.DOMoveY(initpos.y + 3, 1).OnComplete(() =>
        {
            Destroy(hurtTxt);
        }));
        seq.Join(hurtTxt.transform.DOScale(endSize, 0.2f));  //放大 
        //出现结束后的半秒开始每一帧改变颜色透明度。
        float trasp = 1;
        seq.Insert(0.5f, DOTween.To(() => { return trasp; }, x => trasp = x, 0, 0.5f).OnUpdate(() =>
        {
            text.color = new Color(fontColor.r, fontColor.g, fontColor.b, trasp);
        }));
        hurtTxt.SetActive(true);
    }
    /// <summary>
    /// 金币飞入效果
    /// </summary>
    public void ShowGetCoinObj(Vector3 initpos, Vector3 endpos,int coinNum)
    {
        // The coin jumps 4.5 high to endpos in 0.4 s; GameController.GetCoin is told at once,
        // while GetGamingCoin adds to GameData.coinNum and shows the amount only on landing.
        Transform coincopy = Instantiate(coinObj).transform;
        coincopy.position = initpos;
        coincopy.DOJump(endpos, 4.5f, 1, 0.4f).OnComplete(() =>
        {
            Destroy(coincopy.gameObject);
            GetGamingCoin(coinNum);
        });
        GameController.Instance.GetCoin(coinNum);
        SoundControl.Instance.PlaySoundGO(coincopy.gameObject, "掉钱", 1f); 
    }
    /// <summary>
    /// 金币飞入效果
    /// </summary>
    public void ShowGetCoinObj(Vector3 initpos,Transform endTrans, int coinNum)
    {
        // Aims at endTrans's position at call time, so later moves of endTrans are not followed;
        // unlike the other overload it plays no sound and adds nothing on landing.
        Transform coincopy = Instantiate(coinObj).transform;
        coincopy.position = initpos;
        coincopy.DOJump(endTrans.position, 4.5f, 1, 0.4f).OnComplete(() =>
        {
            Destroy(coincopy.gameObject);
        });
        GameController.Instance.GetCoin(coinNum);
    }

    /// <summary>
    /// 进阶显示金币
    /// </summary>
    public void ShowCoinByEnemyDeath(Vector3 initpos, Transform endtrans, int coinNum)
    {
        // X moves linearly on its own deltaTime timer from initpos to the target over 0.6 s, e.g.
        // start 10, target 4: at 0.3 s x is 7. Y rises 6 in the first 0.15 s, then bounces down to
        // the target y over 0.45 s.
        Transform coincopy = Instantiate(coinObj).transform;
        coincopy.position = initpos;

        Vector3 coinPos = initpos;
        float timer = 0;
        Sequence seq = DOTween.Sequence();

        seq.Append(DOTween.To(()=>
        {
            return coinPos.x;
        },x=>coinPos.x = x,endtrans.position.x,0.6f).OnUpdate(() =>
        {
            timer += Time.deltaTime;
            float range = initpos.x - endtrans.position.x;
            float dis = timer / 0.6f * range;
            coinPos.x = initpos.x - dis;
            coincopy.position = coinPos;
        }).OnComplete(() =>
        {
            Destroy(coincopy.gameObject);
        }));

        seq.Join(DOTween.To(() =>
        {
            return coinPos.y;
        }, x => coinPos.y = x, initpos.y + 6, 0.15f).SetEase(Ease.OutQuad));

        seq.Insert(0.15f, DOTween.To(() =>
        {
            return coinPos.y;
        }, x => coinPos.y = x, endtrans.position.y,0.45f).SetEase(Ease.OutBounce));

        // GameData is credited only when the whole sequence ends; the coin is destroyed when the x
        // tween finishes, also at 0.6 s.
        seq.OnComplete(()=> 
        { 
            GetGamingCoin(coinNum);
        }); 
        GameController.Instance.GetCoin(coinNum);
        SoundControl.Instance.PlaySoundGO(coincopy.gameObject, "掉钱", 1f); 
    }

    private void GetGamingCoin(int coin)
    {
        // Adds to the stored coin count and shows the amount 2.8 above the player.
        GameData.Instance.coinNum += coin;
        ShowTextObj(coin, GameController.Instance.player.transform.position + Vector3.up*2.8f, Color.yellow);
    }

    /// <summary>
    /// 警告提示
    /// </summary>
    public void ShowTip(string content)
    {
        // Clones the tip under the template's parent, starts it at y 400 fully visible and slides
        // it to 720 over 0.8 s. The first fade goes from 1 to 1 over 0.5 s, acting as a hold; the
        // 0.3 s fade-out then destroys the copy, about 0.8 s in total.
        CanvasGroup tempCG = Instantiate(TipObj, TipObj.transform.parent).GetComponent<CanvasGroup>();
        Text text = tempCG.transform.GetComponentInChildren<Text>();
        RectTransform rectT = tempCG.GetComponent<RectTransform>();
        text.text = content;
        tempCG.alpha = 1;
        rectT.anchoredPosition = new Vector3(0, 400, 0);
        tempCG.gameObject.SetActive(true);

        rectT.DOAnchorPosY(720, 0.8f).SetEase(Ease.OutQuart);
        tempCG.DOFade(1, 0.5f).OnComplete(() =>
        {  
            //显示结束后直接开始淡出动画 
            tempCG.DOFade(0, 0.3f).OnComplete(()=> {
                Destroy(tempCG.gameObject);
            }); 
        }); 
    }

    /// <summary>
    /// 金币UI
    /// </summary>
    public void GetCoinUIEffect(Vector3 initpos,int coinnum)
    {  
        // One UI coin per coin, capped at 30; zero or negative spawns none. Each starts at initpos
        // converted through the UI camera to a screen point and back onto the canvas, flies out
        // for 0.4 s, then into coinTrans in 0.3 s and is destroyed.
        int spawnCount = Mathf.Clamp(coinnum, 0, 30);
        for (int i = 0; i < spawnCount; i++)
        {
            GameObject coin = Instantiate(coinUIObj, coinTrans);
            Vector3 tempPos = initpos;
            tempPos = RectTransformUtility.WorldToScreenPoint(GameController.Instance.uiCamera, tempPos);
            RectTransformUtility.ScreenPointToWorldPointInRectangle(canvasRecttrans, tempPos, GameController.Instance.uiCamera, out tempPos);
            coin.transform.position = tempPos;

            //飞溅坐标计算
            Vector3 outVec = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0);
            // Normalizing leaves only a direction, so the distance comes entirely from
            // FlyOutRange.
            outVec = outVec.normalized;
            // The coins scatter around the converted canvas point they start from.
            Vector3 flyPos = tempPos + outVec * UnityEngine.Random.Range(FlyOutRange.x, FlyOutRange.y);
            FlyOut(coin.transform, tempPos, flyPos);
        }
    }

    private void FlyOut(Transform coin, Vector3 init, Vector3 end)
    {
        coin.DOMove(end, 0.4f).SetEase(Ease.Linear).OnComplete(() =>
        {
            // coinTrans.position is read when the outward leg ends, so the coin heads to where the
            // UI target is at that moment.
            FlyInto(coin, coinTrans.position);
        });
    }

    private void FlyInto(Transform coin, Vector3 end)
    {
        coin.DOMove(end, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            Destroy(coin.gameObject);
        });
    }

    /// <summary>
    /// 敌人发起攻击提示
    /// 0冲拳 1冲腿
    /// </summary>
    public void EnemyAttackTip(int tipType, Vector3 pos,System.Action action = null)
    {
        // Stores tipType in GamePanel.defenseAtkType, which Defense and Hurt compare guards with;
        // 1 spawns the red marker, any other value the blue. The marker pops to 1.5 scale in 0.2 s
        // and is destroyed 0.4 s later; the optional action runs 0.5 s into the sequence.
        GamePanel.defenseAtkType = tipType;
        Transform markcopy = null;
        if (tipType == 1)
        {
            markcopy = Instantiate(RedMark).transform; 
        }
        else
        {
            markcopy = Instantiate(BlueMark).transform; 
        }
        markcopy.position = pos;
        markcopy.localScale = Vector3.zero;
        Sequence seq = DOTween.Sequence();
        seq.Append(markcopy.DOScale(1.5f, 0.2f).SetEase(Ease.OutBounce));
        seq.AppendCallback(() =>
        {
            Destroy(markcopy.gameObject,0.4f);
        });
        if (action != null)
            seq.InsertCallback(0.5f, () => {
                action();
            });
    }

    public void GameLoadingUIAnim()
    {
        // The four corner panels start off-screen at plus or minus 1181 and 1595, close on the
        // centre together in 0.2 s, hold 1 s and slide back out in 0.2 s; after these 1.4 s
        // GamePanel.isNextRound is cleared.
        LT.anchoredPosition = new Vector2(-1181, 1595);
        LD.anchoredPosition = new Vector2(-1181, -1595);
        RT.anchoredPosition = new Vector2(1181, 1595);
        RD.anchoredPosition = new Vector2(1181, -1595);

        Sequence seq = DOTween.Sequence();
        seq.Append(LT.DOAnchorPos(Vector2.zero, 0.2f));
        seq.Join(LD.DOAnchorPos(Vector2.zero, 0.2f));
        seq.Join(RT.DOAnchorPos(Vector2.zero, 0.2f));
        seq.Join(RD.DOAnchorPos(Vector2.zero, 0.2f));
        seq.AppendInterval(1);

        seq.Append(LT.DOAnchorPos(new Vector2(-1181, 1595), 0.2f));
        seq.Join(LD.DOAnchorPos(new Vector2(-1181, -1595), 0.2f));
        seq.Join(RT.DOAnchorPos(new Vector2(1181, 1595), 0.2f));
        seq.Join(RD.DOAnchorPos(new Vector2(1181, -1595), 0.2f));
        seq.OnComplete(()=> {
            GamePanel.isNextRound = false;
        });
    }

    void Update()
    {
    }
}
