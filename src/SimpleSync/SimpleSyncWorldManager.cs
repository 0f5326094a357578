/*
 * Singleton that owns a SimpleSyncWorld and maps each added sync object to its Unity GameObject,
 * destroying that GameObject when the world removes the object. CreateInstance and then Init must
 * run before other calls, since Init builds the world and the map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SimpleSync
{
	public class SimpleSyncWorldManager {
		public static SimpleSyncWorldManager m_Instance;
        private SimpleSyncWorld m_World;
        public float m_LockedTimeStep;

        private Dictionary<SimpleSyncObject, GameObject> m_GameObjectMap;

		public static SimpleSyncWorldManager GetInstance() {
			return m_Instance;
		}

		
		/// <summary>
		/// Builds the instance only once; later calls keep it but overwrite the locked timestep.
		/// </summary>
		public static SimpleSyncWorldManager CreateInstance(float _lockedTimeStep)
		{
			if (m_Instance == null)
			{
				m_Instance = new SimpleSyncWorldManager();
			}
            m_Instance.m_LockedTimeStep = _lockedTimeStep;
			return m_Instance;
		}

		public void Init()
		{
			ChecksumExtractor.Init(this);
			m_GameObjectMap = new Dictionary<SimpleSyncObject, GameObject>();
			m_World = new SimpleSyncWorld();
			
			// Fires for both RemoveObject and the world's Clear, so either path destroys the
			// mapped GameObjects.
			m_World.Events.RemovedSyncObject += OnRemoveObject;
		}

        // PUBLIC METHODS
        public void UpdateStep() {
            m_World.Step(m_LockedTimeStep);
        }

        public SimpleSyncWorld GetWorld() {
            return m_World;
        }

        public void AddObject(SimpleSyncObject obj) {
            m_World.AddObject(obj);
			m_GameObjectMap[obj] = obj.gameObject;
		}

        public void RemoveObject(SimpleSyncObject obj) {
            m_World.RemoveObject(obj);
        }
        
        private void OnRemoveObject(SimpleSyncObject obj) {
            // The dictionary indexer throws for objects never added here, and Unity's overloaded
            // != skips GameObjects that are already destroyed.
            GameObject _goTemp = m_GameObjectMap[obj];
			if (_goTemp != null ) {
				GameObject.Destroy( _goTemp ) ;
            }
		}
		
		public GameObject GetGameObject(SimpleSyncObject obj) {
            if(!m_GameObjectMap.ContainsKey(obj)) {
                return null;
            }
			return m_GameObjectMap[obj];
		}

        public WorldClone GetWorldClone() {
            return new WorldClone();
        }
    }
}
