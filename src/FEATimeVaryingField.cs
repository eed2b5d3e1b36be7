/*
 * Holds a series of fields over time steps 0 to NumberOfTimeSteps-1, all sharing one physical
 * quantity, element group and field type. Both constructors force the step count to at least 1 and
 * call Freeze; one of them starts the series with an existing field at step 0. SetField stores a
 * step, disposing the field it replaces, and recomputes MinValue and MaxValue across all stored
 * steps. GetField returns null for a step that was never set. Disposing the series disposes every
 * stored field.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Utils;
using FiniteElements;

namespace FEAData
{
	[DataContract(IsReference=true)]
	public class FEATimeVaryingField : FEAField
	{

		[DataMember]
		public int NumberOfTimeSteps { get; private set; }
		[DataMember]
		private Dictionary<int,FEAField> fields;

		public FEATimeVaryingField( PhysicalQuantity pq, ElementGroup element_group, FEAFieldType type, DataSource data_source, int numberOfTimeSteps, bool registeringFieldFlag = true ) : base(pq, element_group, type, data_source, registeringFieldFlag)
		{
			// A count of 0 or -3 becomes 1, so step 0 is always in range.
			if (numberOfTimeSteps < 1)
				numberOfTimeSteps = 1;
			this.NumberOfTimeSteps = numberOfTimeSteps;
			this.fields = new Dictionary<int, FEAField>();

			this.Freeze();
		}

		/// <summary>
		/// Wraps an existing field as step 0, passing a null data source and a false registering
		/// flag, and takes its bounds as the series' bounds.
		/// </summary>
		public FEATimeVaryingField(FEAField f, int numberOfTimeSteps) : base(f.PhysicalQuantity, f.ElementGroup, f.Type, null, false)
		{
			if (numberOfTimeSteps < 1)
				numberOfTimeSteps = 1;
			this.NumberOfTimeSteps = numberOfTimeSteps;
			this.fields = new Dictionary<int, FEAField>();
			this.fields.Add(0, f);
			this.MinValue = f.MinValue;
			this.MaxValue = f.MaxValue;

			this.Freeze();
		}

		protected override void OnDispose()
		{
			foreach (FEAField f in fields.Values)
			{
				f.Dispose();
			}
			base.OnDispose();
		}

		public void SetField( FEAField field, int timeStep )
		{
			if (timeStep >= NumberOfTimeSteps)
			{
				string msg = string.Format("Could not set field {0} at time step {1}: only time steps 0-{2} are available.", this.Name, timeStep, NumberOfTimeSteps - 1);
				throw new ArgumentOutOfRangeException(msg);
			}

			// The field being replaced is disposed, so callers must not keep using it after
			// replacing it; storing the same field again keeps it.
			if (fields.ContainsKey(timeStep) && fields[timeStep] != field)
			{
				fields[timeStep].Dispose();
			}
			fields[timeStep] = field;

			// Bounds cover all stored steps, e.g. steps with minimums -2 and 5 give MinValue -2.
			MinValue = fields.Values.MinOrDefault(f => f.MinValue, double.PositiveInfinity);
			MaxValue = fields.Values.MaxOrDefault(f => f.MaxValue, double.NegativeInfinity);
		}

		public FEAField GetField( int timeStep)
		{
			if (timeStep >= NumberOfTimeSteps)
			{
				string msg = string.Format("Could not retrieve field {0} at time step {1}: only time steps 0-{2} are available.", this.Name, timeStep, NumberOfTimeSteps - 1);
				throw new ArgumentOutOfRangeException(msg);
			}
			// A step that is in range but not yet set yields null rather than an exception.
			if (fields.ContainsKey(timeStep))
			{
				return fields[timeStep];
			}
			return null;
		}

		public override double GetValue( Element e, int node_local_id )
		{

			// Only step 0 is read, so values never depend on later steps; if step 0 was never set,
			// the dictionary indexer throws KeyNotFoundException.
			return fields[0].GetValue(e, node_local_id);
		}

	}
}
