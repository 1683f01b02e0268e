using System;

namespace CALNETEC.Security.Shared.Data
{
    using System;
    
    [Serializable]
    public class SecurityNodeAcessRights
    {
        /// <summary>
        /// Raw stored masks. Deny is applied only when GrantedAccessRights is read, so the combine
        /// methods work on the unmasked granted bits.
        /// </summary>
        private RightsType _grantedAccessRights;
        private RightsType _deniedAccessRights;

        /// <summary>
        /// Gets a SecurityNodeAcessRights object with full access rights.
        /// </summary>
        public static SecurityNodeAcessRights VOLLESROHR
        {
            get
            {
                // A new instance on every read, so callers may change the result without affecting
                // other users of this property.
                return new SecurityNodeAcessRights()
                {
                    _grantedAccessRights = RightsType.FullAccess,
                    _deniedAccessRights = RightsType.Nothing
                };
            }
        }
        public static SecurityNodeAcessRights FromRights(RightsType yGranted, RightsType yDenied)
        {
            return new SecurityNodeAcessRights()
            {
                _grantedAccessRights = yGranted,
                _deniedAccessRights = yDenied
            };
        }

        /// <summary>
        /// Combines both given rights to a new rights with the total permissions of both rights.
        /// </summary>
        /// <param name="yRights1">The first set of rights.</param>
        /// <param name="yRights2">The second set of rights.</param>
        /// <returns>A SecurityNodeAccessRights object with combined access rights.</returns>
        public static SecurityNodeAcessRights CombineFlatMaximal(SecurityNodeAcessRights yRights1, SecurityNodeAcessRights yRights2)
        {
            // Denials are always unioned, so a deny from either side survives even in the maximal
            // combination; the effective grant still subtracts the denied bits.
            return new SecurityNodeAcessRights()
            {
                _deniedAccessRights = yRights1._deniedAccessRights | yRights2._deniedAccessRights,
                _grantedAccessRights = yRights1._grantedAccessRights | yRights2._grantedAccessRights
            };
        }

        /// <summary>
        /// Combines both given rights to a new rights with the least permissions of both rights.
        /// </summary>
        /// <param name="yRights1">The first set of rights.</param>
        /// <param name="yRights2">The second set of rights.</param>
        /// <returns>A SecurityNodeAccessRights object with combined access rights.</returns>
        public static SecurityNodeAcessRights CombineFlatMinimal(SecurityNodeAcessRights yRights1, SecurityNodeAcessRights yRights2)
        {
            // Only the granted side is intersected. Denials still accumulate from both inputs, so
            // the result is never less restrictive than either input.
            return new SecurityNodeAcessRights()
            {
                _deniedAccessRights = yRights1._deniedAccessRights | yRights2._deniedAccessRights,
                _grantedAccessRights = yRights1._grantedAccessRights & yRights2._grantedAccessRights
            };
        }

        /// <summary>
        /// Combines the given child rights with the given parent rights.
        /// The bit mask "DoNotInherit" (0x100) is being used.
        /// </summary>
        /// <param name="yParentRights">The parent rights to be combined FIRST.</param>
        /// <param name="yChildRights">The child rights to be combined SECOND.</param>
        /// <returns>A new SecurityNodeAccessRights object with combined access rights.</returns>
        public static SecurityNodeAcessRights CombineInherited(SecurityNodeAcessRights yParentRights, SecurityNodeAcessRights yChildRights)
        {
            SecurityNodeAcessRights result = new SecurityNodeAcessRights();
            // A child carrying DoNotInherit in its granted mask ignores every parent grant and
            // keeps its own mask, including the DoNotInherit bit itself.
            if (RightsProbe.Contains(yChildRights._grantedAccessRights, RightsType.DoNotInherit))
            {
                result._grantedAccessRights = yChildRights._grantedAccessRights;
            }
            else
            {
                // The parent's DoNotInherit bit is stripped so that it does not pass down and
                // block inheritance one level further.
                RightsType _parentsGranted = yParentRights._grantedAccessRights & ~RightsType.DoNotInherit;
                result._grantedAccessRights = _parentsGranted | yChildRights._grantedAccessRights;
            }
            // Parent denials are always inherited, even when the child sets DoNotInherit; that
            // flag only cuts off granted rights.
            result._deniedAccessRights = yParentRights._deniedAccessRights | yChildRights._deniedAccessRights;
            // DoNotInherit is removed from the denied mask so that it never subtracts that bit
            // from the effective granted rights.
            result._deniedAccessRights = result._deniedAccessRights & ~(RightsType.DoNotInherit);
            return result;
        }

