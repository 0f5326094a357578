/*
 * Runs a battle unit's attack step, its wait before moving and its periodic second attack, and
 * provides a segment-versus-circle test. AttackExec picks one of three attack routines by the
 * unit's role and starts or stops the attack animation depending on whether it hit.
 * AttackAfterExec walks a unit into its target and swaps it for a fist skill on contact.
 * UnitInitExec gives a newly placed unit near-zero mass, and UnitWaitExec counts its wait down,
 * restores its weight and moves it on. SecondAttackExec applies effects by range to allied or
 * opposing team lists, fires bomb spreads, spawns grids of sub units or turns the unit into
 * another one, with its timers driven by the app manager's fixed delta time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using obroBex;
using obroBex.Collision;
using obroBex.Common;
using obroBex.Dynamics;
using SimpleSync;

public partial class Battle_StageUnit : SimpleSyncObject {
    //----
    private void AttackExec()
    {
        // Density is set on every call, before any early exit, so it holds even on calls that only
        // send the unit back to moving.
        SetDensity(5f);

        // A stop flag on either the owning player or this unit cancels the attack. The unit
        // returns to moving and its wait time is reloaded, so a later attack starts with a full
        // wait.
        if (m_Player.m_AttackStop || m_AttackStop) {
            SetMoveState();
            m_AttackWaitTime = GetAttackWaitTime();
            return;
        }

        // When m_DebugAttack is false the method takes the same exit as a stop, and no attack
        // routine below runs.
        if(!m_DebugAttack) {
            SetMoveState();
            m_AttackWaitTime = GetAttackWaitTime();
            return;
        }

        // The attack itself only fires once the wait time has run down to zero or below.
        if (m_AttackWaitTime <= 0f)
        {
            if(IsGhost()) {
                GhostClear();
            }

            // A rush attacker reloads its rush timer from the second-attack timing and drops any
            // looping rush aura. When it has a target, it also plays a hit effect on that target's
            // body.
            if(m_CurrentUnitParam.m_SecondAttackType == SecondAttackType.SECOND_ATTACK_RUSH) {
                m_RushTimming = m_CurrentUnitParam.m_SecondAttackTiming;

                if (m_RushAura) {
                    m_RushAura.DelLoopEffect();
                }
                if(m_TargetUnit) {
                    this.CreateEffectOneShot(null,"charge_hit01a", m_TargetUnit.GetViewPosBody());
                }
            }

            bool hit = false;
            // ai selects the routine: 2 for ordinary units, 0 for kings, healers and guards, and 1
            // for skill units. The checks run in order, so a skill unit that is also a king,
            // healer or guard ends with 1, and the boss rule below overrides both.
            int ai = 2;
            if (IsKing() || IsHealer() || IsGuard()) {
                ai = 0;
            }
            if (IsSkillUnit()) {
                ai = 1;
            }
            // In a tag match, a boss uses the ordinary routine until the displayed battle time
            // passes its king-move time, then switches to the king/healer/guard routine. Example:
            // with a king-move time of 60, a displayed time of 45 gives ai 2 and 61 gives ai 0.
            if(IsBoss() && m_SceneBattleInstance.m_TagMatchBattle) {
                if(m_SceneBattleInstance.GetDispTime() > m_SceneBattleInstance.GetBossKingMoveTime()) {
                    ai = 0;
                } else {
                    ai = 2;
                }
            }

            if(ai == 0) {
                hit = KingHealerGuardUnitAttackExec();
            } else if(ai == 1) {
                hit = SkillUnitAttackExec();
            } else {
                hit = NormalUnitAttackExec();
            }
            

            // On a hit, the animation length is the base attack animation time scaled by
            // m_FastAttackSpeedAdj. On a miss, the animation is switched off with zero length.
            if(hit) {
                m_StageUnitAnimI.SetAttack (true,GetAttackAnimTime() * m_FastAttackSpeedAdj);
            } else {
                m_StageUnitAnimI.SetAttack (false,0f);
                // A king, guard or healer that missed and has no target turns to a fixed facing.
                // The reverse flag is inverted first. With the flag false, a FRONT unit faces 0
                // and a BACK unit 180; with the flag true, the two swap.
                if(IsKing() || IsGuard() || IsHealer()) {
                    if(m_TargetUnit == null) {
                        bool reverse = !m_SceneBattleInstance.GetReverseFlg();
                        int a = reverse ? 0 : 180;
                        int b = reverse ? 180 : 0;
                        m_StageUnitAnimI.SetRotateChange((m_Player.GetFieldSide() == eFieldSide.FRONT) ? a : b);
                    }
                }
            }

            // The attack position is recorded only if the chosen routine left the unit in the
            // ATTACK state.
            if(m_State == eState.ATTACK) {
                m_AttackPos = m_Pos;
            }
        }
    }

    /// <summary>
    /// Gives true only when the same object reference is found somewhere in the opposing team's
    /// battle list. A unit that has left that list gives false.
    /// </summary>
    private bool CheckTargetAlive(Battle_StageUnit _target) {
        List<Battle_StageUnit> list = m_Player.GetOpponentTeam().GetBattleUnitList();
        for(int i=0;i<list.Count;i++) {
            if(list[i] == _target) return true;
        }
        return false;
    }

    private void AttackAfterExec() {
        // Desity_High is the move speed converted to field units by the grid size, and the
        // approach below moves at three times that. length starts at 10 but is always overwritten
        // by one of the two branches.
        float Desity_High = m_CurrentUnitParam.m_MoveSpeed * m_AppManagerInstance.OneGridSize;
        float length = 10f;

        Battle_StageUnit target = m_TargetUnit;
        // While the target is still listed, the unit steps toward it. length becomes the distance
        // between them minus the target's hit collision size, so contact counts at the target's
        // edge. Example: a distance of 0.5 with a collision size of 0.49 gives 0.01, which
        // triggers the skill.
        if(CheckTargetAlive(m_TargetUnit)) {
            UnitMoveCalc(m_Pos,target.GetPosition(),Desity_High * 3f,true);
            length = Util.CalcVec2Length (GetPosition(),target.GetPosition()) - target.m_CurrentUnitParam.m_HitCollisionSize;
        } else {
            // With the target gone, the unit targets itself with zero length, so the fist skill
            // below fires at its own position on this same call.
            target = this;
            length = 0f;
        }

        // Within 0.02 of contact, the unit creates an ATTACK_FIST skill aimed at the target's view
        // position, using its own damage range and throw speed. It then removes itself through the
        // player's sync delete, after the skill has been created.
        if (length < 0.02f) {
            CreateSkill(
                SkillType.ATTACK_FIST,
                this,
                target,
                target.GetViewPosition(),
                m_CurrentUnitParam.m_AttackDamageRange,
                m_CurrentUnitParam.m_AttackThrowSpeed
            );
            m_Player.SyncDelStageUnit (m_UniqNo, true);
        }
    }

    /// <summary>
    /// Looks up the child named "feature" under m_Status on each call. Transform.Find returns null
    /// when no such child exists, so every use below requires that child.
    /// </summary>
    public GameObject GetFeatureIcon() {
        return m_Status.transform.Find("feature").gameObject;
    }

    /// <summary>
    /// Sets the feature icon Animator's "stop" bool to the given flag.
    /// </summary>
    public void TutorialAnimStop(bool _flg) {
        GetFeatureIcon().GetComponent<Animator>().SetBool("stop",_flg);
    }

    private void UnitInitExec() {
        // Only units that are not kings, guards or healers get the scale-animation sprite switched
        // on.
        if (!IsKing() && !IsGuard() && !IsHealer()) {
            m_SprCharaScaleAnim.SetActive(true);
        }

        // The unit starts in MOVE_WAIT, and UnitWaitExec later switches it to the move state.
        m_State = eState.MOVE_WAIT;

        // While waiting, every unit except healers and guards gets a near-zero mass, kings
        // included. UnitWaitExec restores m_Weight when the wait ends.
        if(m_PhysicsObject != null) {
            if(!IsHealer() && !IsGuard()) {
                m_PhysicsObject.SetMass(0.00001f,false);
            }
        }

        // The feature icon is shown only on units that meet all of these: opposing, not a skill
        // unit, not a king, guard or healer, with a feature set, and not being loaded from a
        // replay.
        if(!IsSkillUnit()) {
            if(!IsMyUnit(this)) {
                if(!IsKing() && !IsGuard() && !IsHealer()) {
                    if(m_CurrentUnitParam.m_Feature != Feature.Feature_NONE) {
                        if(AppGlobalParam.m_ReplayMode != ReplayMode.LOAD_REPLAY) {
                            GetFeatureIcon().GetComponent<Animator>().SetBool("appear",true);
                            // The icon image index is the feature's enum value minus one.
                            GetFeatureIcon().GetComponent<Image_Change>().ChangeIndex((int)m_CurrentUnitParam.m_Feature-1);
                            // Units whose info is not a root unit ID also set the Animator's
                            // "children" bool.
                            if(!GetUnitInfo().IsRootUnitID()) {
                                GetFeatureIcon().GetComponent<Animator>().SetBool("children",true);
                            }
                        }
                    }
                }
            }
        }
    }

    private void UnitWaitExec() {
        // While the player's move stop is set, the whole method returns. The wait timer, sound
        // countdown, wait bar and shadow all freeze.
        if (m_Player.m_MoveStop) {
            return;
        }

        // The wait timer advances by fixed delta time times the sync manager's game speed, so a
        // faster game shortens the wait in real time.
        m_Timer += m_AppManagerInstance.FixedDeltaTime * SimpleSyncManager.Instance.GetGameSpeed();

        float rate = 1.0f;
        float moveWaitTime = m_MoveWaitTime;
        // Skill units use a wait of zero, so their first call goes straight to the move branch
        // below.
        if (IsSkillUnit()) {
            moveWaitTime = 0;
        }

        // The appearance-sound countdown runs on unscaled fixed delta time. The sound plays on the
        // call where the countdown first drops strictly below zero. After that the value stays
        // negative, and the outer check stops it playing again. The sound is skipped when the
        // start voice is off or the clip name is empty.
        if (m_StartSETime > 0f)
        {
            m_StartSETime -= m_AppManagerInstance.FixedDeltaTime;

            if (m_StartSETime < 0f)
            {
                string SeName = m_StageUnitAnimI.GetAppearanceSE();
                if(!m_StartVoiceOff && SeName != "") {
                    PlaySE(SeName);
                }
            }  
        }

        // Half a second into the wait, the flag is cleared so this check runs once. If the unit is
        // this player's own non-skill unit, it also sends its current position through the
        // player's sync.
        if(m_WaitPositionFlg) {
            if(m_Timer >= 0.5f) {
                m_WaitPositionFlg = false;   
                if(!IsSkillUnit()) {
                    if(IsMyUnit(this)) {
                        m_Player.SyncSetPosition (
                            this,
                            GetPosition()
                        );
                    }
                }
            }
        }

        // rate fills the wait bar. Example: m_MoveWaitTime 2 and m_Timer 0.5 give 0.25. Skill
        // units never enter this branch, so their bar shows 1.
        if (m_Timer < moveWaitTime)
        {
            rate = m_Timer / m_MoveWaitTime;

            SetColorAnim(ColorAnim.MOVE_WAIT_ON);
        }
        else
        {
            // When the wait is over, the timer display is hidden and the timer is reset. The unit
            // is then set to move and any attack animation is cancelled.
            m_StatusTimer.SetActive(false);

            m_Timer = 0f;
            SetMoveState();

            AttackAnimCancel();

            if (m_PhysicsObject != null)
            {
                // Restores the mass lowered in UnitInitExec to the unit's weight. The second
                // argument is true only for tower units that are not kings.
                m_PhysicsObject.SetMass(m_CurrentUnitParam.m_Weight,!IsKing()&&IsTowerUnit());
            }

            // Ordinary units hide their level display and refresh their status tap handling.
            if (!IsKing() && !IsGuard() && !IsHealer())
            {
                m_Level.SetActive(false);
                StatusTap_Update();
            }

            // For the own player only, healers and guards get a 2-second exec timer once they
            // start moving.
            if (m_Player.IsMy()) {
                if (IsHealer()) {
                    m_HealerExecTime = 2f;
                }
                if (IsGuard()) {
                    m_GuardExecTime = 2f;
                }
            }
        }

        // Runs on every call after the move-stop check. The shadow's alpha follows the character's
        // alpha scaled by m_ShadowAlphaBase. Example: a base of 0.5 and a character alpha of 0.4
        // give a shadow alpha of 0.2.
        Color col = m_SprChara.GetComponent<SpriteRenderer>().color;
        Color scol = m_SprShadow.GetComponent<SpriteRenderer>().color;
        scol.a = m_ShadowAlphaBase * col.a;
        m_SprShadow.GetComponent<SpriteRenderer>().color = scol;

        m_SprUnitWaitBar.GetComponent<Image>().fillAmount = rate;
    }

    /// <summary>
    /// Plain 2D dot product, used by the segment test below.
    /// </summary>
    public static float DotProduct(Vector2 v1, Vector2 v2)
    {
        return v1.x * v2.x + v1.y * v2.y;
    }

    /// <summary>
    /// True if the segment from aV0 to aV1 comes within aCircleRadius of the centre. The projection
    /// of the centre onto the segment picks the nearest endpoint or the perpendicular distance.
    /// Example: for the segment (0,0)-(4,0) and a circle at (2,1) with radius 1, projection is 8 and
    /// segmentLengthSq is 16, so distanceSq is 5 - 8/16*8 = 1, which is within 1 and returns true.
    /// </summary>
    public static bool Check_SegmentWithCircle(
      Vector2 aV0,
      Vector2 aV1,
      Vector2 aCircleCenter,
      float aCircleRadius)
    {
        float radiusSq = aCircleRadius * aCircleRadius;
        Vector2 v2 = aV1 - aV0;
        Vector2 v1 = aCircleCenter - aV0;
        float projection = DotProduct(v2, v1);
        // A negative projection means the centre lies behind aV0. aV0 is then the nearest point,
        // and the test uses the direct distance to it.
        if (projection < 0f)
            return v1.magnitude <= aCircleRadius;
        float segmentLengthSq = DotProduct(v2, v2);
        // The centre lies past aV1, so aV1 is the nearest point. A zero-length segment never
        // reaches here, because projection is then 0 and not greater than segmentLengthSq.
        if (projection > segmentLengthSq)
        {
            float magnitude = (aV1 - aCircleCenter).magnitude;
            return magnitude * magnitude <= radiusSq;
        }
        else
        {
            // By Pythagoras, the squared perpendicular distance is the squared length of v1 minus
            // the squared length of its projection onto the segment, and projection squared over
            // segmentLengthSq is that squared projected length.
            float distanceSq = DotProduct(v1, v1) - projection / segmentLengthSq * projection;
            return distanceSq <= radiusSq;
        }
    }

    //----------------------
    private void SecondAttackExec() {
        // Each case runs on every call for this unit's second-attack type, and types not listed do
        // nothing. The area cases measure each listed unit's distance minus its hit collision size
        // and compare it with m_SecondAttackRange cells times OneGridSize. Example: a range of 2
        // with a grid size of 0.5 gives 1, so a unit 1.3 away with collision size 0.4 sits at 0.9
        // and is affected.
        switch (m_CurrentUnitParam.m_SecondAttackType) {
            case SecondAttackType.EF_SECOND_ATTACK_HEAL:
                {
                    // Area heal: every ally in range gets a heal, except this unit and kings. The
                    // heal uses the reaction time and damage timing, with the reaction value as
                    // its strength.
                    List<Battle_StageUnit> stageUnits = GetPlayer ().GetMyTeam ().GetBattleUnitList ();
                    Vector2 vec = GetPosition ();
                    for (int f = 0; f < stageUnits.Count; f++) {
                        Battle_StageUnit stageUnit = stageUnits [f];
                        if (stageUnit == this)
                            continue;
                        float length = ((Vector2)stageUnit.GetPosition () - vec).magnitude - stageUnit.m_CurrentUnitParam.m_HitCollisionSize;
                        float range = m_CurrentUnitParam.m_SecondAttackRange * m_AppManagerInstance.OneGridSize;
                        if (length <= range) {
                            if(!stageUnit.IsKing()) {
                                stageUnit.SetHealTime(m_CurrentUnitParam.m_SecondAttackReactionTime,m_CurrentUnitParam.m_SecondAttackDamageTiming,m_CurrentUnitParam.m_SecondAttackReactionValue);
                            }
                        }
                    }
                }
                break;

            case SecondAttackType.EF_SECOND_ATTACK_HEAL_ONE:
                {
                    List<Battle_StageUnit> stageUnits = GetPlayer ().GetMyTeam ().GetBattleUnitList ();
                    // The single heal measures view positions rather than logical positions. It
                    // keeps the in-range, non-king ally with the lowest HP ratio. hp_min starts at
                    // 1, so allies at full health are never chosen, and on a tie the earlier list
                    // entry wins.
                    Vector2 vec = GetViewPosition ();

                    float hp_min = 1f;
                    int targetNo = -1;
                    for (int f = 0; f < stageUnits.Count; f++) {
                        Battle_StageUnit stageUnit = stageUnits [f];
                        if (stageUnit == this)
                            continue;
                        float length = ((Vector2)stageUnit.GetViewPosition () - vec).magnitude - stageUnit.m_CurrentUnitParam.m_HitCollisionSize;
                        float range = m_CurrentUnitParam.m_SecondAttackRange * m_AppManagerInstance.OneGridSize;
                        if (length <= range) {
                            if(!stageUnit.IsKing()) {
                                float hp_rate = stageUnit.m_HpNow/stageUnit.m_HpMax;
                                if(hp_rate < hp_min) {
                                    targetNo = f;
                                    hp_min = hp_rate;
                                }
                            }
                        }
                    }

                    // targetNo stays -1 when no ally qualified, and then neither the effect nor
                    // the heal happens.
                    if(targetNo >= 0) {
                        Battle_StageUnit stageUnit = stageUnits [targetNo];
                        Vector2 pos = stageUnit.GetViewPosition ();
                        CreateEffectOneShot(
                            transform.parent,
                            "siga_heal_receive01a",
                            pos
                        );
                        stageUnit.SetHealTime(m_CurrentUnitParam.m_SecondAttackReactionTime,m_CurrentUnitParam.m_SecondAttackDamageTiming,m_CurrentUnitParam.m_SecondAttackReactionValue);
                    }
                }
                break;

            case SecondAttackType.EF_SECOND_ATTACK_POISON:
                {
                    // Poison: every opposing unit in range gets a poison timer carrying the damage
                    // value, with this unit passed as its source.
                    List<Battle_StageUnit> stageUnits = GetPlayer ().GetOpponentTeam ().GetBattleUnitList ();
                    Vector2 vec = GetPosition ();
                    for (int f = 0; f < stageUnits.Count; f++) {
                        Battle_StageUnit stageUnit = stageUnits [f];
                        if (stageUnit == this)
                            continue;
                        float length = ((Vector2)stageUnit.GetPosition () - vec).magnitude - stageUnit.m_CurrentUnitParam.m_HitCollisionSize;
                        float range = m_CurrentUnitParam.m_SecondAttackRange * m_AppManagerInstance.OneGridSize;
                        if (length <= range) {
                            stageUnit.SetPoisonTime(m_CurrentUnitParam.m_SecondAttackReactionTime,m_CurrentUnitParam.m_SecondAttackDamageTiming,m_CurrentUnitParam.m_SecondAttackDamageValue,this);
                        }
                    }
                }
                break;

            case SecondAttackType.EF_SECOND_ATTACK_SLEEP:
                {
                    // Sleep: every opposing unit in range is put to sleep for the reaction time.
                    List<Battle_StageUnit> stageUnits = GetPlayer ().GetOpponentTeam ().GetBattleUnitList ();
                    Vector2 vec = GetPosition ();
                    for (int f = 0; f < stageUnits.Count; f++) {
                        Battle_StageUnit stageUnit = stageUnits [f];
                        if (stageUnit == this)
                            continue;
                        float length = ((Vector2)stageUnit.GetPosition () - vec).magnitude - stageUnit.m_CurrentUnitParam.m_HitCollisionSize;
                        float range = m_CurrentUnitParam.m_SecondAttackRange * m_AppManagerInstance.OneGridSize;
                        if (length <= range) {
                            stageUnit.SetSleepTime(m_CurrentUnitParam.m_SecondAttackReactionTime);
                        }
                    }
                }
                break;

            case SecondAttackType.EF_SECOND_ATTACK_PARALYSIS_HEAL:
                {
                    // Two passes. The first paralyses every opposing unit in range. The second
                    // heals every ally in range except kings; it does not skip this unit, so the
                    // unit can heal itself.
                    List<Battle_StageUnit> stageUnits = GetPlayer ().GetOpponentTeam ().GetBattleUnitList ();
                    Vector2 vec = (Vector2)GetPosition ();
                    for (int f = 0; f < stageUnits.Count; f++) {
                        Battle_StageUnit stageUnit = stageUnits [f];
                        if (stageUnit == this)
                            continue;
                        float length = ((Vector2)stageUnit.GetPosition () - vec).magnitude - stageUnit.m_CurrentUnitParam.m_HitCollisionSize;
                        float range = m_CurrentUnitParam.m_SecondAttackRange * m_AppManagerInstance.OneGridSize;
                        if (length <= range) {
                            stageUnit.SetParalysisTime(m_CurrentUnitParam.m_SecondAttackReactionTime);
                        }
                    }

                    stageUnits = GetPlayer ().GetMyTeam ().GetBattleUnitList ();
                    vec = GetPosition ();
                    for (int f = 0; f < stageUnits.Count; f++) {
                        Battle_StageUnit stageUnit = stageUnits [f];
                        float length = ((Vector2)stageUnit.GetPosition () - vec).magnitude - stageUnit.m_CurrentUnitParam.m_HitCollisionSize;
                        float range = m_CurrentUnitParam.m_SecondAttackRange * m_AppManagerInstance.OneGridSize;
                        if (length <= range) {
                            if(!stageUnit.IsKing()) {
                                stageUnit.SetHealTime(m_CurrentUnitParam.m_SecondAttackReactionTime,m_CurrentUnitParam.m_SecondAttackDamageTiming,m_CurrentUnitParam.m_SecondAttackReactionValue);
                            }
                        }
                    }
                }
                break;

            case SecondAttackType.EF_SECOND_ATTACK_BOMB:
                {
                    // The bomb counter accumulates on each call and resets to zero once it passes
                    // the interval.
                    m_BombExecCount += m_AppManagerInstance.FixedDeltaTime;

                    int cnt       = m_CurrentUnitParam.m_SecondAttackBombCount;
                    float areaAng = m_CurrentUnitParam.m_SecondAttackBombAreaAng;
                    float length  = m_CurrentUnitParam.m_SecondAttackBombLength;
                    // The interval on the unit's current parameters is set to 2 seconds on every
                    // call, so the comparison below always uses 2 whatever value the parameters
                    // held.
                    m_CurrentUnitParam.m_SecondAttackBombTimming = 2.0f;

                    if (m_BombExecCount > m_CurrentUnitParam.m_SecondAttackBombTimming)
                    {
                        m_BombExecCount = 0f;

                        // The firing direction starts as up, (0,1), and is rotated by the negated
                        // facing angle. Each bomb lands length units from the view position along
                        // its direction.
                        float rot = m_StageUnitAnimI.GetRotate();

                        Vector3 rotDef = new Vector3(0,1,0);
                        Vector3 targetPos;
                        // A single bomb flies straight along the facing.
                        if(cnt == 1) {
                            rotDef = Quaternion.Euler(0, 0, -rot) * rotDef;
                            targetPos = GetViewPosition() + (rotDef * length);
                            CreateSkill (
                                SkillType.EF_TAP_SKILL_BOMB,
                                this,
                                null,
                                targetPos,
                                m_CurrentUnitParam.m_AttackDamageRange,
                                m_CurrentUnitParam.m_AttackThrowSpeed
                            );
                        } else {
                            // Several bombs fan out evenly across areaAng, centred on the facing,
                            // with the first and last at the edges. Example: areaAng 60 and cnt 3
                            // give offsets of -30, 0 and +30 degrees. A count of 0 or less fires
                            // nothing, because the loop does not run.
                            float halfAreaAng = areaAng * 0.5f;
                            float areaAngUnit = areaAng / (cnt-1);
                            for(int i=0;i<cnt;i++) {
                                float angTarget = (-rot) + (-halfAreaAng + ((areaAngUnit) * i));
                                Vector3 rotWk = Quaternion.Euler(0, 0,angTarget) * rotDef;
                                Vector3 targetPosWk = GetViewPosition() + (rotWk * length);
                                CreateSkill (
                                    SkillType.EF_TAP_SKILL_BOMB,
                                    this,
                                    null,
                                    targetPosWk,
                                    m_CurrentUnitParam.m_AttackDamageRange,
                                    m_CurrentUnitParam.m_AttackThrowSpeed
                                );
                            }
                        }
                    }
                }
                break;

            case SecondAttackType.EF_SECOND_ATTACK_ATTACKPOWERUP_ALL:
                {
                    // Every ally in range, this unit included, gets a timed attack boost and a
                    // correction value, both taken from the reaction value.
                    List<Battle_StageUnit> stageUnits = GetPlayer ().GetMyTeam ().GetBattleUnitList ();
                    Vector2 vec = GetPosition ();
                    for (int f = 0; f < stageUnits.Count; f++) {
                        Battle_StageUnit stageUnit = stageUnits [f];
                        float length = ((Vector2)stageUnit.GetPosition () - vec).magnitude - stageUnit.m_CurrentUnitParam.m_HitCollisionSize;
                        float range = m_CurrentUnitParam.m_SecondAttackRange * m_AppManagerInstance.OneGridSize;
                        if (length <= range) {
                            stageUnit.SetAttackPowerUpTime(m_CurrentUnitParam.m_SecondAttackReactionTime,m_CurrentUnitParam.m_SecondAttackReactionValue);
                            stageUnit.SetAttackPowerUpCorrectValue(m_CurrentUnitParam.m_SecondAttackReactionValue);
                        }
                    }
                }
                break;

            case SecondAttackType.EF_SECOND_ATTACK_PARALYSIS:
                {
                    List<Battle_StageUnit> stageUnits = GetPlayer ().GetOpponentTeam ().GetBattleUnitList ();
                    Vector2 vec = GetPosition ();
                    for (int f = 0; f < stageUnits.Count; f++) {
                        Battle_StageUnit stageUnit = stageUnits [f];
                        float length = ((Vector2)stageUnit.GetPosition () - vec).magnitude - stageUnit.m_CurrentUnitParam.m_HitCollisionSize;
                        float range = m_CurrentUnitParam.m_SecondAttackRange * m_AppManagerInstance.OneGridSize;
                        if (length <= range) {
                            stageUnit.SetParalysisTime(m_CurrentUnitParam.m_SecondAttackReactionTime);
                        }
                    }
                }
                break;

            case SecondAttackType.EF_SECOND_ATTACK_CONFUSION:
                {
                    List<Battle_StageUnit> stageUnits = GetPlayer ().GetOpponentTeam ().GetBattleUnitList ();
                    Vector2 vec = GetPosition ();
                    for (int f = 0; f < stageUnits.Count; f++) {
                        Battle_StageUnit stageUnit = stageUnits [f];
                        float length = ((Vector2)stageUnit.GetPosition () - vec).magnitude - stageUnit.m_CurrentUnitParam.m_HitCollisionSize;
                        float range = m_CurrentUnitParam.m_SecondAttackRange * m_AppManagerInstance.OneGridSize;
                        if (length <= range) {
                            stageUnit.SetConfusionTime(m_CurrentUnitParam.m_SecondAttackReactionTime);
                        }
                    }
                }
                break;

            case SecondAttackType.EF_SECOND_ATTACK_SPEEDDOWN:
                {
                    List<Battle_StageUnit> stageUnits = GetPlayer ().GetOpponentTeam ().GetBattleUnitList ();
                    Vector2 vec = GetPosition ();
                    for (int f = 0; f < stageUnits.Count; f++) {
                        Battle_StageUnit stageUnit = stageUnits [f];
                        float length = ((Vector2)stageUnit.GetPosition () - vec).magnitude - stageUnit.m_CurrentUnitParam.m_HitCollisionSize;
                        float range = m_CurrentUnitParam.m_SecondAttackRange * m_AppManagerInstance.OneGridSize;
                        if (length <= range) {
                            stageUnit.SetSpeedDownTime(m_CurrentUnitParam.m_SecondAttackReactionTime,m_CurrentUnitParam.m_SecondAttackReactionValue);
                        }
                    }
                }
                break;

            case SecondAttackType.EF_SECOND_ATTACK_ATTACKPOWERUP_ATTR:
                {
                    // Runs the same in-range ally pass as the all-allies case, this unit included,
                    // with the same timer and correction calls.
                    List<Battle_StageUnit> stageUnits = GetPlayer ().GetMyTeam ().GetBattleUnitList ();
                    Vector2 vec = GetPosition ();
                    for (int f = 0; f < stageUnits.Count; f++) {
                        Battle_StageUnit stageUnit = stageUnits [f];
                        float length = ((Vector2)stageUnit.GetPosition () - vec).magnitude - stageUnit.m_CurrentUnitParam.m_HitCollisionSize;
                        float range = m_CurrentUnitParam.m_SecondAttackRange * m_AppManagerInstance.OneGridSize;
                        if (length <= range) {
                            stageUnit.SetAttackPowerUpTime(m_CurrentUnitParam.m_SecondAttackReactionTime, m_CurrentUnitParam.m_SecondAttackReactionValue);
                            stageUnit.SetAttackPowerUpCorrectValue(m_CurrentUnitParam.m_SecondAttackReactionValue);
                        }
                    }
                }
                break;

            case SecondAttackType.EF_SECOND_ATTACK_TAP_ATTACKPOWERUP:
                {
                    // This only runs while no tap timing or tap start is active and the tap count
                    // is still under the threshold. Nearby allies other than this unit then get
                    // the TARGET_OFF colour animation, and nothing else is applied here.
                    if(m_TapTimingCount == 0 && m_TapStartTime == 0) {
                        if(m_TapCount < m_CurrentUnitParam.m_SecondAttackThreshold) {
                            List<Battle_StageUnit> stageUnits = GetPlayer().GetMyTeam().GetBattleUnitList ();
                            Vector2 vec = GetPosition();
                            for (int f = 0; f < stageUnits.Count; f++) {
                                Battle_StageUnit stageUnit = stageUnits [f];
                                if (stageUnit == this)
                                    continue;
                                float length = ((Vector2)stageUnit.GetPosition () - vec).magnitude - stageUnit.m_CurrentUnitParam.m_HitCollisionSize;
                                float range = m_CurrentUnitParam.m_SecondAttackRange * m_AppManagerInstance.OneGridSize;
                                if (length <= range) {
                                    stageUnit.SetColorAnim(ColorAnim.TARGET_OFF);
                                }
                            }
                        }
                    }
                }
                break;

            case SecondAttackType.SECOND_ATTACK_SUBUNIT_HISO:
                {
                    // Spawning counts down only while the timer is positive. On expiry it is
                    // reloaded from the second-attack timing, so a timing of zero or less stops
                    // all further spawns after this one.
                    if (m_SubUnitTimming > 0f)
                    {
                        m_SubUnitTimming -= m_AppManagerInstance.FixedDeltaTime;

                        if (m_SubUnitTimming <= 0f)
                        {
                            m_SubUnitTimming = m_CurrentUnitParam.m_SecondAttackTiming;

                            // cnt is the width of a near-square grid, ceil(sqrt(count)). The sub
                            // unit's info comes from the "m_SecondAttackSubUnitID" entry, set to
                            // this unit's class, level and skill, and its collision size sets the
                            // cell spacing adj.
                            int cnt = Mathf.CeilToInt(Mathf.Sqrt(m_CurrentUnitParam.m_SecondAttackSubUnitCount));
                            Vector3 sr = GetViewPosition();
                            Vector3 st = sr;

                            UNIT_INFO info  = GetUnitInfo().CreateSubUnitInfo ("m_SecondAttackSubUnitID");
                            info.BattleCalcSetupLevel (
                                GetUnitInfo ().Data.m_ClassID,
                                GetUnitInfo ().Data.m_Level,
                                GetUnitInfo ().Data.m_Skill
                            );
                            info.UnitParamCalc ();

                            float scl = m_CurrentUnitParam.m_SecondAttackReactionValue;
                            // A reaction value of zero is treated as a scale of 1, so this factor
                            // never shrinks the spacing to nothing.
                            if (scl == 0f) {
                                scl = 1f;
                            }
                            float adj = ((info.ParamCalc.m_CollisionSize + 0.2f) * scl)*0.2f;

                            // addX and addY offset the grid so it sits centred on sr. colRest is
                            // the number of units in the first row, and every later row holds cnt.
                            float addX = -(cnt * adj) + adj;
                            float addY = cnt * adj - adj;

                            int colRest = m_CurrentUnitParam.m_SecondAttackSubUnitCount % cnt;
                            if (colRest == 0) {
                                colRest = cnt;
                            }

                            int xLen = 0;
                            int yLen = 0;
                            float jamC = 1f;
                            // The BACK side mirrors the offsets and the step direction. The
                            // reverse flag mirrors the origin through zero and recomputes its z
                            // from the player's priority.
                            if (m_Player.GetFieldSide() == eFieldSide.BACK) {
                                addX *= -1;
                                addY *= -1;
                                jamC *= -1;
                            }
                            if (m_SceneBattleInstance.GetReverseFlg()) {
                                sr.x *= -1;
                                sr.y *= -1;
                                sr = new Vector3(sr.x,sr.y,m_Player.CalcPriorityZ(sr.y));
                            }
                            // Example: count 5, adj 0.1, FRONT side, giving cnt 3, colRest 2, addX
                            // -0.2 and addY 0.2. The first row sits at sr.y+0.1, with x at
                            // sr.x-0.1 and sr.x, shifted by 0.05 to sr.x-0.05 and sr.x+0.05. The
                            // second row holds 3 units at sr.x-0.1, sr.x and sr.x+0.1, all at
                            // sr.y.
                            for(int i=0;i<m_CurrentUnitParam.m_SecondAttackSubUnitCount;i++) {
                                st.x = sr.x + (addX * 0.5f) + (adj * (xLen) * jamC);
                                st.y = sr.y + (addY * 0.5f) - (adj * (yLen) * jamC);
                                st.z = 0;
                                // A short first row is shifted by half the width it lacks, so it
                                // sits centred over the full rows.
                                if(yLen == 0 && colRest != cnt) {
                                    float basex1 = sr.x + (addX * 0.5f) + (adj * (colRest-1) * jamC);
                                    float basex2 = sr.x + (addX * 0.5f) + (adj * (cnt-1) * jamC);
                                    float addx = (basex2-basex1) * 0.5f;
                                    st.x +=  addx;
                                }
                                // xLen and yLen are the column and row indices. The first row
                                // wraps after colRest units and later rows after cnt.
                                xLen += 1;
                                if(yLen == 0) {
                                    if(xLen == colRest) {
                                        xLen = 0;
                                        yLen += 1;
                                    }
                                } else {
                                    if(xLen == cnt) {
                                        xLen = 0;
                                        yLen += 1;
                                    }
                                }
                                // Each spawn is sent through the player's sync add. The fourth
                                // argument is true only for the first unit of the batch.
                                m_Player.SyncAddStageUnit (
                                    info.ID,
                                    st,
                                    true,
                                    i==0,
                                    1f
                                );
                            }
                            // The attack animation and the first skill sound play once per batch,
                            // after every spawn has been sent.
                            m_StageUnitAnimI.SetAttack (true,GetAttackAnimTime());
                            PlaySE(GetSkillSE(0,0));
                        }
                    }          
                }
                break;

            case SecondAttackType.SECOND_ATTACK_SUBUNIT_ORBLING:
                {
                    // Runs the same steps as the previous case: the same countdown, grid layout,
                    // spawn calls, animation and sound. Only the case label differs.
                    if (m_SubUnitTimming > 0f)
                    {
                        m_SubUnitTimming -= m_AppManagerInstance.FixedDeltaTime;

                        if (m_SubUnitTimming <= 0f)
                        {
                            m_SubUnitTimming = m_CurrentUnitParam.m_SecondAttackTiming;

                            int cnt = Mathf.CeilToInt(Mathf.Sqrt(m_CurrentUnitParam.m_SecondAttackSubUnitCount));
                            Vector3 sr = GetViewPosition();
                            Vector3 st = sr;

                            UNIT_INFO info  = GetUnitInfo().CreateSubUnitInfo ("m_SecondAttackSubUnitID");
                            info.BattleCalcSetupLevel (
                                GetUnitInfo ().Data.m_ClassID,
                                GetUnitInfo ().Data.m_Level,
                                GetUnitInfo ().Data.m_Skill
                            );
                            info.UnitParamCalc ();

                            float scl = m_CurrentUnitParam.m_SecondAttackReactionValue;
                            if (scl == 0f) {
                                scl = 1f;
                            }
                            float adj = ((info.ParamCalc.m_CollisionSize + 0.2f) * scl)*0.2f;

                            float addX = -(cnt * adj) + adj;
                            float addY = cnt * adj - adj;

                            int colRest = m_CurrentUnitParam.m_SecondAttackSubUnitCount % cnt;
                            if (colRest == 0) {
                                colRest = cnt;
                            }

                            int xLen = 0;
                            int yLen = 0;
                            float jamC = 1f;
                            if (m_Player.GetFieldSide() == eFieldSide.BACK) {
                                addX *= -1;
                                addY *= -1;
                                jamC *= -1;
                            }
                            if (m_SceneBattleInstance.GetReverseFlg()) {
                                sr.x *= -1;
                                sr.y *= -1;
                                sr = new Vector3(sr.x,sr.y,m_Player.CalcPriorityZ(sr.y));
                            }
                            for(int i=0;i<m_CurrentUnitParam.m_SecondAttackSubUnitCount;i++) {
                                st.x = sr.x + (addX * 0.5f) + (adj * (xLen) * jamC);
                                st.y = sr.y + (addY * 0.5f) - (adj * (yLen) * jamC);
                                st.z = 0;
                                if(yLen == 0 && colRest != cnt) {
                                    float basex1 = sr.x + (addX * 0.5f) + (adj * (colRest-1) * jamC);
                                    float basex2 = sr.x + (addX * 0.5f) + (adj * (cnt-1) * jamC);
                                    float addx = (basex2-basex1) * 0.5f;
                                    st.x +=  addx;
                                }
                                xLen += 1;
                                if(yLen == 0) {
                                    if(xLen == colRest) {
                                        xLen = 0;
                                        yLen += 1;
                                    }
                                } else {
                                    if(xLen == cnt) {
                                        xLen = 0;
                                        yLen += 1;
                                    }
                                }
                                m_Player.SyncAddStageUnit (
                                    info.ID,
                                    st,
                                    true,
                                    i==0,
                                    1f
                                );
                            }
                            m_StageUnitAnimI.SetAttack (true,GetAttackAnimTime());
                            PlaySE(GetSkillSE(0,0));
                        }
                    }          
                }
                break;

            case SecondAttackType.SECOND_ATTACK_UNIT_TRANSFORM:
                {
                    // The transform fires once. The fly timer counts down, and when it crosses
                    // zero it is set to 0, so the positive check never passes again.
                    if (m_ShinenFlyTime > 0f)
                    {
                        m_ShinenFlyTime -= m_AppManagerInstance.FixedDeltaTime;

                        if (m_ShinenFlyTime <= 0f)
                        {
                            this.CreateEffectOneShot(null,"division_smoke01a", GetViewPosition());

                            // The replacement spawns at this unit's view position, mirrored
                            // through zero when the reverse flag is set.
                            Vector3 sr = GetViewPosition();

                            if (m_SceneBattleInstance.GetReverseFlg()) {
                                sr.x *= -1;
                                sr.y *= -1;
                            }

                            UNIT_INFO info  = GetUnitInfo().CreateSubUnitInfo ("m_SecondAttackSubUnitID");

                            info.BattleCalcSetupLevel (
                                GetUnitInfo ().Data.m_ClassID,
                                GetUnitInfo ().Data.m_Level,
                                GetUnitInfo ().Data.m_Skill
                            );
                            info.UnitParamCalc ();

                            // The new unit starts at this unit's current HP relative to its
                            // maximum.
                            float parcent = m_HpNow / m_HpMax;
                            Battle_StageUnit stageUnit = m_Player.CmdAddStageUnit (
                                info,
                                sr,
                                true,
                                false,
                                parcent
                            );
                            // The replacement takes over this unit's state, target and target
                            // position. Its tap skill is cleared and it is made fully visible.
                            stageUnit.m_CurrentUnitParam.m_TapSkillType = TapSkillType.TAP_SKILL_NONE;
                            stageUnit.m_State = m_State;
                            stageUnit.m_TargetUnit = m_TargetUnit;
                            stageUnit.m_TargetPos = m_TargetPos;
                            stageUnit.SetAlpha(1f);

                            m_ShinenFlyTime = 0f;

                            // This unit is flagged hidden with a 0.15 hide timer, and a second
                            // smoke effect plays at its body.
                            m_HideFlg = true;
                            m_HideTimer = 0.15f;

                            this.CreateEffectOneShot(null,"division_smoke01a", GetViewPosBody());

                            // m_DeadAuraExec is cleared before the damage call. The call then
                            // deals HpMax + 1, one more than the unit's maximum HP, with this unit
                            // as the source.
                            m_DeadAuraExec = false;
                            SetDamage(
                                GetUnitInfo().HpMax + 1,
                                true,
                                true,
                                false,
                                true,
                                true,
                                this,
                                m_CurrentUnitParam.m_UnitID
                            );
                        }
                    }
                }
                break;
        }
    }
}
