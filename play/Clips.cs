// The animator clip tables the scene hands the engine stand-in (see RuntimeAnimatorController):
// state, length, loop or next, what enters it, and the animation events in order. The first line
// is the default state.
static class Clips
{
    /// <summary>
    /// The player's table. Idle is the default and is entered by the groundidle trigger. Apart from
    /// Idle and walk, boxguipai_b is the only state marked loop. Several strikes fire one event
    /// twice with different arguments: kick fires AttackKick(0) at 0 and AttackKick(1) at 0.03 of
    /// its 0.2 seconds. hurt, both shields and both defence counters end on RevertTimerEvent a
    /// little before their length runs out, as redshield does at 0.7 of 0.75.
    /// </summary>
    public const string Player = @"
Idle 1 loop trigger=groundidle
walk 0.5 loop bool=walk
victory 1.2 bool=victory 0.1:VictoryAnimEvent(1) 0.6:VictoryAnimEvent(2) 1.0:VictoryAnimEvent(3)
hurt 0.4 int=animstate:6 0.2:RevertTimerEvent
jump 0.2 trigger=jump 0.05:JumpBack
boxrun 0.3 trigger=boxrun 0.15:AttackBoxing
kickrun 0.3 trigger=kickrun 0.15:AttackKick(1)
boxing 0.2 trigger=boxing 0.03:AttackBoxing
boxingL 0.2 trigger=boxingL 0.03:AttackBoxing
kick 0.2 trigger=kick 0:AttackKick(0) 0.03:AttackKick(1)
kickL 0.2 trigger=kickL 0:AttackKick(0) 0.03:AttackKick(1)
boxslq_l 0.3 trigger=boxslq_l 0:AttackBoxSLQStartEvent(1) 0.05:AttackBoxSLQ 0.29:BoxSLQEndEvent
boxslq_r 0.3 trigger=boxslq_r 0:AttackBoxSLQStartEvent(1) 0.05:AttackBoxSLQ 0.29:BoxSLQEndEvent
kickslt_t 0.3 trigger=kickslt_t 0.05:AttackKickSLT
kickslt_d 0.3 trigger=kickslt_d 0.05:AttackKickSLT
boxctn 0.6 trigger=boxctn 0.05:AttackBoxContinue(0) 0.2:AttackBoxContinue(1) 0.35:AttackBoxContinue(2) 0.5:AttackBoxContinue(3)
kickctn2 0.6 trigger=kickctn2 0.05:KickContinue2Event(0) 0.25:KickContinue2Event(0) 0.45:KickContinue2Event(1) 0.55:KickContinue2Event(2)
boxguipai_a 0.3 trigger=boxguipai_a 0:GuipaiAEvent(0) 0.1:GuipaiAEvent(5) 0.2:GuipaiAEvent(1)
boxguipai_b 0.3 loop trigger=boxguipai_b
boxguipai_c 0.3 trigger=boxguipai_c 0.05:GuipaiAEvent(3) 0.25:GuipaiAEvent(2)
kickshun 0.5 trigger=kickshun 0:AttackKickShun(6) 0.05:AttackKickShun(1) 0.1:AttackKickShun(5) 0.2:AttackKickShun(2) 0.3:AttackKickShun(3) 0.4:AttackKickShun(4)
boxslq_ex 0.7 trigger=boxslq_ex 0:AttackBoxSLQEX(6) 0.05:AttackBoxSLQEX(1) 0.15:AttackBoxSLQEX(2) 0.3:AttackBoxSLQEX(5) 0.45:AttackBoxSLQEX(3) 0.6:AttackBoxSLQEX(4)
kickctn 0.8 trigger=kickctn 0.05:AttackKickAContinue(1) 0.15:AttackKickAContinue(2) 0.25:AttackKickAContinue(3) 0.35:AttackKickAContinue(4) 0.45:AttackKickBContinue(0) 0.55:AttackKickBContinue(1) 0.65:AttackKickBContinue(2)
anger 1.0 trigger=anger 0:AngerAnimEvent(0) 0.2:AttackBoxContinue(0) 0.35:AttackBoxContinue(1) 0.5:AttackBoxContinue(2) 0.7:AngerAnimEvent(1)
redshield 0.75 trigger=redshield 0:ShieldEvent(0) 0.6:ShieldEvent(1) 0.7:RevertTimerEvent
blueshield 0.75 trigger=blueshield 0:ShieldEvent(0) 0.6:ShieldEvent(1) 0.7:RevertTimerEvent
boxdef_atk 0.5 trigger=boxdef_atk 0:DefAtkEnemyEvent 0.1:BoxingDefAtkEvent(0) 0.45:RevertTimerEvent
kickdef_atk 0.5 trigger=kickdef_atk 0:DefAtkEnemyEvent 0.1:KickDefAtkEvent(0) 0.45:RevertTimerEvent
";

