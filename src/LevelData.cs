/*
 * Level table row naming up to ten enemy ids per level, keyed by Id; LevelDataObj is the matching
 * table asset.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class LevelData : BaseData//关卡信息
{
    public int Id;
    public int Enemy1;
    public int Enemy2;
    public int Enemy3;
    public int Enemy4;
    public int Enemy5;
    public int Enemy6;
    public int Enemy7;
    public int Enemy8;
    public int Enemy9;
    public int Enemy10;
    public int UID => Id;
    public void PostLoad()
    {
    }

    /// <summary>
    /// Builds a new ten-element array in slot order Enemy1 to Enemy10 on each call, so changing the
    /// array leaves the fields untouched.
    /// </summary>
    public int[] GetEnemyArray()
    {
        return new int[] { Enemy1, Enemy2, Enemy3, Enemy4, Enemy5, Enemy6, Enemy7, Enemy8, Enemy9, Enemy10};
    }
}

[Serializable]
public class LevelDataObj : TableAsset<LevelData>
{
}
