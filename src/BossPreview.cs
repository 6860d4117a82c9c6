/*
 * Shows a boss's unlocked-skill panel with only the chosen skill's image visible, or hides the
 * panel.
 */
using UnityEngine.UI;
using UnityEngine;

public class BossPreview : MonoBehaviour
{
    public GameObject UnLockSkillObj;
    public Image[] skillImgs;

    public void ActiveSkill(int skillId)
    {
        UnLockSkillObj.SetActive(true);
        for (var i = 0; i < skillImgs.Length; i++)
        {
            // skillId is 1-based: skillId 2 shows skillImgs[1]; 0 or above the array length hides
            // every image.
            if (i == skillId - 1)
            {
                skillImgs[i].enabled = true;
            }
            else
            {
                skillImgs[i].enabled = false;
            }
        }
    }

    public void InActiveSkill()
    {
        UnLockSkillObj.SetActive(false);

    }
}
