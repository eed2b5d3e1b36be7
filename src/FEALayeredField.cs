/*
 * Adds through-thickness layers to a field. Each layer is identified by a normalized thickness,
 * and subclasses keep one storage slot per layer in the order layers were added. Callers' layer
 * ids count layers in ascending thickness, and layerIndices turns such an id into its storage
 * slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Utils;
using FiniteElements;

namespace FEAData
{
    [DataContract(IsReference = true)]
    [KnownType(typeof(FEALayeredFieldElementConstant))]
    [KnownType(typeof(FEALayeredFieldElementVariable))]
    public abstract class FEALayeredField : FEAField
    {
        [DataMember]
        protected SortedDictionary<Double, Int32> layerThicknessIndices;
        [DataMember]
        protected List<Int32> layerIndices;

        public List<Double> LayerNormalizedThicknesses { get { return layerThicknessIndices.Keys.ToList(); } }
        public int NumberOfLayers { get { return layerThicknessIndices.Count(); } }

        protected FEALayeredField(PhysicalQuantity pq,
                                     ElementGroup element_group,
                                     FEAFieldType type, DataSource data_source, bool registeringFieldFlag = true)
            : base(pq, element_group, type, data_source, registeringFieldFlag)
        {
            this.layerThicknessIndices = new SortedDictionary<Double, Int32>();
        }

        public virtual void AddLayer(double thickness)
        {
            // The new slot number is the count before adding, and a repeated thickness makes
            // SortedDictionary.Add throw. Example: adding 0.5 then 0.2 gives {0.2:1, 0.5:0} and
            // layerIndices [1, 0], so layer id 0 is the 0.2 layer in slot 1.
            layerThicknessIndices.Add(thickness, this.NumberOfLayers);
            layerIndices = layerThicknessIndices.Values.ToList<Int32>();
        }

        public void AddLayers(IEnumerable<Double> thicknesses)
        {
            foreach (Double thickness in thicknesses)
            {
                this.AddLayer(thickness);
            }
        }

        public abstract Double GetValue(Element e, Int32 node_local_id, Int32 layer_id);

        /// <summary>
        /// Without a layer id, the layer with the smallest thickness is read.
        /// </summary>
        public override Double GetValue(Element e, Int32 node_local_id)
        {
            return this.GetValue(e, node_local_id, 0);
        }
    }
}
