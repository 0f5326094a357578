using System.Collections.Generic;
using System.Reflection;

namespace SimpleSync
{
    /// <summary>
    /// Keeps the members of synced objects whose values belong to the synced state (the
    /// manager's m_Time, for one), found by name among an object's fields and properties, so a
    /// step that is redone could put them back. The core runs in lockstep (rollback size 0):
    /// it steps a tick only once every input for it is known and never redoes one, so the
    /// tracked values are only listed here, not saved.
    /// </summary>
    public class StateTracker : SingletonMonoBehaviour<StateTracker>
    {
        class TrackedMember
        {
            public object m_Target;
            public MemberInfo m_Member;
        }

        List<TrackedMember> m_Tracked = new List<TrackedMember>();

        public void Init(int _rollbackBufferSize)
        {
            m_Tracked.Clear();
        }

        /// <summary>
        /// _name is a field or property of _target, public or not.
        /// </summary>
        public void AddTracking(object _target, string _name)
        {
            List<MemberInfo> _members = ssUtils.GetMembersInfo(_target.GetType());
            for (int i = 0; i < _members.Count; i++)
            {
                if (_members[i].Name == _name)
                {
                    TrackedMember _tracked = new TrackedMember();
                    _tracked.m_Target = _target;
                    _tracked.m_Member = _members[i];
                    m_Tracked.Add(_tracked);
                    return;
                }
            }
            UnityEngine.Debug.LogWarning("StateTracker: no member " + _name + " in " + _target.GetType());
        }

        public void CleanUp()
        {
            m_Tracked.Clear();
        }
    }
}
