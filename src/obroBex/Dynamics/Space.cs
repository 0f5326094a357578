/*
 * Collects objects and contacts into fixed-size arrays, then runs position correction over the
 * gathered contacts. Callers Clear, Add objects and contacts, then call Solve or SolveTOI. Both
 * build a ContactSolver over the first m_ContactCount contacts and iterate until it reports
 * success or PositionIterations runs out.
 */
using System;
using obroBex.Common;
using obroBex.Collision;

namespace obroBex.Dynamics
{
    public class Space : IDisposable
    {
        /// <summary>
        /// Only the first m_ObjectCount entries are live; later slots may still hold references
        /// from before Clear.
        /// </summary>
        braroToObject[] m_ObjectList;
        public Contact[] m_ContactList;
        int m_ObjectCount;
        public int m_ContactCount;
        public int m_ObjectCapacity;
        public int m_ContactCapacity;
        public braroToObject[] ObjectList { get { return m_ObjectList; } }
        public int ObjectCount { get { return m_ObjectCount; } }

        /// <summary>
        /// Capacities are set once here; Add never grows the arrays.
        /// </summary>
        public Space(int objectCapacity, int contactCapacity)
        {
            m_ObjectCapacity = objectCapacity;
            m_ContactCapacity = contactCapacity;

            m_ObjectList = new braroToObject[objectCapacity];
            m_ContactList = new Contact[contactCapacity];
        }

        public void Dispose()
        {
            m_ObjectList = null;
            m_ContactList = null;
        }

        public void Clear()
        {
            // Only the counts reset; old references stay in the arrays until Add overwrites them.
            m_ObjectCount = 0;
            m_ContactCount = 0;
        }
        
        public void Solve(TimeStep _step)
        {
            ContactSolver contactSolver = new ContactSolver(_step, m_ContactList, m_ContactCount);

            // Solve position constraints
            for (int i = 0; i < _step.PositionIterations; i++)
            {
                bool contactsOkay = contactSolver.SolvePositionConstraints(Settings.ContactBaumgarte);
                if (contactsOkay)
                {
                    break;
                }
            }
        }

        public void SolveTOI(ref TimeStep _step)
        {
            ContactSolver contactSolver = new ContactSolver(_step, m_ContactList, m_ContactCount);
            
            // Solve position constraints
            for (int i = 0; i < _step.PositionIterations; i++)
            {
                // Uses a fixed 0.75 correction factor instead of Settings.ContactBaumgarte.
                bool contactsOkay = contactSolver.SolvePositionConstraints(0.75f);
                if (contactsOkay)
                {
                    break;
                }
            }
        }

        public void Add(braroToObject _object)
        {
            // Writes at the current count and then increments it, so objects keep their insertion
            // order.
            m_ObjectList[m_ObjectCount++] = _object;
        }
        
        public void Add(Contact _contact)
        {
            m_ContactList[m_ContactCount++] = _contact;
        }
        
    }
}
