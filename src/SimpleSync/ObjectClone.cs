/*
 * Takes and restores per-frame snapshots of a SimpleSyncWorld. WorldClone.Clone walks the world's
 * objects: each Battle_StageUnit gets a pooled Battle_StageUnitClone, and every other object gets
 * a pooled ObjectClone holding its position, rotation and hideFlags, all keyed by instance number.
 * It also saves the static instance counter. WorldClone.Restore removes world objects missing from
 * both tables, writes saved state onto the rest, and rewinds the counter. Clone objects are
 * recycled through two static pools, and Reset gives them back before each new capture.
 */
using System;
using UnityEngine;

namespace SimpleSync
{
    [Serializable]
    public class ObjectClone
    {
        [SerializeField]
        public SerializableVector3 m_Position;

        [SerializeField]
        public SerializableQuaternion m_Rotation;

        [SerializeField]
        public HideFlags m_HideFlags;

        public ObjectClone() { }

        public void Reset()
        {
        }

        /// <summary>
        /// Captures only world position, rotation and hideFlags. Any other state on a plain object
        /// is not saved.
        /// </summary>
        public void Clone(SimpleSyncObject _obj)
        {
            m_Position = _obj.transform.position;
            m_Rotation = _obj.transform.rotation;
            m_HideFlags = (_obj as UnityEngine.Object).hideFlags;
        }

        /// <summary>
        /// Writes the three saved values back onto the object. _world is not used.
        /// </summary>
        public void Restore(SimpleSyncWorld _world, SimpleSyncObject _obj)
        {
            _obj.transform.position = m_Position;
            _obj.transform.rotation = m_Rotation;
            (_obj as UnityEngine.Object).hideFlags = m_HideFlags;
        }
    }

    /// <summary>
    /// Each pool subclass supplies NewInstance so the generic ResourcePool can create fresh objects
    /// of its type.
    /// </summary>
    [Serializable]
    public class ResourcePoolObjectClone : ResourcePool<ObjectClone>
    {
        protected override ObjectClone NewInstance()
        {
            return new ObjectClone();
        }
    }

    [Serializable]
    public class ResourcePoolStageUnitClone : ResourcePool<Battle_StageUnitClone>
    {
        protected override Battle_StageUnitClone NewInstance()
        {
            return new Battle_StageUnitClone();
        }
    }

    /// <summary>
    /// 이 객체는 시뮬레이션 도중의(매 프레임마다) 월드에 대한 스냅샷 입니다.
    /// </summary>
    [Serializable]
    public class WorldClone
    {
        [SerializeField]
        public SerializableDictionary<int, ObjectClone> m_ClonedObject = new SerializableDictionary<int, ObjectClone>();

        [SerializeField]
        public SerializableDictionary<int, Battle_StageUnitClone> m_ClonedStageUnit = new SerializableDictionary<int, Battle_StageUnitClone>();

        [SerializeField]
        public int m_ObjectInstanceCount;

        /// <summary>
        /// Static, so every WorldClone shares both pools, and recycled clone objects pass between
        /// snapshots.
        /// </summary>
        [SerializeField]
        public static ResourcePoolObjectClone m_PoolObjectClone = new ResourcePoolObjectClone();

        [SerializeField]
        public static ResourcePoolStageUnitClone m_PoolStageUnitClone = new ResourcePoolStageUnitClone();

        /// <summary>
        /// Set only when Clone is called with _doChecksum true. A later Clone without it leaves the
        /// earlier checksum in place.
        /// </summary>
        public string checksum { get; private set; }

        /// <summary>
        /// Hands each held clone back to its pool but leaves the dictionaries filled. Clone clears
        /// them right after this call; calling Reset alone would leave entries pointing at objects
        /// the pools may hand out again.
        /// </summary>
        public void Reset()
        {
            if (m_ClonedObject != null)
            {
                foreach (ObjectClone cl in m_ClonedObject.Values)
                {
                    cl.Reset();
                    m_PoolObjectClone.GiveBack(cl);
                }
            }

            if (m_ClonedStageUnit != null)
            {
                foreach (Battle_StageUnitClone cl in m_ClonedStageUnit.Values)
                {
                    cl.Reset();
                    m_PoolStageUnitClone.GiveBack(cl);
                }
            }
        }

        public void Clone(SimpleSyncWorld _world)
        {
            Clone(_world, false);
        }

        public void Clone(SimpleSyncWorld _world, bool _doChecksum)
        {
            // Must come before the Clear below. Otherwise the old clones would drop out of the
            // dictionaries without ever returning to their pools.
            Reset();

            if (_doChecksum)
            {
                checksum = ChecksumExtractor.GetEncodedChecksum();
            }

            m_ClonedObject.Clear();
            m_ClonedStageUnit.Clear();

            // Stage units go only into the stage-unit table and everything else into the object
            // table, both keyed by GetInstance.
            foreach (SimpleSyncObject obj in _world.m_GameObjects)
            {
                if (obj is Battle_StageUnit)
                {
                    var _stage = obj as Battle_StageUnit;
                    Battle_StageUnitClone cl = m_PoolStageUnitClone.GetNew();
                    cl.Clone(_stage);
                    m_ClonedStageUnit.Add(_stage.GetInstance(), cl);
                }
                else
                {
                    ObjectClone cl = m_PoolObjectClone.GetNew();
                    cl.Clone(obj);
                    m_ClonedObject.Add(obj.GetInstance(), cl);
                }
            }

            // Saves the static instance counter so Restore can put it back.
            m_ObjectInstanceCount = SimpleSyncObject.instanceCount;
        }

        /// <summary>
        /// Rolls the world back in three steps: remove objects found in neither table, write saved
        /// state onto the rest, then rewind the instance counter. Objects that are in the snapshot
        /// but no longer in the world are not recreated here.
        /// </summary>
        public void Restore(SimpleSyncWorld _world)
        {
            // destroy destroyed objects
            var list = new System.Collections.Generic.List<SimpleSyncObject>();
            // Objects are collected first and removed after the loop, so RemoveObject never runs
            // while SSObjects is being enumerated.
            foreach (SimpleSyncObject obj in _world.SSObjects)
            {
                if (!m_ClonedObject.ContainsKey(obj.GetInstance()) &&
                    !m_ClonedStageUnit.ContainsKey(obj.GetInstance()))
                {
                    list.Add(obj);
                }
            }

            for (int i = 0; i < list.Count; i++)
            {
                SimpleSyncObject obj = list[i];
                _world.RemoveObject(obj);
            }

            // Each remaining object is looked up only in the table for its own kind. One with no
            // entry there is skipped and keeps its current state.
            foreach (SimpleSyncObject obj in _world.SSObjects)
            {
                if (obj is Battle_StageUnit)
                {
                    var _stage = obj as Battle_StageUnit;
                    if (m_ClonedStageUnit.ContainsKey(_stage.GetInstance()))
                    {
                        m_ClonedStageUnit[_stage.GetInstance()].Restore(_world, _stage);
                    }
                }
                else
                {
                    if (m_ClonedObject.ContainsKey(obj.GetInstance()))
                    {
                        m_ClonedObject[obj.GetInstance()].Restore(_world, obj);
                    }
                }
            }

            // Puts the static counter back to its value at capture time, matching the set of
            // objects that survived the removal above.
            SimpleSyncObject.instanceCount = m_ObjectInstanceCount;
        }
    }
}
