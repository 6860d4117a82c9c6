using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A screen of the UI: fades its CanvasGroup and scales its first child in on OnStart, and fades out
/// and hides itself on OnEnd, taking no taps while it fades out. The tweens run on unscaled time.
/// </summary>
public class BasePanel : MonoBehaviour
{
    public CanvasGroup CG;
    public Transform panelRoot;

    private Tween fadeTween;

    public virtual void Awake()
    {
        CG = GetComponent<CanvasGroup>();
        panelRoot = transform.GetChild(0);
    }

    public virtual void OnEnter()
    {
    }

    public virtual void OnExit()
    {
    }

    public void OnStart(Action act)
    {
        gameObject.SetActive(true);
        fadeTween.Kill();
        CG.blocksRaycasts = true;
        CG.alpha = 0f;
        panelRoot.localScale = Vector3.one * 0.8f;
        panelRoot.DOScale(1f, 0.2f).SetUpdate(true).SetEase(Ease.OutBack);
        fadeTween = CG.DOFade(1f, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            if (act != null)
            {
                act();
            }
        });
    }

    public void OnEnd(Action act = null)
    {
        fadeTween.Kill();
        CG.blocksRaycasts = false;
        fadeTween = CG.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            gameObject.SetActive(false);
            CG.blocksRaycasts = true;
            if (act != null)
            {
                act();
            }
        });
    }
}
