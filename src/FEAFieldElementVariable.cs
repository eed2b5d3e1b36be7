/*
 * Stores one value per local node of each element in an element group, keyed by element id.
 * SetValue checks that the element belongs to the group and that the local node index fits its
 * element type, creates the element's array on first write, stores the value and passes it to
 * UpdateBounds. GetValue reads the same arrays back and throws MissingFieldException when the
 * element has no array or the index falls outside it.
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
	public sealed class FEAFieldElementVariable : FEAField
	{
		/// <summary>
		/// Each array is sized to the node count of its element's type when that element is first
		/// written.
		/// </summary>
		[DataMember] private Dictionary<int, double[]> _values;

		public override double GetValue( Element e, int node_local_id )
		{
			// Slots in an existing array that were never written read as 0.0, not as missing.
			if (_values.ContainsKey(e.Id) && node_local_id >= 0 && node_local_id < _values[e.Id].Length)
			{
				return _values[e.Id][node_local_id];
			}
			throw new MissingFieldException(string.Format("Field {0} is missing data for element id {1}, local node id {2}.", Name, e.Id, node_local_id));
		}

		public FEAFieldElementVariable( PhysicalQuantity pq, ElementGroup element_group, FEADataSource data_source, bool registeringFieldFlag = true) : base(pq, element_group, FEAFieldType.ElementVariable, data_source, registeringFieldFlag )
		{
			// The group's element count only sets the starting capacity; entries appear as
			// SetValue writes them.
			_values = new Dictionary<int, double[]>( element_group.Elements.Count );
		}

		public void SetValue( Element e, int node_local_id, double value )
		{
			if (!this.ElementGroup.HasElement(e))
			{
				string msg = string.Format("Could not create field {0} on element id {1} of element group '{2}': the element set does not contain this element.", this.Name, e.Id, this.ElementGroup.Name);
				throw new ArgumentOutOfRangeException(msg);
			}
			int n = Element.Properties[e.Type].N_nodes;
			if (node_local_id < 0 || node_local_id >= n)
			{
				string msg = string.Format("Could not create field {0} at node {1} of element id {2} of element group '{3}': the local node id ({1}) should be in the range [0, {4}].", this.Name, node_local_id, e.Id, this.ElementGroup.Name, n - 1);
				throw new ArgumentOutOfRangeException(msg);
			}

			// For a 4-node element type, writing node 2 first creates double[4], so nodes 0, 1 and
			// 3 then read back as 0.0.
			if (!_values.ContainsKey(e.Id))
			{
				_values[e.Id] = new double[n];
			}
			_values[e.Id][node_local_id] = value;

			// Every written value goes to UpdateBounds, including overwrites of an earlier value.
			UpdateBounds(value);
		}
	}
}
