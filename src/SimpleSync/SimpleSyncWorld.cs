using System;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;

namespace SimpleSync {

    /// <summary>
    /// The main world object referencing all of the synchronized objects (<see cref="SimpleSyncObject"/>s).
    /// </summary>
    public class SimpleSyncWorld {

        public delegate void WorldStep(float timestep);
        /// <summary>
        /// Contains the events of the <see cref="SimpleSyncWorld"/>. These include when an object is added and more.
        /// </summary>
        public class WorldEvents {
            /// <summary>
            /// Event called before each step of the world.
            /// </summary>
            public event WorldStep PreStep;

            /// <summary>
            /// Event called after each step of the world.
            /// </summary>
            public event WorldStep PostStep;            

            /// <summary>
            /// Event called when an object is added to the world.
            /// </summary>
            public event Action<SimpleSyncObject> AddedSyncObject;
           
            /// <summary>
            /// Event called when an object is removed from the world.
            /// </summary>
            public event Action<SimpleSyncObject> RemovedSyncObject;           

            internal WorldEvents() {
            }

            /// <summary>
            /// Event raising the <see cref="SimpleSyncWorld"/>'s pre-step
            /// </summary>
            /// <param name="timestep">Timestep of the step</param>
            internal void RaiseWorldPreStep(float timestep) {
                if (PreStep != null)
                    PreStep(timestep);
            }

            /// <summary>
            /// Event raising the <see cref="SimpleSyncWorld"/>'s post-step
            /// </summary>
            /// <param name="timestep">Timestep of the step</param>
            internal void RaiseWorldPostStep(float timestep) {
                if (PostStep != null)
                    PostStep(timestep);
            }

            /// <summary>
            /// Raises the world add object event.
            /// </summary>
            /// <param name="_obj">Object currently added.</param>
            internal void RaiseAddedSyncObject(SimpleSyncObject _obj) {
                if (AddedSyncObject != null)
                    AddedSyncObject(_obj);
            }

            /// <summary>
            /// Raises the world remove object event.
            /// </summary>
            /// <param name="_obj">Object currently removed.</param>
            internal void RaiseRemovedSyncObject(SimpleSyncObject _obj) {
                if (RemovedSyncObject != null)
                    RemovedSyncObject(_obj);
            }
        }
        private WorldEvents events = new WorldEvents();

        private float m_AccumulatedTime = 0;

        /// <summary>
        /// This HashList contains all of the active objects in the world.
        /// </summary>
        internal HashList<SimpleSyncObject> m_GameObjects = new HashList<SimpleSyncObject>();
        /// <summary>
        /// Read-only view over m_GameObjects, created once in the constructor, so it always
        /// reflects the current contents.
        /// </summary>
        private ReadOnlyHashset<SimpleSyncObject> m_SSObjects;
        public ReadOnlyHashset<SimpleSyncObject> SSObjects {
            get {
                return m_SSObjects;
            }
            private set {
                m_SSObjects = value;
            }
        }
       
        /// <summary>
        /// World events object.
        /// </summary>
        public WorldEvents Events {
            get {
                return events;
            }
        }
       
      
        /// <summary>
        /// Creating a world restarts SimpleSyncObject.instanceCount at zero.
        /// </summary>
        public SimpleSyncWorld() {
            SimpleSyncObject.instanceCount = 0;
            m_SSObjects = new ReadOnlyHashset<SimpleSyncObject>(m_GameObjects);
        }

        /// <summary>
        /// Removal handlers run while every object is still in the list. The list is cleared only
        /// after all of them have been notified.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < m_GameObjects.Count; i++)
            {
                SimpleSyncObject _obj = m_GameObjects[i];
                events.RaiseRemovedSyncObject(_obj);
            }
            m_GameObjects.Clear();
        }

        /// <summary>
        /// Remove an object excluding it from the simulation.
        /// </summary>
        /// <param name="_obj">Object to remove</param>
        /// <returns>Bool indicating if the object was present in the world</returns>
        public bool RemoveObject(SimpleSyncObject _obj) {
            if (_obj == null)
                return false;
            
            // No removal event is raised for objects that were not in the world.
            if (!m_GameObjects.Remove(_obj))
                return false;

            events.RaiseRemovedSyncObject(_obj);
            return true;
        }

        public void AddObject(SimpleSyncObject _obj) {
			if (_obj == null) {
				Debug.Log("obj can't be null.");
				return;
			}

			if (m_GameObjects.Contains(_obj)) {
				Debug.Log("The obj was already added to the world.");
				return;
			}

			// Handlers of the added event run before the object is in m_GameObjects.
			events.RaiseAddedSyncObject(_obj);
			m_GameObjects.Add(_obj);
		}

        /// <summary>
        /// Step the simulation.
        /// </summary>
        /// <param name="_timestep">Timestep of the simulation (in seconds) (i.e. 1f/60f)</param>
        public void Step(float _timestep) {
            // A timestep below 1e-5 in magnitude is skipped without logging; only clearly negative
            // values are logged.
            if (Mathf.Abs(_timestep) < 0.00001f) { return; }

            if (_timestep < 0) {
                Debug.Log("The timestep can't be negative.");
                return;
            }
            
            events.RaiseWorldPreStep(_timestep);
            
            for (int i = 0; i < m_GameObjects.Count; i++) {
                m_GameObjects[i].UpdateObject(_timestep);
            }

            events.RaiseWorldPostStep(_timestep);
        }

        /// <summary>
        /// Fixed-step accumulator: leftover time carries over to the next call. With 0.04 added and
        /// a 0.016 step, two steps run and 0.008 remains. Because the test is strict, an exact
        /// multiple leaves one step pending. At most _maxSteps+1 steps run; after that, the
        /// remaining time is discarded.
        /// </summary>
        public void Step(float _totalTime, float _timestep, int _maxSteps) {
            int n = 0;

            m_AccumulatedTime += _totalTime;

            while (m_AccumulatedTime > _timestep) {
                Step(_timestep);
                m_AccumulatedTime -= _timestep;

                n++;
                if (n > _maxSteps) {
                    m_AccumulatedTime = 0;
                    break;
                }
            }
        }

        public WorldClone GetWorldClone() {
            return new WorldClone();
        }

        /// <summary>
        /// Returns a copy, so callers can iterate it while the world adds or removes objects.
        /// </summary>
        public List<SimpleSyncObject> GetObjectList() {
          
            List<SimpleSyncObject> _list = new List<SimpleSyncObject>();
            for (int i = 0; i < m_GameObjects.Count; i++) {
                _list.Add(m_GameObjects[i]);
            }
            return _list;
        }
        
    }
}
