/*
 * Enemy table row with float stats, keyed through UID by Id; EnemyDataObj wraps these rows as a
 * TableAsset.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class EnemyData : BaseData//敌人信息表
{
    public int Id;
    public float Hp;
    public float Punchdefence;
    public float Kickdefence;
    public float Attack;
    public string Name;
    public int UID => Id;
    public void PostLoad()
    {
    }
}

[Serializable]
public class EnemyDataObj : TableAsset<EnemyData>
{
}
