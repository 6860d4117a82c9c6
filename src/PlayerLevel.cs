/*
 * Player level table row keyed by Level; PlayerInitData looks up separate rows for hit points,
 * attack, anger speed and crit.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class PlayerLevel : BaseData//玩家等级表
{
    public int Level;
    public int Hp;
    public int Attack;
    public float SkillSpeed;
    public float Crit;
    public int UID => Level;
    public void PostLoad()
    {
    }
}

[Serializable]
public class PlayerLevelObj : TableAsset<PlayerLevel>
{
}
