using System;
using System.Collections.Generic;

using CALNETEC.FRD.Data;
using CALNETEC.Security.Shared.Data;

namespace CALNETEC.Security
{
    /// <summary>
    /// Die Funktionsrechte einer oder mehrerer SecurityIdentities, eines je FunctionRightDefinition
    /// (nach ID), in der Reihenfolge des Hinzufügens.
    /// </summary>
    internal class FunctionRightCollection
    {
        private List<FunctionRight> _rights = new List<FunctionRight>();

        public FunctionRightCollection()
        {
        }

        public FunctionRightCollection(FunctionRightDefinition[] yDefinitions)
        {
            Add(yDefinitions);
        }

        /// <summary>
        /// Das Recht mit der ID, oder null.
        /// </summary>
        public FunctionRight this[Guid yID]
        {
            get
            {
                return _rights.Find(delegate(FunctionRight yRight) { return yRight.ID == yID; });
            }
        }

        public FunctionRight this[FunctionRightDefinition yDefinition]
        {
            get
            {
                return this[yDefinition.ID];
            }
        }

        /// <summary>
        /// Nimmt jede noch fehlende Definition auf: ein FunctionRight mit seinem Stand, eine
        /// blosse Definition weder gewährt noch verweigert.
        /// </summary>
        public void Add(FunctionRightDefinition[] yDefinitions)
        {
            foreach (FunctionRightDefinition definition in yDefinitions)
            {
                if (this[definition.ID] == null)
                {
                    _rights.Add(definition as FunctionRight ?? new FunctionRight(definition));
                }
            }
        }

        /// <summary>
        /// Gewährt alle Rechte und hebt jede Verweigerung auf; das Supervisor-Recht nur mit
        /// yMitSupervisorRecht, sonst bleibt es, wie es ist.
        /// </summary>
        public void DurchschaltenVollesRohr(bool yMitSupervisorRecht)
        {
            foreach (FunctionRight right in _rights)
            {
                if (yMitSupervisorRecht || right.ID != FunctionRightDefinition.SupervisorRight.ID)
                {
                    right.IsGranted = true;
                    right.IsDenied = false;
                }
            }
        }

        /// <summary>
        /// Übernimmt Gewährungen und Verweigerungen der gegebenen Rechte zu den gleichen IDs
        /// (oder-verknüpft); Rechte ohne Definition hier bleiben aussen vor.
        /// </summary>
        public void Combine(FunctionRight[] yRights)
        {
            foreach (FunctionRight right in yRights)
            {
                FunctionRight own = this[right.ID];
                if (own != null)
                {
                    own.IsGranted |= right.IsGranted;
                    own.IsDenied |= right.IsDenied;
                }
            }
        }

        public void Clear()
        {
            _rights.Clear();
        }

        public FunctionRight[] ToArray()
        {
            return _rights.ToArray();
        }
    }
}
