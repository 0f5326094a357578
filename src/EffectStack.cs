using UnityEngine;

/// <summary>
/// 이펙트 재생 정보 저장
/// </summary>
public class EffectStack
{
    // 소환할 이펙트 개체
    public float _count; // _count 번째 생성될 이펙트 (미리 생성된 이펙트가 나올 가능성을 두고 추가함)
    public SkillType _type; // 이펙트 타입
    public Battle_StageUnit _unit;  // 시전자
    public Battle_StageUnit _target_unit; // 타겟 - 이펙트가 움직일 경우 추가
    public Vector3 _target_pos; // 목표 지점 - 좌표에 생성 시에만 적용됨
    /// <summary>
    /// _range and _speed feed the first and second parameters in that order, so keep them matched.
    /// </summary>
    public float _range; // 1th 파라미터로 적용됨 
    public float _speed; // 2th 파라미터로 적용됨
    public bool _cancel; // 취소됐는지 확인
}
