/*
 * An enemy that adds no members and uses BaseEnemy's behavior unchanged.
 */
using UnityEngine;
using DG.Tweening;
public class EnemyWooder : BaseEnemy
{

}
