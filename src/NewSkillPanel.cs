/*
 * Shows a newly unlocked skill. Display stores the skill index, picks a GIF file and a practice
 * animation name for it, shows only the matching skill item and opens the panel. The exercise
 * button switches GameController to exercise mode, loads the exercise level, closes this panel and
 * opens GamePanel after a 0.2-second tween used as a delay.
 */
using DG.Tweening;
using OldMoatGames;
using UnityEngine;
using UnityEngine.UI;

public class NewSkillPanel : BasePanel
{
    /// <summary>
    /// Filled on the first read of UIMng from UIManager.ins.
    /// </summary>
    private UIManager _uimng;

    public UIManager UIMng
    {
        get
        {
            if (_uimng == null)
            {
                _uimng = UIManager.ins;
            }
            return _uimng;
        }
    }

    /// <summary>
    /// Filled on the first read of GameContrl from GameController.Instance.
    /// </summary>
    private GameController gameController;
    public GameController GameContrl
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

    public GameObject[] skillItems;

    private int newSkillIndex;

    public Button closeBtn;
    public Button exerciseBtn;

    public AnimatedGifPlayer AnimatedGifPlayer;
    private string skillGifName;
    public override void Awake()
    {
        base.Awake();

        exerciseBtn.onClick.AddListener(ExerciseBtnClick);
        closeBtn.onClick.AddListener(CloseBtnClick);
        skillGifName = "lq.gif";

    }

    public override void OnEnter()
    {
        OnStart(null);
    }


    public override void OnExit()
    {

        OnEnd(null);
    }

    /// <summary>
    /// 根据技能不同显示不同的宝箱 按钮
    /// </summary>
    public void Display(int skillIndex)
    {
        // Stored first, because NewSkillInit reads it.
        newSkillIndex = skillIndex;
        NewSkillInit();
        for (int i = 0; i < skillItems.Length; i++)
        {
            // Only the item at skillIndex is shown; an index out of range hides every item.
            if (i == skillIndex)
            {
                skillItems[i].SetActive(true);
            }
            else
            {
                skillItems[i].SetActive(false);
            }
        }
        OnEnter();
    }


    private void CloseBtnClick()
    {
        OnExit();
        SoundControl.Instance.PlaySoundUI("UI点击");
    }

    private void ExerciseBtnClick()
    {
        // The mode is set before the exercise level loads.
        GameController.Instance.gameModel = GameModel.Exercise;
        GameController.Instance.LoadLevelExercise();
        int i = 0;
        OnExit();
        // The tween serves only as a 0.2-second delay before GamePanel opens.
        DOTween.To(() => i, x => i = x, 1, 0.2f).OnComplete(() =>
        {
            UIMng.GetPanel<GamePanel>().OnEnter();
        });

        SoundControl.Instance.PlaySoundUI("UI点击");
    }

    private void NewSkillInit()
    {
        // A GIF that is already loaded is paused before the file is swapped.
        if (AnimatedGifPlayer.FileName != "")
        {
            AnimatedGifPlayer.Pause();
        }
        skillGifName = "lq.gif";
        // Indices 0 to 5 each set a GIF and an animation name; any other index keeps "lq.gif" and
        // leaves the animation name unchanged.
        switch (newSkillIndex)
        {
            case 0:
                skillGifName = "lq.gif";
                GameContrl.exerciseSkillAnimName = "boxctn";
                break;
            case 1:
                skillGifName = "lj2.gif";
                GameContrl.exerciseSkillAnimName = "kickctn2";
                break;
            case 2:
                skillGifName = "gpqg.gif";
                GameContrl.exerciseSkillAnimName = "boxguipai_a";
                break;
            case 3:
                skillGifName = "sst.gif";
                GameContrl.exerciseSkillAnimName = "kickshun";
                break;
            case 4:
                skillGifName = "slq_ex.gif";
                GameContrl.exerciseSkillAnimName = "boxslq_ex";
                break;
            case 5:
                skillGifName = "lj.gif";
                GameContrl.exerciseSkillAnimName = "kickctn";
                break;
        }
        AnimatedGifPlayer.FileName = skillGifName;
        AnimatedGifPlayer.AutoPlay = true;
        // Init runs after FileName and AutoPlay are set, so it uses the new values.
        AnimatedGifPlayer.Init();

    }

    private void OnGifLoaded()
    {
        Debug.Log(string.Format("GIF size: width: {0}px, height: {1} px", AnimatedGifPlayer.Width, AnimatedGifPlayer.Height));
    }

    private void OnGifLoadError()
    {
        Debug.Log("Error Loading GIF");
    }

    public void OnDisable()
    {
    }

}