    /// <summary>
    /// The states that every enemy table starts with, so Idle is each enemy's default. hurt and
    /// hurt2 are entered by animstate 6 and 7 rather than by a trigger. Each table opens and closes
    /// its raw string on a newline, so rows can be appended by plain concatenation.
    /// </summary>
    const string EnemyBase = @"
Idle 1 loop
walk 0.5 loop bool=walk
hurt 0.3 int=animstate:6
hurt2 0.5 int=animstate:7
open 0.5 trigger=open
";

    // The counter window (OpenAttackedTime .. CloseAttackedTime) spans the hit.
    const string Attacks = @"
attack 0.7 trigger=attack 0:Attack1(0) 0.05:Attack1(1) 0.1:OpenAttackedTime 0.2:GuideDefenseAtk 0.5:PlayerHurt{0} 0.55:CloseAttackedTime 0.6:Attack1(2) 0.65:AttackEnd
attack2 0.7 trigger=attack2 0:Attack2(0) 0.05:Attack2(1) 0.1:OpenAttackedTime 0.2:GuideDefenseAtk 0.5:PlayerHurt{0} 0.55:CloseAttackedTime 0.65:AttackEnd
";

    /// <summary>
    /// Attacks is a format string whose {0} becomes the argument part of PlayerHurt. The empty
    /// string here leaves a bare PlayerHurt, while Boss2 passes "(1f)" to get PlayerHurt(1f) in
    /// both attack rows.
    /// </summary>
    public static readonly string Enemy = EnemyBase + string.Format(Attacks, "");
    /// <summary>
    /// Boss adds a skill1 row to the plain enemy table that hurts the player once, at 0.4 seconds.
    /// </summary>
    public static readonly string Boss = Enemy + "skill1 0.7 trigger=skill1 0:AttackSkill1(0) 0.4:PlayerHurt 0.55:AttackEnd\n";
    /// <summary>
    /// Boss2's skill1 hurts twice, at 0.3 and 0.4 seconds, each time with the argument 0.5f.
    /// </summary>
    public static readonly string Boss2 = EnemyBase + string.Format(Attacks, "(1f)")
        + "skill1 0.7 trigger=skill1 0:AttackSkill1(0) 0.3:PlayerHurt(0.5f) 0.4:PlayerHurt(0.5f) 0.55:AttackEnd\n";
    /// <summary>
    /// Boss3's skill1 runs 0.9 seconds and ends on SkillAttackEnd, where Boss's ends on AttackEnd.
    /// </summary>
    public static readonly string Boss3 = Enemy
        + "skill1 0.9 trigger=skill1 0:AttackSkill1(0) 0.2:AttackSkill1(1) 0.35:PlayerHurt 0.45:AttackSkill1(2) 0.85:SkillAttackEnd\n";
    /// <summary>
    /// Boss4's attacks pass 0 to PlayerHurt, and its skill1 has no event at 0; it starts with
    /// AttackSkill1(1) at 0.05.
    /// </summary>
    public static readonly string Boss4 = EnemyBase + string.Format(Attacks, "(0)")
        + "skill1 0.9 trigger=skill1 0.05:AttackSkill1(1) 0.4:AttackSkill1(2) 0.75:PlayerHurt(1) 0.85:SkillAttackEnd\n";

    /// <summary>The sandbox fighter: its states follow animstate, and each strike checks range at once.</summary>
    public const string Player1 = @"
Idle 1 loop
run 0.5 loop int=animstate:1
boxing 0.3 int=animstate:3 0:AttackBoxing
kick 0.3 int=animstate:4 0:AttackKick
uppercut 0.3 int=animstate:5 0:AttackBoxing
scissors 0.3 int=animstate:6 0:AttackKick
cover1 0.3 int=animstate:7
cover2 0.3 int=animstate:8
death 0.5 int=animstate:9
";
}
