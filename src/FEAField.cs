using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using FiniteElements;
using Utils;

namespace FEAData
{
    /// <summary>
    /// Base for all field kinds; KnownType lists every concrete subtype so DataContract can restore
    /// a field stored through a base reference, and IsReference keeps one instance shared by
    /// several materials.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(FEAFieldConstant))]
    [KnownType(typeof(FEAFieldElementConstant))]
    [KnownType(typeof(FEAFieldElementVariable))]
    [KnownType(typeof(FEALayeredFieldElementConstant))]
    [KnownType(typeof(FEALayeredFieldElementVariable))]
    [KnownType(typeof(FEALayeredField))]
    [KnownType(typeof(FEATimeVaryingField))]
    public abstract class FEAField : EngineeringData, IDisposable
    {
        public enum FEAFieldType { ElementConstant, ElementVariable }

        /// <summary>
        /// Materials that this field can belong to (provides data by this field)
        /// </summary>
        public HashSet<FEAMaterial> Materials { get; private set; }
        /// <summary>
        /// Has been registered in DataSourceManager and should be removed before garbage collecting it
        /// </summary>
        public bool HasRegisteredField { get; private set; }
        /// <summary>
        /// The quantity of physical property contained in this field
        /// </summary>
        [DataMember]
        public PhysicalQuantity PhysicalQuantity { get; private set; }

        /// <summary>
        /// Element group on which this field is defined
        /// </summary>
        [DataMember]
        public ElementGroup ElementGroup { get; private set; }

        /// <summary>
        /// The type of data storing (over node, over element, ...?)
        /// </summary>
        [DataMember]
        public FEAFieldType Type { get; private set; }

        /// <summary>
        /// The data source of this field
        /// </summary>
        [DataMember]
        private FEADataSource dataSource;

        [DataMember]
        private Dictionary<FEAFieldType, string> FEAFieldTypeProperties = new Dictionary<FEAFieldType, string>() {
            { FEAFieldType.ElementConstant, "Constant over element" },
            { FEAFieldType.ElementVariable, "Variable over element" },
        };
        /// <summary>
        /// Minimum value of the field
        /// </summary>
        [DataMember]
        public Double MinValue { get; protected set; }
        /// <summary>
        /// Maximum value of the field
        /// </summary>
        [DataMember]
        public Double MaxValue { get; protected set; }
        /// <summary>
        /// If true then the field will never be changed
        /// </summary>
        [DataMember]
        public bool IsFrozen { get; private set; }

        /// <summary>
        /// When registeringFieldFlag is true the field is registered with DataSourceManager against
        /// data_source and must later be disposed so it is unregistered again.
        /// </summary>
        protected FEAField(PhysicalQuantity pq, ElementGroup element_group, FEAFieldType type, DataSource data_source, bool registeringFieldFlag = true)
            : base(pq.ShortName)
        {
            // FEAFieldTypeProperties is read here, so its field initializer must already hold an
            // entry for every FEAFieldType value or this lookup throws.
            Trace.TraceInformation(" Creating FEAField '" + this.Name + "' over element group '"
                                             + element_group.Name + "' (" + FEAFieldTypeProperties[type] + ")");

            ElementGroup = element_group;
            PhysicalQuantity = pq;
            Type = type;
            // Bounds start inverted so the first UpdateBounds call sets both; a field that never
            // receives a value keeps MinValue greater than MaxValue.
            MinValue = Double.PositiveInfinity;
            MaxValue = Double.NegativeInfinity;
            IsFrozen = false;
            // The cast throws InvalidCastException unless data_source is an FEADataSource.
            dataSource = (FEADataSource)data_source;
            if (registeringFieldFlag)
            {
                DataSourceManager.Instance.RegisterObject(this, data_source);
                HasRegisteredField = true;
            }
            else
            {
                HasRegisteredField = false;
            }
            // A new field belongs to no material; materials attach themselves through
            // RegisterMaterial.
            Materials = new HashSet<FEAMaterial>();
        }

        /// <summary>
        /// Clears the flag before unregistering so a repeated dispose does not unregister twice.
        /// </summary>
        protected override void OnDispose()
        {
            if (HasRegisteredField)
            {
                HasRegisteredField = false;

                DataSourceManager.Instance.UnRegisterObject(this);
            }
        }

        public void RegisterMaterial(FEAMaterial mat)
        {
            Materials.Add(mat);
        }
        /// <summary>
        /// Removing the last material disposes the field, so a field shared by several materials
        /// lives until every one has let go of it.
        /// </summary>
        public void UnRegisterMaterial(FEAMaterial mat)
        {
            Materials.Remove(mat);
            if (Materials.Count == 0)
            {
                Dispose();
            }
        }

        public abstract Double GetValue(Element e, Int32 node_local_id);

        /// <summary>
        /// Update min and max bounds
        /// </summary>
        /// <param name="value"></param>
        protected void UpdateBounds(Double value)
        {
            if (value < this.MinValue)
                this.MinValue = value;
            if (value > this.MaxValue)
                this.MaxValue = value;
        }

        /// <summary>
        /// Marks the field as frozen
        /// </summary>
        public void Freeze()
        {
            this.IsFrozen = true;
            this.Status = DataStatus.DataFrozen;
        }

        /// <summary>
        /// Materials is not a data member and is rebuilt empty here; the field is always
        /// re-registered, whatever HasRegisteredField was before saving.
        /// </summary>
        [OnDeserialized]
        private void onDeserialized(StreamingContext context)
        {
            DataSourceManager.Instance.RegisterObject(this, dataSource);
            this.HasRegisteredField = true;
            this.Materials = new HashSet<FEAMaterial>();
        }
    }

    [DataContract(IsReference = true)]
    public class FEAFieldConstant : FEAField
    {
        [DataMember]
        private Double value;

        public override double GetValue(Element e, int node_local_id)
        {
            return value;
        }

        /// <summary>
        /// Min and max equal the single value at once, since no SetValue call follows for a
        /// constant field.
        /// </summary>
        public FEAFieldConstant(PhysicalQuantity pq, ElementGroup element_group, FEADataSource data_source, Double val, bool registeringFieldFlag = true)
            : base(pq, element_group, FEAFieldType.ElementConstant, data_source, registeringFieldFlag)
        {
            this.value = val;
            this.MinValue = val;
            this.MaxValue = val;
        }
        /// <summary>
        /// Defaults to a value of 1.0 and registers the field.
        /// </summary>
        public FEAFieldConstant(PhysicalQuantity pq, ElementGroup element_group, FEADataSource data_source)
            : this(pq, element_group, data_source, 1.0, true)
        { }
    }


}
