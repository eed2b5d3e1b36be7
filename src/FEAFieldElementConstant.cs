/*
 * Stores one value per element of a group, the same for every node of that element, in a
 * dictionary keyed by the element object. SetValue writes a value and widens the field's min and
 * max. GetValue ignores the node index and throws when an element was never set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using FiniteElements;
using Utils;

namespace FEAData
{
    [DataContract(IsReference = true)]
    public sealed class FEAFieldElementConstant : FEAField
    {
        [DataMember]
        private Dictionary<Element, Double> _values;

        public override Double GetValue(Element e, Int32 node_local_id)
        {
            Double v;
            if (_values.TryGetValue(e, out v))
            {
                return v;
            }
            throw new System.MissingFieldException(String.Format("Field {0} is missing data for element id {1}.", base.Name, e.Id));
        }

        public FEAFieldElementConstant(PhysicalQuantity pq,
                                     ElementGroup element_group,
                                     FEADataSource data_source,
                                     bool registeringFieldFlag = true)
            : base(pq, element_group, FEAFieldType.ElementConstant, data_source, registeringFieldFlag)
        {
            _values = new Dictionary<Element, double>(element_group.Elements.Count);
        }

        /// <summary>
        /// Overwriting is allowed, but bounds only widen: setting 5 and then 3 on one element
        /// leaves MaxValue at 5.
        /// </summary>
        public void SetValue(Element e, Double value)
        {
            if (!ElementGroup.HasElement(e))
            {
                String msg = String.Format("Could not create field {0} on element id {1} of element group '{2}': the element set does not contain this element.",
                    this.Name, e.Id, this.ElementGroup.Name);
                throw new ArgumentOutOfRangeException(msg);
            }
            _values[e] = value;
            base.UpdateBounds(value);
        }
    }
}
