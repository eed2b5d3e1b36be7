/*
 * Stores one value per element and layer for a layered field, as a list with one element-keyed
 * dictionary per storage slot. AddLayer must be called for each layer before values are set,
 * because it creates that layer's dictionary. Writes can name a layer by exact thickness or by
 * layer id, and both are turned into a storage slot before the shared private SetValue. Reads by
 * layer id go through the same translation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using FiniteElements;
using Utils;

namespace FEAData
{
    [DataContract(IsReference = true)]
    public sealed class FEALayeredFieldElementConstant : FEALayeredField
    {
        [DataMember]
        private List<Dictionary<Element, Double>> _values;
        public override Double GetValue(Element e, Int32 node_local_id, Int32 layer_id)
        {
            // The id is checked against the number of layers and then mapped through layerIndices,
            // since slots follow insertion order while ids follow thickness order.
            if (layer_id >= _values.Count)
            {
                throw new System.MissingFieldException(String.Format("Field {0} is missing layer id {1}.", base.Name, layer_id));
            }
            Double v = 0.0;
            if (_values[layerIndices[layer_id]].TryGetValue(e, out v))
            {
                return v;
            }
            throw new System.MissingFieldException(String.Format("Field {0} is missing data for element id {1}, layer id {2} (thickness = {3}).",
                base.Name, e.Id, layer_id, LayerNormalizedThicknesses[layer_id]));
        }

        public FEALayeredFieldElementConstant(PhysicalQuantity pq,
                                     ElementGroup element_group,
                                     FEADataSource data_source,
                                     bool registeringFieldFlag = true)
            : base(pq, element_group, FEAFieldType.ElementConstant, data_source, registeringFieldFlag)
        {
            this._values = new List<Dictionary<Element, double>>();
        }

        public override void AddLayer(double thickness)
        {
            base.AddLayer(thickness);
            // Added after the base call so the new dictionary sits at the slot number the base
            // just assigned.
            this._values.Add(new Dictionary<Element, Double>(this.ElementGroup.Elements.Count));
        }

        public void SetValueFromLayerThickness(Element e, Double value, Double thickness)
        {
            // The thickness must match an existing key exactly, so a nearby double such as
            // 0.3000001 for a 0.3 layer is rejected.
            if (!this.layerThicknessIndices.ContainsKey(thickness))
            {
                String msg = String.Format("Could not create field {0} on element id {1} of element group '{2}': no layer with thickness {3} exists.",
                    Name, e.Id, this.ElementGroup.Name, thickness);
                throw new ArgumentOutOfRangeException(msg);
            }
            // The dictionary value is already the storage slot, so no layerIndices step is needed
            // here.
            this.SetValue(e, value, layerThicknessIndices[thickness]);
        }
        public void SetValueFromLayerId(Element e, Double value, Int32 id)
        {
            if (id >= this.layerIndices.Count)
            {
                String msg = String.Format("Could not create field {0} on element id {1} of element group '{2}': layer id {3} does not exist.",
                    this.Name, e.Id, this.ElementGroup.Name, id);
                throw new ArgumentOutOfRangeException(msg);
            }
            this.SetValue(e, value, layerIndices[id]);
        }
        private void SetValue(Element e, Double value, Int32 index)
        {
            if (!this.ElementGroup.HasElement(e))
            {
                String msg = String.Format("Could not create field {0} on element id {1} of element group '{2}': the element set does not contain this element.",
                    this.Name, e.Id, this.ElementGroup.Name);
                throw new ArgumentOutOfRangeException(msg);
            }
            this._values[index][e] = value;
            this.UpdateBounds(value);
        }
    }
}
