/*
 * Runs the settings popup: it scales the dialog in and out with DOTween and toggles sound through
 * SoundControl while swapping the matching on/off icons.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SettingPanel : BasePanel
{
    public Transform settingPanelTrans;
    public Transform settingPanel;
    public GameObject settingAudioOn;
    public GameObject settingAudioOff;
    public GameObject settingShockOn;
    public GameObject settingShockOff;
    public Button settingAudioBtn;
    public Button settingShockBtn;

    public Button settingCloseBtn;


    public override void Awake()
    {
        base.Awake();
        settingCloseBtn.onClick.AddListener(InDisplaySettingPanel);
        settingAudioBtn.onClick.AddListener(AudioBtnClick);
        settingShockBtn.onClick.AddListener(ShockBtnClick);

    }
    void Update()
    {
    }

    public void DisplaySettingPanel()
    {

        // Syncs the audio icons with SoundControl before the popup is shown.
        SettingPanelInit();

        // Moving the panel to last sibling draws it above its siblings.
        transform.SetAsLastSibling();
        settingPanelTrans.gameObject.SetActive(true);
        // The popup grows from zero scale on every opening.
        settingPanel.localScale = Vector3.zero;
        settingPanel.DOScale(Vector3.one, 0.2f).SetUpdate(true).SetEase(Ease.OutBack);//无视游戏时间缩放
    }

    public void InDisplaySettingPanel()
    {
        settingPanel.DOScale(Vector3.zero, 0.2f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(() =>
        {
            // The container is deactivated only after the shrink tween completes.
            settingPanelTrans.gameObject.SetActive(false);
        });
        SoundControl.Instance.PlaySoundUI("UI点击");
    }




    void AudioBtnClick()
    {
        // The current audio state is read from which icon is active, not from SoundOpen, so both
        // must stay in step.
        if (settingAudioOn.activeInHierarchy)
        {
            settingAudioOn.SetActive(false);
            settingAudioOff.SetActive(true);

            SoundControl.Instance.SoundOpen = false;
            SoundControl.Instance.AudioMute(true);
        }
        else
        {
            settingAudioOn.SetActive(true);
            settingAudioOff.SetActive(false);

            SoundControl.Instance.SoundOpen = true;
            SoundControl.Instance.AudioMute(false);
        }
        SoundControl.Instance.PlaySoundUI("UI点击");
    }

    void ShockBtnClick()
    {
        // The shock toggle only swaps its icons; no other setting changes here.
        if (settingShockOn.activeInHierarchy)
        {
            settingShockOn.SetActive(false);
            settingShockOff.SetActive(true);
        }
        else
        {
            settingShockOn.SetActive(true);
            settingShockOff.SetActive(false);
        }
        SoundControl.Instance.PlaySoundUI("UI点击");

    }

    void SettingPanelInit()
    {
        // Only the audio icons are set from saved state; the shock icons keep whatever state they
        // had.
        if (SoundControl.Instance.SoundOpen)
        {
            settingAudioOn.SetActive(true);
            settingAudioOff.SetActive(false);
        }
        else
        {
            settingAudioOn.SetActive(false);
            settingAudioOff.SetActive(true);
        }
    }
}
