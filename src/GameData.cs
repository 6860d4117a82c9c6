/*
 * Loads the player's saved progress from PlayerPrefs in Awake, keeps it in public fields, and
 * writes it back in GameDataSave, which the unlock and drink methods call at once. Skill flags and
 * owned drinks are stored as comma-joined strings. CheckSkill matches unlocked skills against the
 * end of an input string, using three tables indexed like unlockSkillDatas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's saved state: currencies, energy, level progress, attribute levels, owned and worn
/// drinks, and unlocked skills with the key sequences that play them.
/// </summary>
public class GameData : MonoBehaviour
{
    /// <summary>
    /// Cached on first use from the component on the object named Scripts.
    /// </summary>
    private static GameData _instance;
    public static GameData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("Scripts").GetComponent<GameData>();
            }
            return _instance;
        }
    }

    public int coinNum;
    public int diamondNum;
    /// <summary>
    /// Energy; a new save starts at 8.
    /// </summary>
    public int gameTimes;
    /// <summary>
    /// Neither loaded nor saved, so each run starts at 3.
    /// </summary>
    public int combTimes = 3;

    public int currentLevelData;//已到达的最远关卡
    /// <summary>
    /// Not saved. Awake sets it to currentLevelData, so each run starts on the furthest level
    /// reached.
    /// </summary>
    public int currentLevel;//选中的关卡
    public int playerLevel;

    public int hpLevel;
    public int attackLevel;
    public int angerLevel;
    public int critLevel;

    public int levelCoinNum;
    /// <summary>
    /// -1 means no drink is worn; it is the Awake default and the value RemoveDrinkEquipment sets.
    /// </summary>
    public int usingEquipmentId;

    /// <summary>
    /// "0" or "1" flags, index-matched to skillKeys. CheckSkill reads the first six.
    /// </summary>
    public string[] unlockSkillDatas;
    public int curUnLockSkillIndex;

    /// <summary>
    /// May hold one id several times, one entry per copy owned.
    /// </summary>
    public List<int> drinkEquipments = new List<int>();

    /// <summary>
    /// The skill table: the keys that end the input, the skill's animation, and whether it clears
    /// the input.
    /// </summary>
    private static readonly string[] skillKeys = { "aaa", "bbb", "aba", "bab", "a-a-a", "b-b-b" };
    /// <summary>
    /// Parallel to skillKeys: the same index picks a skill's animation and its clear flag.
    /// </summary>
    private static readonly string[] skillAnims = { "boxctn", "kickctn2", "boxguipai_a", "kickshun", "boxslq_ex", "kickctn" };
    private static readonly bool[] skillClears = { false, false, true, true, true, false };

    public int TotalLevelNum
    {
        get { return Table<LevelData>.values.Count; }
    }

    private void Awake()
    {
        coinNum = PlayerPrefs.GetInt("CoinNum", 0);
        diamondNum = PlayerPrefs.GetInt("DiamondNum", 0);
        gameTimes = PlayerPrefs.GetInt("GameTimes", 8);
        currentLevelData = PlayerPrefs.GetInt("CurrentLevelData", 1);
        currentLevel = currentLevelData;
        playerLevel = PlayerPrefs.GetInt("PlayerLevel", 1);
        hpLevel = PlayerPrefs.GetInt("HpLevel", 1);
        attackLevel = PlayerPrefs.GetInt("AttackLevel", 1);
        angerLevel = PlayerPrefs.GetInt("AngerLevel", 1);
        critLevel = PlayerPrefs.GetInt("CritLevel", 1);
        usingEquipmentId = PlayerPrefs.GetInt("UsingEquipment", -1);
        unlockSkillDatas = PlayerPrefs.GetString("UnlockSkills", "0,0,0,0,0,0").Split(',');
        curUnLockSkillIndex = PlayerPrefs.GetInt("CurUnLockSkillIndex", 0);
        string drinks = PlayerPrefs.GetString("DrinkEquipments", "");
        // An empty save gives an empty list; a piece that is not an integer makes int.Parse throw.
        drinkEquipments = drinks == "" ? new List<int>() : drinks.Split(',').Select(int.Parse).ToList();
    }

    /// <summary>
    /// Scans the skills in table order and returns the first unlocked one whose key ends the input,
    /// compared ordinally. For example, with only skill 3 unlocked, "abab" ends in "bab" and yields
    /// kickshun. With no match, skillName is empty and the result is false.
    /// </summary>
    public bool CheckSkill(string input, out string skillName)
    {
        for (int i = 0; i < skillKeys.Length; i++)
        {
            if (unlockSkillDatas[i] == "1" && input.EndsWith(skillKeys[i], StringComparison.Ordinal))
            {
                skillName = skillAnims[i];
                return true;
            }
        }
        skillName = "";
        return false;
    }

    /// <summary>
    /// An animation name missing from skillAnims gives false.
    /// </summary>
    public bool IsClearBtnStr(string skillName)
    {
        int index = Array.IndexOf(skillAnims, skillName);
        return index >= 0 && skillClears[index];
    }

    /// <summary>
    /// Records the index as the latest unlock and saves at once.
    /// </summary>
    public void UnLockSkill(int index)
    {
        unlockSkillDatas[index] = "1";
        curUnLockSkillIndex = index;
        GameDataSave();
    }

    public void GetDrinkEquipment(int id)
    {
        drinkEquipments.Add(id);
        GameDataSave();
    }

    /// <summary>
    /// Removes one copy; when the worn drink's last copy goes, it is taken off.
    /// </summary>
    public void RemoveDrinkEquipment(int id)
    {
        // Removes the first matching entry. An id not held changes nothing but is still saved.
        drinkEquipments.Remove(id);
        if (id == usingEquipmentId && !drinkEquipments.Contains(id))
        {
            GameController.Instance.DestroyUsingEquipment();
            usingEquipmentId = -1;
        }
        GameDataSave();
    }

    /// <summary>
    /// Sets the two keys without calling PlayerPrefs.Save; GameDataSave calls this first and then
    /// saves.
    /// </summary>
    public void SaveCoinDiamondData()
    {
        PlayerPrefs.SetInt("CoinNum", coinNum);
        PlayerPrefs.SetInt("DiamondNum", diamondNum);
    }

    public void GameDataSave()
    {
        SaveCoinDiamondData();
        PlayerPrefs.SetInt("GameTimes", gameTimes);
        PlayerPrefs.SetInt("CurrentLevelData", currentLevelData);
        PlayerPrefs.SetInt("PlayerLevel", playerLevel);
        PlayerPrefs.SetInt("HpLevel", hpLevel);
        PlayerPrefs.SetInt("AttackLevel", attackLevel);
        PlayerPrefs.SetInt("AngerLevel", angerLevel);
        PlayerPrefs.SetInt("CritLevel", critLevel);
        PlayerPrefs.SetInt("UsingEquipment", usingEquipmentId);
        PlayerPrefs.SetString("UnlockSkills", string.Join(",", unlockSkillDatas));
        PlayerPrefs.SetInt("CurUnLockSkillIndex", curUnLockSkillIndex);
        PlayerPrefs.SetString("DrinkEquipments", string.Join(",", drinkEquipments));
        PlayerPrefs.Save();
    }
}
