/*
 * Round-trips materials and data sources through DataContractSerializer as UTF-8 XML text. It
 * checks that sets, elements, time steps and layers come back with shared references intact, and
 * that a data source stored without a display name falls back to its default. It also checks that
 * restoring a material moves the id sequence past the stored id and registers the restored fields.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using FEAData;
using FiniteElements;
using Utils;
using Xunit;

namespace FEAData.Tests
{
    public class SerializationTests
    {
        private static String Save<T>(T value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new DataContractSerializer(typeof(T)).WriteObject(stream, value);
                // ToArray copies everything written, whatever the stream position. Decoding as
                // UTF-8 matches the serializer's default encoding, so Restore can encode the text
                // back to the same bytes.
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static T Restore<T>(String xml)
        {
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                // The serializer is built for T, so any derived type inside must be declared as a
                // known type, as ElementGroup does for ElementSet.
                return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
            }
        }

        [Fact]
        public void MaterialIsRestoredWithItsSetsAndFields()
        {
            Element tria = TestMesh.Tria(1);
            Element tetra = TestMesh.Tetra(2);
            ElementSet set = new ElementSet("plate", new[] { tria, tetra });
            FEAMaterial material = new FEAMaterial("PA66GF30");
            material.AddElementSet(set);
            FEATimeVaryingField temperature = new FEATimeVaryingField(new PhysicalQuantity("TEMP"), set, FEAField.FEAFieldType.ElementConstant, TestMesh.Source(), 2);
            FEAFieldElementConstant step0 = new FEAFieldElementConstant(new PhysicalQuantity("TEMP"), set, TestMesh.Source());
            step0.SetValue(tria, 20.0);
            step0.SetValue(tetra, 30.0);
            temperature.SetField(step0, 0);
            FEALayeredFieldElementVariable orientation = new FEALayeredFieldElementVariable(new PhysicalQuantity("A11"), set, TestMesh.Source());
            // The layers are stored as 0.1 and 0.5, so layer id 1 below is the 0.5 layer.
            orientation.AddLayers(new[] { 0.5, 0.1 });
            orientation.SetValueFromLayerId(tetra, 3, 0.8, 1);
            material.AddFields(new FEAField[] { temperature, orientation });

            FEAMaterial restored = Restore<FEAMaterial>(Save(material));

            Assert.Equal("PA66GF30", restored.FEAName);
            Assert.Equal(material.Id, restored.Id);
            Assert.Equal("plate", restored.ElementSets.Single().Name);
            Element restoredTria = restored.Elements.Single(e => e.Id == 1);
            Element restoredTetra = restored.Elements.Single(e => e.Id == 2);
            // Elements are serialized by reference, so the material's element and the set's
            // element are the same restored object.
            Assert.Same(restoredTetra, restored.ElementSets.Single().Elements.Single(e => e.Id == 2));
            // Restored nodes keep their coordinates, so the triangle's size is still 5.
            Assert.Equal(5.0, restoredTria.Size);
            FEATimeVaryingField restoredTemperature = (FEATimeVaryingField)restored.GetField(new PhysicalQuantity("TEMP"));
            // Both steps survive, though only step 0 was set.
            Assert.Equal(2, restoredTemperature.NumberOfTimeSteps);
            // Values are found through the restored elements, because fields key them by
            // reference.
            Assert.Equal(20.0, restoredTemperature.GetValue(restoredTria, 0));
            Assert.Equal(30.0, restoredTemperature.GetValue(restoredTetra, 0));
            FEALayeredFieldElementVariable restoredOrientation = (FEALayeredFieldElementVariable)restored.GetField(new PhysicalQuantity("A11"));
            Assert.Equal(new[] { 0.1, 0.5 }, restoredOrientation.LayerNormalizedThicknesses);
            Assert.Equal(0.8, restoredOrientation.GetValue(restoredTetra, 3, 1));
        }

        [Fact]
        public void DataSourceStoredWithNoNameGetsItsDefault()
        {
            String xml = Save(TestMesh.Source());
            // Removing the stored name element leaves the data source with no name when it is read
            // back.
            String unnamed = Regex.Replace(xml, "<_fea_ds_name>[^<]*</_fea_ds_name>", "");

            // Proves the pattern matched, so the next check really covers a missing name.
            Assert.NotEqual(xml, unnamed);
            Assert.Equal("Abaqus", Restore<FEADataSource>(unnamed).DataSourceTypeDisplayName);
        }

        [Fact]
        public void RestoredMaterialMovesTheIdsOnAndItsFieldsAreRegistered()
        {
            FEAMaterial material = new FEAMaterial("steel");
            material.AddField(new FEAFieldConstant(new PhysicalQuantity("E"), material, TestMesh.Source(), 210.0, false));
            Int32 storedId = material.Id + 1000;
            // The stored id is raised by 1000 in the XML text, so the restored material carries an
            // id the sequence has not yet issued.
            String xml = Save(material).Replace("<Id>" + material.Id + "</Id>", "<Id>" + storedId + "</Id>");

            FEAMaterial restored = Restore<FEAMaterial>(xml);

            Assert.Equal(storedId, restored.Id);
            // Restoring moves the id sequence past the stored id, so a later material cannot reuse
            // it.
            Assert.True(new FEAMaterial("new").Id > storedId);
            // The field was created unregistered with false, yet after restoring it is registered
            // with its material.
            Assert.True(restored.FEAFields.Single().HasRegisteredField);
        }
    }
}
