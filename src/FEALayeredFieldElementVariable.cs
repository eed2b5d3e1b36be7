/*
 * Stores per-node values for each element and layer. One dictionary per storage slot maps an
 * element id to an array with one entry per node of that element's type. Layers work as in the
 * constant layered field: layers are added before values, and ids are mapped to slots through
 * layerIndices. An element's array is created on its first write in a layer, so reading a node of
 * that element that was never written returns 0.0 rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using FiniteElements;
using Utils;

namespace FEAData
{
    [DataContract(IsReference = true)]
    public sealed class FEALayeredFieldElementVariable : FEALayeredField
    {
        [DataMember]
        private List<Dictionary<Int32, Double[]>> _values;

        public override Double GetValue(Element e, Int32 node_local_id, Int32 layer_id)
        {
            if (layer_id >= this._values.Count)
            {
                throw new System.MissingFieldException(String.Format("Field {0} is missing layer id {1}.", base.Name, layer_id));
            }
            else if (this._values[layerIndices[layer_id]].ContainsKey(e.Id) && node_local_id >= 0 && node_local_id < this._values[layerIndices[layer_id]][e.Id].Length)
            {
                return this._values[layerIndices[layer_id]][e.Id][node_local_id];
            }
            else
            {
                throw new System.MissingFieldException(String.Format("Field {0} is missing data for element id {1}, local node {2}, layer id {3} (thickness = {4}).",
                    base.Name, e.Id, node_local_id, layer_id, this.LayerNormalizedThicknesses[layer_id]));
            }
        }

        public FEALayeredFieldElementVariable(
                                            PhysicalQuantity pq,
                                            ElementGroup element_group,
                                            FEADataSource data_source,
                                            bool registeringFieldFlag = true)
            : base(pq, element_group, FEAField.FEAFieldType.ElementVariable, data_source, registeringFieldFlag)
        {
            this._values = new List<Dictionary<int, Double[]>>();
        }

        public override void AddLayer(double thickness)
        {
            base.AddLayer(thickness);
            // Added after the base call so this layer's dictionary lands at the slot the base
            // assigned.
            this._values.Add(new Dictionary<Int32, Double[]>(this.ElementGroup.Elements.Count));
        }

        public void SetValueFromLayerThickness(Element e, Int32 node_local_id, Double value, Double thickness)
        {
            if (!this.layerThicknessIndices.ContainsKey(thickness))
            {
                String msg = String.Format("Could not create field {0} on element id {1} of element group '{2}': no layer with thickness {3} exists.",
                    this.Name, e.Id, this.ElementGroup.Name, thickness);
                throw new ArgumentOutOfRangeException(msg);
            }
            // The thickness key gives the storage slot directly.
            this.SetValue(e, node_local_id, value, this.layerThicknessIndices[thickness]);
        }
        public void SetValueFromLayerId(Element e, Int32 node_local_id, Double value, Int32 id)
        {
            if (id >= this.layerIndices.Count)
            {
                String msg = String.Format("Could not create field {0} on element id {1} of element group '{2}': layer id {3} does not exist.",
                    this.Name, e.Id, this.ElementGroup.Name, id);
                throw new ArgumentOutOfRangeException(msg);
            }
            // A layer id is turned into its slot first, because the slot, not the id, is what
            // SetValue expects.
            this.SetValue(e, node_local_id, value, this.layerIndices[id]);
        }
        /// <summary>
        /// Public and takes a storage slot, not a layer id. With layers added as 0.5 then 0.2, slot
        /// 0 is the 0.5 layer, even though layer id 0 is the 0.2 one.
        /// </summary>
        public void SetValue(Element e, Int32 node_local_id, Double value, Int32 index)
        {
            if (!this.ElementGroup.HasElement(e))
            {
                String msg = String.Format("Could not create field {0} on element id {1} of element group '{2}': the element set does not contain this element.",
                    this.Name, e.Id, this.ElementGroup.Name);
                throw new ArgumentOutOfRangeException(msg);
            }
            else if (node_local_id < 0 || node_local_id >= Element.Properties[e.Type].N_nodes)
            {
                String msg = String.Format("Could not create field {0} at node {1} of element id {2} of element group '{3}': the local node id ({1}) should be in the range [0, {4}].",
                    this.Name, node_local_id, e.Id, this.ElementGroup.Name, Element.Properties[e.Type].N_nodes - 1);
                throw new ArgumentOutOfRangeException(msg);
            }
            if (!this._values[index].ContainsKey(e.Id))
            {
                // Created zero-filled on the first write for this element in this slot; later
                // writes fill other nodes of the same array.
                this._values[index][e.Id] = new double[Element.Properties[e.Type].N_nodes];
            }
            this._values[index][e.Id][node_local_id] = value;
            this.UpdateBounds(value);
        }
    }
}
