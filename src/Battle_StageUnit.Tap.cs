/*
 * Runs the tap skills of a battle stage unit and the boss-side logic that triggers taps
 * automatically. TapSkillRegist shows a click effect, records the configured delay and, when there
 * is none, calls TapSkillExec in fire mode. TapSkillExec picks the handler for
 * m_CurrentUnitParam.m_TapSkillType and passes its flag through, so each handler either performs
 * the skill (true) or only reports whether its trigger condition holds (false). The handlers shown
 * here move the unit and grant a buff, an attack or ghost time, or spawn a grid of sub-units and
 * then damage the unit beyond its maximum HP. Positions are rotated through the stage origin
 * whenever the scene's reverse flag is set. The boss methods do not run skills directly but send
 * healer or skill taps through m_Player.SyncUnitClick.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleSync;

public partial class Battle_StageUnit : SimpleSyncObject
{
    //----------------------------------.
    //タップしたときの返り押し出し攻撃力増加.
    private bool TapReturnAttackPowerUpExec(bool _flg)
    {
        // Both modes share one signature: with true the skill fires and the method returns false;
        // with false nothing fires and the result tells whether the trigger condition holds.
        if (_flg == true)
        {
            ////相手とは逆のサイドに移動する
            Vector2 _pos = GetViewPutPosition();
            if (m_SceneBattleInstance.GetReverseFlg() == true)
            {
                _pos.x *= -1;
                _pos.y *= -1;
            }
            // Switching to the move state and clearing m_TargetUnit drops the current engagement,
            // so the unit arrives at the new position without the target it had before the warp.
            SetMoveState();
            m_TargetUnit = null;
            // Of the two relocation skills only this one plays the unit's skill sound.
            PlaySE(GetSkillSE());
            // The warp-in effect is created before the position change so it appears at the old
            // spot, and the warp-out effect after it so GetViewPosition already returns the new
            // spot; swapping the order would put both effects at the same place.
            CreateEffectOneShot(null, "warp_in01a", GetViewPosition());
            OutPosChangeDirect(_pos.x, _pos.y);
            CreateEffectOneShot(null, "warp_out01a", GetViewPosition());
            // Both the duration and the strength of the attack power-up come from the tap-skill
            // reaction fields of the current unit parameters.
            SetAttackPowerUpTime(m_CurrentUnitParam.m_TapSkillReactionTime, m_CurrentUnitParam.m_TapSkillReactionValue);
        }
        else
        {
            // Check mode reports true when CheckAreaUnit finds a unit within m_AttackSearchRange
            // of the current view position.
            if (CheckAreaUnit(GetViewPosition(), m_CurrentUnitParam.m_AttackSearchRange) == true)
            {
                return true;
            }
        }
        return false;
    }

    //----------------------------------.
    //タップしたときの返り追尾攻撃.
    private bool TapReturnFollowAttackExec(bool _flg)
    {
        // Same relocation sequence as TapReturnAttackPowerUpExec, minus the sound effect; instead
        // of a buff it spawns a follow-attack skill once the unit has moved.
        if (_flg == true)
        {
            ////相手とは逆のサイドに移動する
            Vector2 _pos = GetViewPutPosition();
            if (m_SceneBattleInstance.GetReverseFlg() == true)
            {
                _pos.x *= -1;
                _pos.y *= -1;
            }
            SetMoveState();
            m_TargetUnit = null;
            CreateEffectOneShot(null, "warp_in01a", GetViewPosition());
            OutPosChangeDirect(_pos.x, _pos.y);
            CreateEffectOneShot(null, "warp_out01a", GetViewPosition());
            float _damage = m_CurrentUnitParam.m_TapSkillAttackDamageRange;
            float _magicCirleSize = m_AppManagerInstance.OneGridSize;
            // CreateSkill gets this unit as owner, no target, the damage read from
            // m_TapSkillAttackDamageRange and GetViewPosition read after OutPosChangeDirect, which
            // is what places the skill at the destination rather than the origin.
            CreateSkill(SkillType.EF_TAP_SKILL_RETURN_FOLLOW_ATTACK, this, null, GetViewPosition(), _damage, 0);
        }
        else
        {
            // Check mode uses the same condition as the power-up variant: any unit inside the
            // attack search range.
            if (CheckAreaUnit(GetViewPosition(), m_CurrentUnitParam.m_AttackSearchRange) == true)
            {
                return true;
            }
        }
        return false;
    }

    //----------------------------------.
    //タップしたときのゴースト化発動.
    private bool TapGhostExec(bool _flg)
    {
        // Fires by playing the sound and starting ghost time for m_SkillReactionTime, the general
        // reaction time rather than the tap-specific one used by the relocation skills.
        if (_flg == true)
        {
            PlaySE("SE_BT_skill_719");
            SetGhostTime(m_CurrentUnitParam.m_SkillReactionTime);
        }
        else
        {
            // Check mode triggers once the HP ratio falls below 0.8, e.g. a ratio of 0.79 returns
            // true while exactly 0.8 returns false.
            if ((m_HpNow / m_HpMax) < 0.8f)
            {
                return true;
            }
        }
        return false;
    }

    //----------------------------------.
    //タップしたとき分裂＆アイテムダメージ半減.
    private bool TapDivisionAndItemDamageDownExec(bool _flg)
    {
        // Fire mode spawns m_TapSkillSubUnitCount sub-units in a centred grid around this unit,
        // gives each the same item-damage-down extension, then deals this unit damage above its
        // maximum HP from itself.
        if (_flg == true)
        {
            CreateEffectOneShot(null, "tap_division_skill01a", GetViewPosBody());
            // The grid is square-ish: the column count is ceil(sqrt(count)), so 5 sub-units give 3
            // columns, 4 give 2 and 1 gives 1.
            int _yokoCount = Mathf.CeilToInt(Mathf.Sqrt(m_CurrentUnitParam.m_TapSkillSubUnitCount));
            Vector3 _startPos = GetViewPosition();
            Vector3 _targetPos = _startPos;
            // The sub-unit info is built from the m_TapSkillSubUnitID entry and set up with this
            // unit's class, level and skill before its parameters are calculated, so the collision
            // size read below reflects that setup.
            UNIT_INFO _subInfo = GetUnitInfo().CreateSubUnitInfo("m_TapSkillSubUnitID");
            _subInfo.BattleCalcSetupLevel(GetUnitInfo().Data.m_ClassID, GetUnitInfo().Data.m_Level, GetUnitInfo().Data.m_Skill);
            _subInfo.UnitParamCalc();
            // m_TapSkillReactionValue scales the spacing, with 0 treated as 1 so the grid never
            // collapses onto one point; the same value is also forwarded as an extension parameter
            // below.
            float _tapSize = m_CurrentUnitParam.m_TapSkillReactionValue;
            if (_tapSize == 0)
            {
                _tapSize = 1f;
            }
            // Spacing between neighbours is one fifth of the scaled collision size; a collision
            // size of 10 with scale 1 gives 2.
            float _size = _subInfo.ParamCalc.m_CollisionSize * _tapSize * 0.2f;
            // _baseX and _baseY equal -(cols-1) and +(cols-1) spacings; halving them in the loop
            // puts the first column left of and the first row above the start, centring the grid
            // horizontally. With 3 columns and spacing 2: _baseX = -4, _baseY = 4, giving offsets
            // -2 and +2.
            float _baseX = (-(_yokoCount * _size)) + _size;
            float _baseY = (_yokoCount * _size) - _size;
            // _kousaCnt is the remainder that does not fill a whole row; when non-zero the first
            // row holds only that many units and the rest form full rows, so 5 units over 3
            // columns give 2 in the first row and 3 in the second.
            int _kousaCnt = m_CurrentUnitParam.m_TapSkillSubUnitCount % _yokoCount;
            int _xi = 0;
            int _yi = 0;
            float _ashi = (_yokoCount * _size) - (_kousaCnt * _size);
            float _ashiFlg = 1;
            // On the back field side every offset direction is negated, which rotates the grid 180
            // degrees about the start so columns run right to left and rows go upward.
            if (m_Player.GetFieldSide() == eFieldSide.BACK)
            {
                _ashi *= -1;
                _baseX *= -1;
                _baseY *= -1;
                _ashiFlg *= -1;
            }
            // In a reversed scene the start point is rotated 180 degrees about the origin and its
            // z is recomputed by CalcPriorityZ from the new y.
            if (m_SceneBattleInstance.GetReverseFlg() == true)
            {
                Vector3 _reversePos = _startPos;
                _reversePos.x *= -1;
                _reversePos.y *= -1;
                Vector3 _priZPos = _reversePos;
                _priZPos.z = m_Player.CalcPriorityZ(_priZPos.y);
                _startPos = _priZPos;
            }
            float _hpRatio = m_HpNow / m_HpMax;
            _hpRatio = 0.5f;
            // One extension record is built and the same instance goes to every sub-unit: it names
            // ExtItemDamageDownExec and carries the tap reaction time and value as its two
            // parameters, in that order.
            EXT_CREATE_INFO _extInfo = new EXT_CREATE_INFO();
            _extInfo.m_FuncName = "ExtItemDamageDownExec";
            _extInfo.m_Param.Add(m_CurrentUnitParam.m_TapSkillReactionTime);
            _extInfo.m_Param.Add(m_CurrentUnitParam.m_TapSkillReactionValue);
            for (int i = 0; i < m_CurrentUnitParam.m_TapSkillSubUnitCount; i++)
            {
                // Column index _xi steps x by the spacing and row index _yi steps y toward lower
                // values, both flipped by _ashiFlg on the back side; z is set to 0 for every
                // target.
                _targetPos.x = _startPos.x + (_baseX * 0.5f) + (_size * _xi * _ashiFlg);
                _targetPos.y = _startPos.y + (_baseY * 0.5f) - (_size * _yi * _ashiFlg);
                _targetPos.z = 0;
                // A short first row is shifted by half the missing width to centre it: with 3
                // columns, 2 units and spacing 2 the shift is (4 - 2) * 0.5 = 1, giving x offsets
                // -1 and 1 above a full row at -2, 0 and 2.
                if (_yi == 0 && _kousaCnt != 0)
                {
                    float _ashiX = _startPos.x + (_baseX * 0.5f) + (_size * (_kousaCnt - 1) * _ashiFlg);
                    float _ashiX2 = _startPos.x + (_baseX * 0.5f) + (_size * (_yokoCount - 1) * _ashiFlg);
                    float _ashiChg = (_ashiX2 - _ashiX) * 0.5f;
                    _targetPos.x += _ashiChg;
                }
                // Row wrap: a short first row ends after _kousaCnt units, every other row after
                // _yokoCount units. When _kousaCnt is 0 the first test never matches because _xi
                // is at least 1 here, so the first row is full.
                _xi++;
                if (_yi == 0 && _xi == _kousaCnt)
                {
                    _xi = 0;
                    _yi++;
                }
                else if (_xi == _yokoCount)
                {
                    _xi = 0;
                    _yi++;
                }
                // The fourth argument is true only for the first sub-unit; all sub-units share the
                // same _subInfo and extension record and receive _hpRatio, which is 0.5 at this
                // point.
                m_Player.SyncAddStageUnit(_subInfo, _targetPos, true, (i == 0), _hpRatio, 0, true, _extInfo);
            }
            // m_DeadAuraExec is cleared before the self-damage; the damage is the unit info's
            // HpMax plus one, attributed to this unit itself with its own unit ID.
            m_DeadAuraExec = false;
            SetDamage(GetUnitInfo().HpMax + 1f, true, true, false, true, true, this, m_CurrentUnitParam.m_UnitID);
        }
        else
        {
            // Check mode uses an HP ratio below 0.8, the same threshold as TapGhostExec.
            if ((m_HpNow / m_HpMax) < 0.8f)
            {
                return true;
            }
        }
        return false;
    }

    //--------------------------------------------.
    //タップしたとき攻撃で卵から出現.
    private bool TapEggToUnitExec(bool _flg)
    {
        // Fire mode uses the same centred-grid spawn as TapDivisionAndItemDamageDownExec,
        // differing in sound and effect, in passing no extension record, in giving every spawn an
        // HP ratio of 1 and in flagging this unit dead before the self-damage.
        if (_flg == true)
        {
            PlaySE(GetSkillSE());
            CreateEffectOneShot(null, "tap_transform_skill01a", GetViewPosition());
            // Grid size, spacing and first-row remainder follow the division skill's formulas;
            // e.g. 2 sub-units give 2 columns and remainder 0, so a single full row.
            int _yokoCount = Mathf.CeilToInt(Mathf.Sqrt(m_CurrentUnitParam.m_TapSkillSubUnitCount));
            Vector3 _startPos = GetViewPosition();
            Vector3 _targetPos = _startPos;
            UNIT_INFO _subInfo = GetUnitInfo().CreateSubUnitInfo("m_TapSkillSubUnitID");
            _subInfo.BattleCalcSetupLevel(GetUnitInfo().Data.m_ClassID, GetUnitInfo().Data.m_Level, GetUnitInfo().Data.m_Skill);
            _subInfo.UnitParamCalc();
            float _tapSize = m_CurrentUnitParam.m_TapSkillReactionValue;
            if (_tapSize == 0)
            {
                _tapSize = 1f;
            }
            float _size = _subInfo.ParamCalc.m_CollisionSize * _tapSize * 0.2f;
            float _baseX = (-(_yokoCount * _size)) + _size;
            float _baseY = (_yokoCount * _size) - _size;
            int _kousaCnt = m_CurrentUnitParam.m_TapSkillSubUnitCount % _yokoCount;
            int _xi = 0;
            int _yi = 0;
            float _ashi = (_yokoCount * _size) - (_kousaCnt * _size);
            float _ashiFlg = 1;
            if (m_Player.GetFieldSide() == eFieldSide.BACK)
            {
                _ashi *= -1;
                _baseX *= -1;
                _baseY *= -1;
                _ashiFlg *= -1;
            }
            if (m_SceneBattleInstance.GetReverseFlg() == true)
            {
                Vector3 _reversePos = _startPos;
                _reversePos.x *= -1;
                _reversePos.y *= -1;
                Vector3 _priZPos = _reversePos;
                _priZPos.z = m_Player.CalcPriorityZ(_priZPos.y);
                _startPos = _priZPos;
            }
            float _hpRatio = m_HpNow / m_HpMax;

            for (int i = 0; i < m_CurrentUnitParam.m_TapSkillSubUnitCount; i++)
            {
                _targetPos.x = _startPos.x + (_baseX * 0.5f) + (_size * _xi * _ashiFlg);
                _targetPos.y = _startPos.y + (_baseY * 0.5f) - (_size * _yi * _ashiFlg);
                _targetPos.z = 0;
                if (_yi == 0 && _kousaCnt != 0)
                {
                    float _ashiX = _startPos.x + (_baseX * 0.5f) + (_size * (_kousaCnt - 1) * _ashiFlg);
                    float _ashiX2 = _startPos.x + (_baseX * 0.5f) + (_size * (_yokoCount - 1) * _ashiFlg);
                    float _ashiChg = (_ashiX2 - _ashiX) * 0.5f;
                    _targetPos.x += _ashiChg;
                }
                _xi++;
                if (_yi == 0 && _xi == _kousaCnt)
                {
                    _xi = 0;
                    _yi++;
                }
                else if (_xi == _yokoCount)
                {
                    _xi = 0;
                    _yi++;
                }
                // Each spawn gets HP ratio 1f and no extension record; the fourth argument is true
                // only for i == 0.
                m_Player.SyncAddStageUnit(_subInfo, _targetPos, true, (i == 0), 1f, 0, true);
            }
            m_DeadAuraExec = false;
            // m_NowDeadFlg is set before SetDamage so the unit is already flagged dead when the
            // over-maximum damage is applied; the tower variant leaves this flag untouched.
            m_NowDeadFlg = true;
            SetDamage(GetUnitInfo().HpMax + 1f, true, true, false, true, true, this, m_CurrentUnitParam.m_UnitID);
        }
        else
        {
            // Check mode fires only below an HP ratio of 0.3, e.g. 0.299 returns true and 0.3
            // returns false.
            if ((m_HpNow / m_HpMax) < 0.3f)
            {
                return true;
            }
        }
        return false;
    }

    //--------------------------------------------.
    //タップしたとき攻撃でタワーから出現.
    private bool TapTowerToUnitExec(bool _flg)
    {
        // Fire mode matches the egg variant apart from a body-centred effect and not setting
        // m_NowDeadFlg before the self-damage.
        if (_flg == true)
        {
            PlaySE(GetSkillSE());
            CreateEffectOneShot(null, "tap_division_skill01b", GetViewPosBody());
            int _yokoCount = Mathf.CeilToInt(Mathf.Sqrt(m_CurrentUnitParam.m_TapSkillSubUnitCount));
            Vector3 _startPos = GetViewPosition();
            Vector3 _targetPos = _startPos;
            UNIT_INFO _subInfo = GetUnitInfo().CreateSubUnitInfo("m_TapSkillSubUnitID");
            _subInfo.BattleCalcSetupLevel(GetUnitInfo().Data.m_ClassID, GetUnitInfo().Data.m_Level, GetUnitInfo().Data.m_Skill);
            _subInfo.UnitParamCalc();
            float _tapSize = m_CurrentUnitParam.m_TapSkillReactionValue;
            if (_tapSize == 0)
            {
                _tapSize = 1f;
            }
            float _size = _subInfo.ParamCalc.m_CollisionSize * _tapSize * 0.2f;
            float _baseX = (-(_yokoCount * _size)) + _size;
            float _baseY = (_yokoCount * _size) - _size;
            int _kousaCnt = m_CurrentUnitParam.m_TapSkillSubUnitCount % _yokoCount;
            int _xi = 0;
            int _yi = 0;
            float _ashi = (_yokoCount * _size) - (_kousaCnt * _size);
            float _ashiFlg = 1;
            if (m_Player.GetFieldSide() == eFieldSide.BACK)
            {
                _ashi *= -1;
                _baseX *= -1;
                _baseY *= -1;
                _ashiFlg *= -1;
            }
            if (m_SceneBattleInstance.GetReverseFlg() == true)
            {
                Vector3 _reversePos = _startPos;
                _reversePos.x *= -1;
                _reversePos.y *= -1;
                Vector3 _priZPos = _reversePos;
                _priZPos.z = m_Player.CalcPriorityZ(_priZPos.y);
                _startPos = _priZPos;
            }
            float _hpRatio = m_HpNow / m_HpMax;

            for (int i = 0; i < m_CurrentUnitParam.m_TapSkillSubUnitCount; i++)
            {
                _targetPos.x = _startPos.x + (_baseX * 0.5f) + (_size * _xi * _ashiFlg);
                _targetPos.y = _startPos.y + (_baseY * 0.5f) - (_size * _yi * _ashiFlg);
                _targetPos.z = 0;
                if (_yi == 0 && _kousaCnt != 0)
                {
                    float _ashiX = _startPos.x + (_baseX * 0.5f) + (_size * (_kousaCnt - 1) * _ashiFlg);
                    float _ashiX2 = _startPos.x + (_baseX * 0.5f) + (_size * (_yokoCount - 1) * _ashiFlg);
                    float _ashiChg = (_ashiX2 - _ashiX) * 0.5f;
                    _targetPos.x += _ashiChg;
                }
                _xi++;
                if (_yi == 0 && _xi == _kousaCnt)
                {
                    _xi = 0;
                    _yi++;
                }
                else if (_xi == _yokoCount)
                {
                    _xi = 0;
                    _yi++;
                }
                // Every spawn gets a full HP ratio of 1f and no extension record; the fourth
                // argument is true only for i == 0.
                m_Player.SyncAddStageUnit(_subInfo, _targetPos, true, (i == 0), 1f, 0, true);
            }
            m_DeadAuraExec = false;
            SetDamage(GetUnitInfo().HpMax + 1f, true, true, false, true, true, this, m_CurrentUnitParam.m_UnitID);
        }
        else
        {
            // Check mode uses the same 0.3 HP-ratio threshold as TapEggToUnitExec.
            if ((m_HpNow / m_HpMax) < 0.3f)
            {
                return true;
            }
        }
        return false;
    }

    //----------------------------------
    // タップスキルを登録する (入力値を記録して一定時間後に実行できるように)
    public void TapSkillRegist()
    {
        // The click effect is placed at the body's stage-local position converted to world space,
        // so feedback appears even when the skill itself is delayed.
        m_AppManagerInstance.ClickEffectOneShot(m_SceneBattleInstance.GetStageLocalPosToWorld(GetViewPosBody()));
        // The configured delay is stored on the unit; a dead unit gets no delay, and a delay of
        // zero or less runs the skill at once in fire mode. With a positive delay this method only
        // records the wait and does not fire the skill.
        m_TapSkillDelayTime = m_CurrentUnitParam.m_TapSkillDelayTime;
        if (m_State == eState.DEATH)
        {
            m_TapSkillDelayTime = 0;
        }
        if (m_TapSkillDelayTime <= 0)
        {
            TapSkillExec(true);
        }
    }
    // タップスキルを実行する
    public bool TapSkillExec(bool _exec_flg)
    {
        // The flag is passed through unchanged, so with true the chosen handler performs the skill
        // and with false it only reports its trigger condition. A type without a case leaves
        // _check false and runs nothing.
        bool _check = false;

        switch (m_CurrentUnitParam.m_TapSkillType)
        {
            case TapSkillType.TAP_SKILL_FLAME_DAMAGE: //タップしたときに炎属性ダメージ.
                _check = TapFlameDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ICE_DAMAGE: //タップしたときに氷属性ダメージ.
                _check = TapIceDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_DARKNESS_DAMAGE: //タップしたときに闇属性ダメージ.
                _check = TapDarknessDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_THUNDER_DAMAGE: //タップしたときに雷属性ダメージ.
                _check = TapThunderDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ACHRO_DAMAGE: //タップしたとき無属性ダメージ.
                _check = TapAchroDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ACHRO_DAMAGE2: //タップしたとき無属性ダメージ
                _check = TapAchroDamage2Exec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_FLARE: //タップしたときフレア（空中ユニット攻撃）.
                _check = TapFlareExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_DIE_DAR_WAVE: //タップしたとき闇属性ウェーブ攻撃.
                _check = TapDieDarWaveExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_DIE_DAR_WAVE2:
                _check = TapDieDarWave2Exec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ZANTETSU_KEN: //タップしたとき斬鉄剣.
                _check = TapZantetsuKenExec(_exec_flg);
                break;
            // The second variant is routed to the first variant's handler, so both types run the
            // same code.
            case TapSkillType.TAP_SKILL_ZANTETSU_KEN2: //タップしたとき斬鉄剣2.
                _check = TapZantetsuKenExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_BOMB: //タップしたとき爆発.
                _check = TapBombExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_KAMAITACHI: //タップしたとき鎌イタチ.
                _check = TapKamaitachiExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_FLAME_VERTICAL_DAMAGE: //タップしたときに炎属性ダメージ.
                _check = TapFlameVerticalDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ICE_VERTICAL_DAMAGE: //タップしたときに氷属性ダメージ.
                _check = TapIceVerticalDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_DARKNESS_VERTICAL_DAMAGE: //タップしたときに闇属性ダメージ.
                _check = TapDarknessVerticalDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_THUNDER_VERTICAL_DAMAGE: //タップしたときに雷属性ダメージ.
                _check = TapThunderVerticalDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ACHRO_VERTICAL_DAMAGE: //タップしたときに無属性ダメージ.
                _check = TapAchroVerticalDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_FIREBALL: //タップしたとき炎の球.
                _check = TapFireballExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_BOW_AND_SPEEDDOWN: //タップしたとき弓とスピードダウン.
                _check = TapBowAndSpeedDownExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_BOOMERANG: //タップしたときブーメラン攻撃.
                _check = TapBoomerangExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_BOW_THROUGH: //タップしたとき貫弓発動.
                _check = TapBowThroughExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_BOW_THROUGH2: //タップしたとき貫弓発動.
                _check = TapBowThrough2Exec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_NEEDLE_DAMAGE: //タップしたとき針ダメージ.
                _check = TapNeedleDamage(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_BOW_SHOTGUN: //タップしたとき
                _check = TapBowShotgunExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_BOW_THROUGH_CBT1: //凪実装時 キュリアス用
                _check = TapBowThroughCBT1Exec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_BOW_THROUGH_CBT2: //凪実装時 ロイ用
                _check = TapBowThroughCBT2Exec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_BOW_THROUGH_CBT3: //6周年　マレフィセント用
                _check = TapBowThroughCBT3Exec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_BOW_THROUGH_CBT4: //ハロウィン　ディエゴ用
                _check = TapBowThroughCBT4Exec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_CIRCLE_ATTACK1: //タップしたとき回転攻撃
                _check = TapCircleAttack1(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_CIRCLE_ATTACK2: //タップしたとき回転攻撃
                _check = TapCircleAttack2(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_DISTANT_ATTACK: //タップしたとき遠隔攻撃
                _check = TapDistantAttck(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_SELFAROUND_ATTACK: //タップしたとき自陣全体攻撃
                _check = TapSelfAroundAttack(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_CIRCLE_ATTACK3: //タップしたとき回転攻撃
                _check = TapCircleAttack3(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ATTACK_AND_NOCKBACK: //タップしたとき攻撃後ノックバック攻撃.
                _check = TapAttackAndNockBack(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_DASHMOVE: //タップしたときダッシュ移動.
                _check = TapDashMove(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_SKEWER: //タップしたとき	串刺し.
                _check = TapSkewer(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_DASHMOVE_ATTACKRUSH: //タップしたときダッシュ移動して攻撃ラッシュ.
                _check = TapDashMoveAttackRush(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ATTACKRUSH: //タップしたとき	攻撃ラッシュ.
                _check = TapAttackRush(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ICE_RANGE: //タップしたとき	氷属性範囲攻撃.
                _check = TapIceRangeExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_DARK_RANGE: //タップしたとき	闇属性範囲攻撃.
                _check = TapDarkRangeExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ELECTRIC_RANGE: //タップしたとき	電気属性範囲攻撃.
                _check = TapElectricRangeExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_BOW_RANGE: //タップしたとき	弓属性範囲攻撃.
                _check = TapBowRangeExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ZERO_DARK_RANGE: //タップしたとき	ゼロ闇属性範囲攻撃.
                _check = TapZeroDarkRangeExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_NOCKBACK_ATTACK_POWER_DOWN:     //ノックバック攻撃力ダウン
                _check = TapNockBackAttackPowerDownExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_NOCKBACK_MOVE_SPEED_DOWN:     //ノックバック移動速度ダウン
                _check = TapNockBackMoveSpeedDownExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_NOCKBACK_ATTACK_SPEED_DOWN:     //ノックバック攻撃速度ダウン
                _check = TapNockBackAttackSpeedDownExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_FIVE_DRAGON_ATTACK:     //五竜攻撃
                _check = TapFiveDragonAttack(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ATTACK_POWERUP_AREA:            //自身を中心とした範囲攻撃力アップ
                _check = TapAttackPowerUpAreaExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_MAGIC_ATTR_POWERUP:         //魔法属性のユニットの属性魔法攻撃力アップ
                _check = TapMagicAttrPowerUpExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_MOVE_SPEEDUP:           //移動速度アップ.
                _check = TapMoveSpeedUpExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ATTACK_POWERUP:         //攻撃力アップ.
                _check = TapAttackPowerUpExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_INVINCIBLE:             //無敵アップ.
                _check = TapInvincibleExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_SUBSTITUTION:           //被ダメ代わりユニット出現.
                _check = TapSubsitutionExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_DEFENSE_POWERUP:        //防御力爆上げアップ.
                _check = TapDefensePowerUpExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_AVOIDANCE:              //味方回避.
                _check = TapAvoidanceExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ITEM_DAMAGE_DOWN:       //アイテム影響ダウン.
                _check = TapItemDamageDownExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_MAN_DAMAGE:             //人間ダメージ
                _check = TapManDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_WOMAN_DAMAGE:             //女性ダメージ
                _check = TapWomanDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_HUMAN_DAMAGE:             //人族ダメージ
                _check = TapHumanDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_DRAGON_DAMAGE:             //竜族ダメージ
                _check = TapDragonDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_FURRY_DAMMAGE:             //獣属性ダメージ
                _check = TapFurryDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_BEAST_DAMMAGE:             //悪魔属性ダメージ
                _check = TapBeastDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ROCK_DAMMAGE:             //岩属性ダメージ
                _check = TapRockDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_LIZARD_DAMMAGE:             //蜥蜴属性ダメージ
                _check = TapLizardDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ALIEN_DAMMAGE:             //異界属性ダメージ
                _check = TapAlienDamageExec(_exec_flg);
                break;

            case TapSkillType.TAP_SKILL_ATTACK_SPEEDUP:             //攻撃速度アップ
                _check = TapAttackSpeedUpExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ATTACK_SPEEDUP_RANGE:             //範囲内攻撃速度アップ
                _check = TapAttackSpeedUpRangeExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ATTACK_SPEEDUP_FAR:             //範囲内攻撃速度アップ
                _check = TapAttackSpeedUpFarExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_MOVE_SPEEDUP_RANGE:             //範囲内移動速度アップ
                _check = TapMoveSpeedUpRangeExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_PARALYSIS://麻痺
                _check = TapParalysisExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_POISON://毒
                _check = TapPoisonExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_SLEEP://睡眠
                _check = TapSleepExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_CONFUSION://混乱
                _check = TapConfusionExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_CONFUSION_ATTACK://混乱時の攻撃
                _check = TapConfusionAttackExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_MOVE_SPEEDDOWN://範囲内移動速度ダウン
                _check = TapMoveSpeedDownExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_STONE://石化
                _check = TapStoneExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_HEAL://回復
                _check = TapHealExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_MY_HEAL://自身回復
                _check = TapMyHealExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_MY_AND_FAR_HEAL://遠い見方も含めた自己回復
                _check = TapMyAndFarHeal(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_MY_AND_RANGE_HEAL://範囲内も含めた自己回復
                _check = TapMyAndRangeHeal(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_PARALYSIS2://麻痺2
                _check = TapParalysis2(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_POISON2://毒2
                _check = TapPoison2(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_SLEEP2://睡眠2
                _check = TapSleep2(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_CONFUSION2://混乱2
                _check = TapConfusion2(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_SLEEP3:
                _check = TapSleep3(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_FLAME_GRANT://炎属性付与
                _check = TapFlameGrantExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ICE_GRANT://氷属性付与
                _check = TapIceGrantExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_DARKNESS_GRANT://闇属性付与
                _check = TapDarknessGrantExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_THUNDER_GRANT://雷属性付与
                _check = TapThunderGrantExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_POISON_CLEAR://範囲内毒クリア
                _check = TapPoisonClearExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_CONFUSION_CLEAR://範囲内混乱クリア
                _check = TapConfusionClearExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_SLEEP_CLEAR://範囲内睡眠クリア
                _check = TapSleepClearExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_PARALYSIS_CLEAR://範囲内麻痺クリア
                _check = TapParalysisClearExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_DIVISION://自分を分裂させる
                _check = TapDivisionExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_COUNTER_ATTACK://被ダメになったら反撃する
                _check = TapCounterAttackExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_DRAIN://ダメージをドレインして自身に回復する
                _check = TapDrainExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ADDDAMAGE://タップで属性加算
                _check = TapAddDamageExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_SUICIDE://自爆してユニットを回復
                _check = TapSuicodeExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_FLAME_COUNTER://炎属性に変身しつつ、被ダメージを無効にする
                _check = TapFlameCounterExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ICE_COUNTER://氷属性に変身しつつ、被ダメージを無効にする
                _check = TapIceCounterExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_DARKNESS_COUNTER://闇属性に変身しつつ、被ダメージを無効にする
                _check = TapDarknessCounterExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_THUNDER_COUNTER://雷属性に変身しつつ、被ダメージを無効する
                _check = TapThunderCounterExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_ACHRO_COUNTER://無属性に変身しつつ、被ダメージを無効する
                _check = TapAchroCounterExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_MAGIC_ATTR_NONE://魔法属性付与を無効にする
                _check = TapMagicAttrNoneExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_DIVE://ダイブ
                _check = TapDiveExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_TOWER_TRANSFORM://マヤの建物タワー化
                _check = TapTowerTransformExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_MIRROR://範囲内防御力↑(敵避け体)
                // The mirror type is routed to TapDefencePowerUpExec, a different method from
                // TapDefensePowerUpExec used for TAP_SKILL_DEFENSE_POWERUP.
                _check = TapDefencePowerUpExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_UNIT_TRANSFORM://ユニット変身
                _check = TapUnitTransformExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_JUMP://ジャンプ移動
                _check = TapJumpExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_JUMP_ATTACK://ジャンプ攻撃
                _check = TapJumpAttackExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_JUMP_DIVISION://ジャンプ分裂
                _check = TapJumpDivisionExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_JUMP_ATTACK2://ジャンプ攻撃2
                _check = TapJumpAttack2Exec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_RETURN_ATTACK_POWER_UP://タップしたときの返り押し出し攻撃力増加
                _check = TapReturnAttackPowerUpExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_RETURN_FOLLOW_ATTACK://タップしたときの返り追尾攻撃
                _check = TapReturnFollowAttackExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_GHOST://タップしたときゴースト化発動
                _check = TapGhostExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_DIVISION_AND_ITEM_DAMAGE_DOWN:     //タップしたとき分裂＆アイテムダメージ半減
                _check = TapDivisionAndItemDamageDownExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_EGG_TO_UNIT://攻撃で卵から出現
                _check = TapEggToUnitExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_TOWER_TO_UNIT://攻撃でタワー出現
                _check = TapTowerToUnitExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_KING_FOLLOW_ATTACK:             //①キング・マレフィセント追完
                _check = TapKingFollowAttackExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_PROVOCATION:             //②エスメラルダ挑発
                _check = TapProvocation(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_SPREAD:             //③ジャバウォック・フリャペ拡散
                _check = TapSpread(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_DOPPELGAGER:             //④フリャペ分身
                _check = TapDoppelgangerExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_RAT_PROTECT:             //⑤ジズ防御
                _check = TapDefencePowerUp2Exec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_COST:
                _check = TapCostExec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_UNIT_TRANSFORM2://ユニット変身(右往左往なし)
                _check = TapUnitTransform2Exec(_exec_flg);
                break;
            case TapSkillType.TAP_SKILL_UNIT_TRANSFORM3://ユニット変身2
                _check = TapUnitTransform3Exec(_exec_flg);
                break;
        }
        return _check;
    }

    // サブタップスキルを実行する
    public void TapSubSkillExec()
    {
        // The sub-skill type is stored as a separate value and cast to TapSkillType; only the
        // slash-rush type has a handler, any other value does nothing, and unlike TapSkillExec
        // there is no check mode or return value.
        TapSkillType _exec_flg = (TapSkillType)m_CurrentUnitParam.m_SubSkillType;

        switch (_exec_flg)
        {
            case TapSkillType.TAP_SKILL_SLASH_RUSH://タップしたとき斬り放題.
                TapSkillSlashRush();
                break;
        }
    }

    /// <summary>
    /// ヘルスターゲットの印設置
    /// </summary>
    public void SetTargetPosMark()
    {
        // Only a unit that IsMyUnit accepts shows the mark; the previous mark is told to end
        // before m_KingTargetPosMark is overwritten below.
        if (IsMyUnit(this) == false)
        {//自分じゃないなら何もしない
            return;
        }
        // 目印を削除
        DeleteTargetPosMark();

        // The mark's z comes from CalcPriorityZ on the unmirrored y; x and y are then negated in a
        // reversed scene, e.g. a target at (3, 5) is shown at (-3, -5).
        Vector3 _viewPos = new Vector3(m_TargetPos.x, m_TargetPos.y, m_Player.CalcPriorityZ(m_TargetPos.y));
        if (m_SceneBattleInstance.GetReverseFlg())
        {
            _viewPos.x *= -1;
            _viewPos.y *= -1;
        }

        // マークを出す
        m_KingTargetPosMark = CreateEffectOneShot(null, "king_target01a", _viewPos);
    }

    /// <summary>
    /// ヘルスターゲットの印削除
    /// </summary>
    public void DeleteTargetPosMark()
    {
        // The Unity object test treats a destroyed effect like a null field. The mark is not
        // destroyed here: its Animator gets the "end" flag and the reference is dropped.
        if (m_KingTargetPosMark)
        {
            m_KingTargetPosMark.GetComponent<Animator>().SetBool("end", true);
            m_KingTargetPosMark = null;
        }
    }

    /// <summary>
    /// 攻撃を受けた際に記録した相手を取得する.
    /// </summary>
    public Battle_StageUnit GetFirstAttackUnit()
    {
        return m_FirstAttackUnit;
    }


    /// <summary>
    /// ボス側でヒールする
    /// </summary>
    public void BossHealExec()
    {
        // プレイヤー自身のチームをターゲットにする
        List<Battle_StageUnit> _moveBattleUnitList = GetPlayer().GetMyTeam().GetBattleUnitList();

        // ボス以外のヒールユニットがまだ使用できるかチェック
        bool _moveUnitCheck = true;
        // If any healer in the team list, including this unit when it is listed, still has uses
        // left in m_HealerExecCount, the boss heal is held back; the loop runs to the end but any
        // single match is enough.
        for (int i = 0; i < _moveBattleUnitList.Count; i++)
        {
            Battle_StageUnit _target = _moveBattleUnitList[i];
            if (_target.IsHealer() == true)
            {
                if (_target.m_HealerExecCount > 0)
                {
                    _moveUnitCheck = false;
                }
            }

        }

        // ヒールの対象がいるかチェック
        if (_moveUnitCheck == true &&
            m_BossHealerExecCount > 0 &&
            m_HealerExecTime == 0 &&
            m_Player.GetHealTargetUnit(this, _moveBattleUnitList, true) != null
            )
        {
            //ユニットのレンダリング開始時に行っていたクリック処理をこのタイミングで行ってみる。
            m_Player.SyncUnitClick(TapType.TAP_HEALER, m_UniqNo, new Vector2());
            // The wait is reset to the global healer time and one boss heal is consumed; since the
            // condition requires m_HealerExecTime == 0, no further boss heal starts until that
            // time is back to 0.
            m_HealerExecTime = AppGlobalParam.m_HealerExecTime;
            m_BossHealerExecCount--;

            InfoAddTap();
        }
    }



    /// <summary>
    /// ボス側でタップ効果を有効にする
    /// </summary>
    public void BossTapSkillExec()
    {
        // The boss fires its tap skill only when no tap timing or start time is pending, a tap
        // skill is configured, HP is below full (e.g. a ratio of 0.999 qualifies) and m_TapCount
        // is still 0.
        float _hpRatio = m_HpNow / m_HpMax;
        bool _exec_flag = false;

        // 条件を満たしているかチェック
        if (m_TapTimingCount == 0 &&
            m_TapStartTime == 0 &&
            m_CurrentUnitParam.m_TapSkillType != TapSkillType.TAP_SKILL_NONE &&
            _hpRatio < 1 &&
            m_TapCount == 0)
        {
            _exec_flag = true;
        }


        if (_exec_flag == true)
        {
            // m_TapCount is raised before the click is sent, and since the condition requires it
            // to be 0 this method cannot fire again until it returns to 0. The timing counter is
            // loaded from m_TapSkillTapTiming and the skill is requested through SyncUnitClick as
            // a skill tap rather than run directly.
            m_TapCount++;
            m_TapTimingCount = m_CurrentUnitParam.m_TapSkillTapTiming;
            m_Player.SyncUnitClick(TapType.TAP_SKILL, m_UniqNo, new Vector2());
            InfoAddTap();
        }
    }

}
