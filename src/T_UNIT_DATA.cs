/*
 * Serializable owned-unit record with class, level, skill, overlap and MVP counts. IsNew is true
 * when any bit of m_Flag is set, and Clone returns Util.DeepCopy of the record.
 */
using System;

/// <summary>
/// ユーザーデータ：所持ユニット
/// </summary>
[Serializable]
public class T_UNIT_DATA
{
    public int m_UnitID;                                // お気に入りのユニット

    public int m_ClassID = 1;                           // 職業
    public int m_Level = 1;                             // レベル
    public int m_Skill = 1;                             // スキル
    public int m_Overlap;                               // 重複数

    public int m_MVP;                                   // バトル表彰台への登場回数
    public uint m_Flag;                                 // 複合フラグ

    public bool IsNew()
    {
        return (m_Flag != 0);
    }

    public T_UNIT_DATA Clone()
    {
        return Util.DeepCopy(this);
    }
}
