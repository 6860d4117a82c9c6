/*
 * Enemy row with integer stats keyed by Id, plus a console dump; LevelEnemyObj is its table asset.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class LevelEnemy : BaseData//敌人数据表
{
    public int Id;
    public int Hp;
    public int PunchDefence;
    public int KickDefence;
    public int Attack;
    public int UID => Id;
    public void PostLoad()
    {
    }
    /// <summary>
    /// Writes Id, Hp, both defences and Attack as one console entry, one value per line.
    /// </summary>
    public void DebugFeild()
    {
        Debug.Log(Id + "\n" + Hp + "\n" + PunchDefence + "\n" + KickDefence + "\n" + Attack);
    }
}

[Serializable]
public class LevelEnemyObj : TableAsset<LevelEnemy>
{
}
