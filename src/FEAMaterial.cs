/*
 * Represents a named material as an element group built from element sets, with fields attached by
 * physical quantity. Adding a set also adds its elements to the group, and a field is accepted
 * only if its element group covers every element of the material. AddField refuses a second field
 * for a quantity already present. Attaching and detaching keeps each field's own material set in
 * step, and a field disposes itself once its last material lets go; Dispose detaches all fields.
 * Ids come from a static counter that deserialization moves past loaded ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using FiniteElements;
using Utils;

namespace FEAData
{
    [DataContract(IsReference = true)]
    public class FEAMaterial : ElementGroup, IDisposable
    {
        /// <summary>
        /// Shared by all materials: the next id to hand out, raised on deserialization so that new
        /// ids do not repeat loaded ones.
        /// </summary>
        protected static int current_id;

        /// <summary>
        /// The parent material (for cloned materials)
        /// </summary>
        [DataMember]
        private object _parent;
        /// <summary>
        /// The name of the FEA material: Dc04 or Pa66GF30
        /// </summary>
        public String FEAName
        {
            get { return base.Name; }
        }

        /// <summary>
        /// Element sets belonging to this material (can be several)
        /// </summary>
        public ReadOnlyCollection<ElementSet> ElementSets
        {
            get { return this._element_sets.AsReadOnly(); }
        }

        /// <summary>
        /// Physical fields belonging to this material
        /// </summary>
        [DataMember]
        public ObservableCollection<FEAField> FEAFields { get; private set; }

        public override Boolean IsShell
        {
            // False when the material has no element sets.
            get { return this._element_sets.Any(es => es.IsShell); }
        }

		/// <summary>
		/// Material id
		/// </summary>
		[DataMember]
		public Int32 Id { get; private set; }

        /// <summary>
        /// The parent material
        /// </summary>
        public Object Parent 
        {
            get { return this._parent; }
            // A parent can be set when none exists and cleared by assigning null, but a non-null
            // parent cannot be replaced directly by another non-null value.
            set
            {
                if (this._parent != null && value != null)
                {
                    throw new InvalidOperationException("Material '" + Name + "' already has as parent.");
                }
                this._parent = value;
            }
        }

        public Double MeanElementSize
        {
            // Averages the size of the elements over all sets, with 0.0 passed as the default. An
            // element that appears in two sets is counted twice.
            get { return this.ElementSets.SelectMany(eset => eset.Elements).AverageOrDefault(el => el.Size, 0.0); }
        }

        /// <summary>
        /// Element sets.
        /// </summary>
        [DataMember]
        private List<ElementSet> _element_sets = new List<ElementSet>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fea_name">Material name</param>
        public FEAMaterial(String fea_name)
            : base(fea_name, null)
        {
            this.FEAFields = new ObservableCollection<FEAField>();
            // The first material gets 0, the next 1, and so on; the counter is static, so ids
            // increase across all materials.
            this.Id = current_id++;
        }

        #region IDisposable Members

        public void Dispose()
        {
            // UnRegisterMaterial changes only the field's own material set, not FEAFields, so this
            // loop can enumerate FEAFields. A field left with no material disposes itself.
            foreach (FEAField field in this.FEAFields)
            {
                field.UnRegisterMaterial(this);
            }
            this.FEAFields.Clear();
        }

        #endregion

        #region Methods to work with element sets
        /// <summary>
        /// Method, which determines, that this material has an element set
        /// </summary>
        /// <param name="elset">element set</param>
        /// <returns>result</returns>
        public Boolean HasElementSet(ElementSet elset)
        {
            return this.ElementSets.Contains(elset);
        }

        /// <summary>
        /// Add an existing element set to an FEA material
        /// </summary>
        /// <param name="elset">Element set</param>
        /// <exception cref="InvalidOperationException"> when the element set already belongs to this FEA material</exception>
        public void AddElementSet(ElementSet elset)
        {
            if (HasElementSet(elset))
            {
                throw new InvalidOperationException(
                    string.Format("Element set {0} is already assigned to material {1}.", elset.Name, FEAName));
            }

            this._element_sets.Add(elset);
            // The set's elements join the material's own elements, which AddField later checks
            // against each field's element group.
            AddElements(elset.Elements);
        }
        #endregion

        #region Methods to work with fields
        public void AddFields(IEnumerable<FEAField> field_coll)
        {
            foreach (FEAField field in field_coll)
            {
                this.AddField(field);
            }
        }
        public void AddField(FEAField field)
        {
            // Example: a material with elements {1, 2} accepts a field over {1, 2, 3} but not one
            // over {1}.
            if (!this.Elements.IsSubsetOf(field.ElementGroup.Elements))
            {
                throw new ArgumentException(String.Format("Some elements are missing in FEAField {0}.", field.ElementGroup.Name));
            }
            if (this.FEAFields.Any(f => f.PhysicalQuantity == field.PhysicalQuantity))
            {
                throw new Exception(String.Format("Field {0} already exists in material {1}.", field.PhysicalQuantity.ShortName, this.Name));
            }
            // The field records this material first, so that removing it later can dispose the
            // field when no material is left.
            field.RegisterMaterial(this);
            this.FEAFields.Add(field);
        }
        public void RemoveAllFields()
        {
            // The quantities are copied into a list first, because RemoveField removes from
            // FEAFields and would otherwise break enumeration over it.
            RemoveFields(this.FEAFields.Select(f => f.PhysicalQuantity).ToList());
        }
        public void RemoveObsoleteFields()
        {
            // Drops fields whose quantity is no longer in PhysicalQuantities.RegisteredQuantities;
            // the list copy is needed for the same reason as above.
            RemoveFields(this.FEAFields.Select(f => f.PhysicalQuantity).Where(pq => !PhysicalQuantities.RegisteredQuantities.Contains(pq)).ToList());
        }
        public void RemoveFields(IEnumerable<PhysicalQuantity> pq_coll)
        {
            foreach (PhysicalQuantity it in pq_coll)
            {
                this.RemoveField(it);
            }
        }
        public void RemoveField(PhysicalQuantity pq)
        {
            if (this.FEAFields.Count > 0)
            {
                IEnumerable<FEAField> fields = this.FEAFields.Where(f => f.PhysicalQuantity.Equals(pq));
                // Nothing happens when no field, or more than one field, matches the quantity.
                if (fields.Count() == 1)
                {
                    System.Diagnostics.Trace.WriteLine("Removing FEAField " + pq.ShortName + " from FEA material " + this.FEAName);
                    fields.First().UnRegisterMaterial(this);
                    this.FEAFields.Remove(fields.First());
                }
            }
        }

        public void ReplaceFields(IEnumerable<FEAField> field_coll)
        {
            foreach (FEAField field in field_coll)
            {
                this.ReplaceField(field);
            }
        }
        public void ReplaceField(FEAField field)
        {
            // A missing old field is not an error: RemoveField then does nothing and the new field
            // is simply added.
            this.RemoveField(field.PhysicalQuantity);
            this.AddField(field);
        }

        public Boolean HasField(PhysicalQuantity pq)
        {
            // True only for exactly one match, so GetField returns null both when no field matches
            // and when several do.
            return FEAFields.Count(f => f.PhysicalQuantity.Equals(pq)) == 1;
        }
        public FEAField GetField(PhysicalQuantity pq)
        {
            if (HasField(pq))
            {
                return FEAFields.Where(f => f.PhysicalQuantity.Equals(pq)).First();
            }
            return null;
        }
        #endregion

        public override String ToString()
        {
            var sb = new StringBuilder("");
            // Example output: "Material 'Steel': 2 element set(s)", followed by a line listing the
            // set names in parentheses.
            sb.AppendFormat("Material '{0}': {1} element set(s)", this.FEAName, this.ElementSets.Count()).AppendLine();
            if (this.ElementSets.Count > 0)
            {
                sb.Append("      (").Append(String.Join(", ", this.ElementSets.Select(es => es.Name))).AppendLine(")");
            }
            return sb.ToString();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // No constructor runs on load, so the counter is raised here: loading Id 7 while
            // current_id is 3 sets it to 8.
            if (this.Id >= current_id)
            {
                current_id = this.Id + 1;
            }
        }

    }
}
