using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Utils
{
    /// <summary>
    /// A physical quantity, known by its short name: two quantities with the same short name are
    /// equal.
    /// </summary>
    [DataContract]
    public class PhysicalQuantity
    {
        public enum PhysicalQuantityType { Scalar, Vector, Tensor }

        [DataMember]
        public String ShortName { get; private set; }

        public PhysicalQuantity(String shortName)
        {
            this.ShortName = shortName;
        }

        public override Boolean Equals(Object obj)
        {
            PhysicalQuantity other = obj as PhysicalQuantity;
            return other != null && this.ShortName == other.ShortName;
        }

        public override Int32 GetHashCode()
        {
            return this.ShortName == null ? 0 : this.ShortName.GetHashCode();
        }

        public static Boolean operator ==(PhysicalQuantity a, PhysicalQuantity b)
        {
            return Object.Equals(a, b);
        }

        public static Boolean operator !=(PhysicalQuantity a, PhysicalQuantity b)
        {
            return !Object.Equals(a, b);
        }
    }

    public static class PhysicalQuantities
    {
        /// <summary>
        /// The quantities that the program knows; fields of other quantities are obsolete.
        /// </summary>
        public static readonly List<PhysicalQuantity> RegisteredQuantities = new List<PhysicalQuantity>();
    }
}
