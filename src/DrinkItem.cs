/*
 * Holds one drink's stats as public fields, read for display, equipping and selling.
 */
using UnityEngine;


public class DrinkItem : MonoBehaviour
{

    public int Id;
    public string Name;
    public string Code;
    public int StarLevel;
    public float AttackPercent;
    public float HpPercent;
    public float Crit;
    public int CombLenght;
    public float RagePercent;
    public string description;


}
