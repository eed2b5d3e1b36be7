/*
 * Describes where FEA data came from: the file name and read time kept by the base class, the
 * analysis code as an enum value, a display name and a physical quantity type. The display name is
 * settled once, in the constructor, either from the caller's name or from the default-name table
 * for the code. The copy constructor sends the already settled name back through that same path.
 * The fields are readonly, so after deserialization a missing name is filled in by reflection from
 * the same table.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Utils;
#pragma warning disable 0612

namespace FEAData
{
    /// <summary>
    /// Serialized through data contracts. Only the [DataMember] fields are written, and no
    /// constructor runs on load, which is why OnDeserialized repairs the name.
    /// </summary>
    [DataContract]
    public class FEADataSource : DataSource
    {
        /// <summary>
        /// The code of FEA
        /// </summary>
        [DataMember]
        readonly FEADataSourceType _fea_ds_type;
        /// <summary>
        /// The name of the source. If source is FEA code, name can be 'Abaqus', 'Ansys', and so on.
        /// </summary>
        [DataMember]
        readonly String _fea_ds_name;
        /// <summary>
        /// The PQ
        /// </summary>
        [DataMember]
        readonly PhysicalQuantity.PhysicalQuantityType _physical_quantity_type;
        /// <summary>
        /// Each member has an entry in FEADataSourceDefaultDisplayNames. A new member needs one
        /// too, or the constructor and OnDeserialized keep a null or empty name for it.
        /// </summary>
        public enum FEADataSourceType { FEACode_Abaqus, FEACode_Ansys, FEACode_Ansys_ANS, FEACode_Nastran,
            FEACode_Dyna, FEACode_Marc, FEACode_Patran, FEACode_Radioss, FEACode_Samcef, FEACode_PamCrash,
            FEACode_Digimat, FEACode_Moldflow, FEACode_Sigmasoft, FEACode_Moldex, FEACode_Timon, FEACode_Rem,
            FEACode_Simpoe,
            FEACode_MoldflowMidplane, FEACode_MoldflowMidplane_XML,
            FEACode_MoldexMidplane,
            DigimatRP }
        
        /// <summary>
        /// Both ANSYS codes, both Moldflow midplane codes and the two Digimat codes share a name,
        /// so a display name does not identify a single code.
        /// </summary>
        public static readonly Dictionary<FEADataSourceType, String> FEADataSourceDefaultDisplayNames = new Dictionary<FEADataSourceType, String>() {
            {FEADataSourceType.FEACode_Abaqus, "Abaqus"},
            {FEADataSourceType.FEACode_Ansys, "ANSYS"},
            {FEADataSourceType.FEACode_Ansys_ANS, "ANSYS"},
            {FEADataSourceType.FEACode_Nastran, "MSC Nastran"},
            {FEADataSourceType.FEACode_Dyna, "LS-DYNA"},
            {FEADataSourceType.FEACode_Marc, "Marc"},
            {FEADataSourceType.FEACode_Patran, "Patran"},
            {FEADataSourceType.FEACode_Radioss, "RADIOSS"},
            {FEADataSourceType.FEACode_Samcef, "Samcef"},
            {FEADataSourceType.FEACode_PamCrash, "PAM-CRASH"},
            {FEADataSourceType.FEACode_Digimat, "Digimat"},
            {FEADataSourceType.FEACode_Moldflow, "Moldflow3D"},
            {FEADataSourceType.FEACode_Sigmasoft, "SigmaSoft"},
            {FEADataSourceType.FEACode_Moldex, "Moldex"},
            {FEADataSourceType.FEACode_Timon, "3D Timon"},
            {FEADataSourceType.FEACode_Rem, "Rem3D"},
            {FEADataSourceType.FEACode_Simpoe, "Simpoe"},
            {FEADataSourceType.FEACode_MoldflowMidplane, "Moldflow midplane"},
            {FEADataSourceType.FEACode_MoldflowMidplane_XML, "Moldflow midplane"},
            {FEADataSourceType.FEACode_MoldexMidplane, "Moldex midplane"},
            {FEADataSourceType.DigimatRP, "Digimat"}
        };
        
        /// <summary>
        /// Example: FEACode_Dyna with displayName null or "" gets "LS-DYNA", while with "Crash run"
        /// it keeps "Crash run".
        /// </summary>
        public FEADataSource(String fileName, DateTime dt, FEADataSourceType fea_code, String displayName, PhysicalQuantity.PhysicalQuantityType pqt)
            : base(fileName, dt)
        {
            // The code must be stored before the name lookup, because the lookup reads it back
            // through DataSourceType.
            this._fea_ds_type = fea_code;
            this._physical_quantity_type = pqt;
            if (String.IsNullOrEmpty(displayName) && FEADataSourceDefaultDisplayNames.ContainsKey(this.DataSourceType))
            {
                this._fea_ds_name = FEADataSourceDefaultDisplayNames[this.DataSourceType];
            }
            else
            {
                // Reached with a non-empty name, or with an empty one when the code has no table
                // entry; in that case the null or empty value is kept.
                this._fea_ds_name = displayName;
            }
        }
        
        /// <summary>
        /// Rebuilds the object through the main constructor. The resolved name of other is passed
        /// on, so a custom name survives and an empty one is looked up again.
        /// </summary>
        public FEADataSource(FEADataSource other)
            : this(other.FileName, other.ReadOn, other.DataSourceType, other.DataSourceTypeDisplayName, other.PhysicalQuantityType)
        { }

        public FEADataSourceType DataSourceType
        {
            get { return this._fea_ds_type; }
        }
        public String DataSourceTypeDisplayName
        {
            get { return this._fea_ds_name; }
        }
        public PhysicalQuantity.PhysicalQuantityType PhysicalQuantityType
        {
            get { return this._physical_quantity_type; }
        }

        /// <summary>
        /// Only a null name is replaced, not an empty one, which covers data saved without the name
        /// member. The field is readonly, so it is set by reflection rather than by assignment.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            if (DataSourceTypeDisplayName == null && FEADataSourceDefaultDisplayNames.ContainsKey(DataSourceType))
            {
                FieldInfo fi = this.GetType().GetField("_fea_ds_name", BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.Instance);
                fi.SetValue(this, FEADataSourceDefaultDisplayNames[this.DataSourceType]);
            }
        }
    }
}
