/*
 * Defines ownership states and a synced object that takes its number from a shared static counter
 * when it is constructed. Objects are equated and ordered by that number. Logic state and the
 * update and destroy hooks are left for subclasses to override.
 */
using UnityEngine;

namespace SimpleSync
{
    public enum SimpleSyncOwnerStatus { ClientOwned = 0, ServerOwned, ClientOwnerRequesting, ClientAskingForOwnership }



	public class SimpleSyncObject : SimpleSyncBehaviour, SimpleSync.IObject, System.IComparable
	{
		internal static int instanceCount = 0;
		internal static int forceInstanceCount = -1;

		// state for logic
		protected ObjectState state;

		public bool ssDisabled = false;

		// unique id for each ntwork object
		private int instance;
		
		
		/// <summary>
		/// The counter is incremented before it is assigned, so the first object created gets 1 and
		/// the second gets 2.
		/// </summary>
		public SimpleSyncObject()
		{
			instanceCount++;
			this.instance = instanceCount;
		}

		// OVERRIDES/REQUIRES
		// overrides...
		
		public virtual ObjectState State()
        {
            return state;
        }

        // requires...
        public virtual void UpdateObject(float timestep)
        {


        }

        public virtual void DestroyObject()
        {


        }

        /// <summary>
        /// Two objects count as equal when they share an instance number, whatever their other
        /// state.
        /// </summary>
        public bool Equals(SimpleSyncObject other)
        {
            return other.GetInstance() == this.GetInstance();
        }

        /// <summary>
        /// Orders by descending instance number: with this=5 and other=3 the result is -1, so this
        /// sorts first. Arguments that are not SimpleSyncObject compare as equal.
        /// </summary>
        public virtual int CompareTo(object otherObj)
        {
            var otherWO = otherObj as SimpleSyncObject;
            if (otherWO != null)
            {
                if (otherWO.GetInstance() < this.GetInstance())
                    return -1;
                else if (otherWO.GetInstance() > this.GetInstance())
                    return 1;
                else
                    return 0;
            }
            return 0;
        }

        internal int GetInstance()
        {
            return this.instance;
        }

        public void ForceSetInstance(int _instance)
        {
        }

        public static int GetInstanceCount()
        {
            return instanceCount;
        }

        public static void ForceSetInstanceCount(int _instance)
        {
        }

        /// <summary>
        /// Returns the transform's position and rotation as text joined by '|'.
        /// </summary>
        public string Checkum()
        {
            return string.Format("{0}|{1}", this.transform.position, this.transform.rotation);
        }

        public static void SetForceInstance(int _num)
        {
        }
    }
}