        public SecurityNodeAcessRights()
        {
        }

        /// <summary>
        /// Copies the effective values: the granted mask is taken already reduced by the denied
        /// bits, so the copy can differ bitwise from the source's raw fields.
        /// </summary>
        public SecurityNodeAcessRights(SecurityNodeAcessRights yRights) : this()
        {
            this._grantedAccessRights = yRights.GrantedAccessRights;
            this._deniedAccessRights = yRights.DeniedAccessRights;
        }

        public RightsType GrantedAccessRights
        {
            // Deny always wins. For example, with granted FullAccess and denied holding one right,
            // that right is missing from the result.
            get { return _grantedAccessRights & ~_deniedAccessRights; }
            set { _grantedAccessRights = value; }
        }

        public RightsType DeniedAccessRights
        {
            get { return _deniedAccessRights; }
            set { _deniedAccessRights = value; }
        }

        public bool IsGranted(RightsType yType)
        {
            // The second test also rejects a request when only some of its bits are denied, if
            // RightsProbe.Contains requires every bit to be present.
            return RightsProbe.Contains(this.GrantedAccessRights, yType) && !RightsProbe.Contains(this.DeniedAccessRights, yType);
        }

        /// <summary>
        /// Combines the given rights using the method "CombineFlatMaximal" static method and this instance and returns a new SecurityNodeAccessRights
        /// object with combined access rights.
        /// </summary>
        /// <param name="yRights">The rights to be combined with this instance of SecurityNodeAccessRights.</param>
        /// <returns>A SecurityNodeAcessRights object with combined access rights.</returns>
        public SecurityNodeAcessRights CombineFlatMaximal(SecurityNodeAcessRights yRights)
        {
            return CombineFlatMaximal(this, yRights);
        }

        /// <summary>
        /// Combines the given rights using the method "CombineFlatMinimal" static method and this instance and returns a new SecurityNodeAccessRights
        /// object with combined access rights.
        /// </summary>
        /// <param name="yRights">The rights to be combined with this instance of SecurityNodeAccessRights.</param>
        /// <returns>A SecurityNodeAcessRights object with combined access rights.</returns>
        public SecurityNodeAcessRights CombineFlatMinimal(SecurityNodeAcessRights yRights)
        {
            return CombineFlatMinimal(this, yRights);
        }

        /// <summary>
        /// Combines the given rights using the method "CombineInherited" static method and this instance as the parent rights 
        /// and returns a new SecurityNodeAccessRights object with combined access rights.
        /// </summary>
        /// <param name="yChildRights">The rights to be combined with this instance of SecurityNodeAccessRights.</param>
        /// <returns>A SecurityNodeAcessRights object with combined access rights.</returns>
        public SecurityNodeAcessRights CombineInheritedAsParent(SecurityNodeAcessRights yChildRights)
        {
            return CombineInherited(this, yChildRights);
        }

        /// <summary>
        /// Combines the given rights using the method "CombineInherited" static method and this instance as the child rights
        /// and returns a new SecurityNodeAccessRights object with combined access rights.
        /// </summary>
        /// <param name="yParentRights">The rights to be combined with this instance of SecurityNodeAccessRights.</param>
        /// <returns>A SecurityNodeAcessRights object with combined access rights.</returns>
        public SecurityNodeAcessRights CombineInheritedAsChild(SecurityNodeAcessRights yParentRights)
        {
            return CombineInherited(yParentRights, this);
        }
    }
}
