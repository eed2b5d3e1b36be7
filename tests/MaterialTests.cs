/*
 * Builds a material from a shell set holding the 3-4-5 triangle and a solid set holding the
 * tetrahedron. It checks membership, shell detection, mean element size, text output and material
 * ids, and that a parent is set once. It also checks that a material keeps one field per quantity,
 * drops fields of unregistered quantities, and shares a field with other materials until the last
 * one lets go. PhysicalQuantities.RegisteredQuantities and the material id sequence are static and
 * persist across tests, and tests in the assembly run one after another.
 */
using System;
using FEAData;
using FiniteElements;
using Utils;
using Xunit;

namespace FEAData.Tests
{
    public class MaterialTests
    {
        private readonly Element tria = TestMesh.Tria(1);
        private readonly Element tetra = TestMesh.Tetra(2);
        private readonly ElementSet shells;
        private readonly ElementSet solids;
        private readonly FEAMaterial material = new FEAMaterial("PA66GF30");

        public MaterialTests()
        {
            this.shells = new ElementSet("shells", new[] { this.tria });
            this.solids = new ElementSet("solids", new[] { this.tetra });
            this.material.AddElementSet(this.shells);
            this.material.AddElementSet(this.solids);
        }

        /// <summary>
        /// Makes a field with value 1.0 on the given group, with the data source shared by the
        /// tests.
        /// </summary>
        private FEAFieldConstant Field(String quantity, ElementGroup group)
        {
            return new FEAFieldConstant(new PhysicalQuantity(quantity), group, TestMesh.Source(), 1.0);
        }

        [Fact]
        public void MaterialIsMadeOfElementSets()
        {
            FEAMaterial solid = new FEAMaterial("steel");
            solid.AddElementSet(this.solids);

            Assert.True(this.material.HasElementSet(this.shells));
            Assert.False(solid.HasElementSet(this.shells));
            Assert.True(this.material.HasElement(this.tetra));
            // Adding a set the material already holds throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => this.material.AddElementSet(this.shells));
            // The test expects a material holding both the shell set and the solid set to count as
            // shell, while a material with only the solid set does not.
            Assert.True(this.material.IsShell);
            Assert.False(solid.IsShell);
            // The mean of the triangle's size 5 and the tetrahedron's size 2 is 3.5. The last
            // argument compares to 9 decimal places.
            Assert.Equal(3.5, this.material.MeanElementSize, 9);
            // A material with no elements gives 0.0 instead of throwing.
            Assert.Equal(0.0, new FEAMaterial("empty").MeanElementSize);
            Assert.Equal("Material 'PA66GF30': 2 element set(s)" + Environment.NewLine + "      (shells, solids)" + Environment.NewLine, this.material.ToString());
            // Ids follow creation order: `solid`, made after the fixture's material, gets the next
            // id.
            Assert.Equal(this.material.Id + 1, solid.Id);
        }

        [Fact]
        public void ParentIsSetOnce()
        {
            FEAMaterial parent = new FEAMaterial("parent");
            this.material.Parent = parent;

            // A second, different parent is refused while one is set. Setting null clears it,
            // after which any group, here an element set, can become the parent.
            Assert.Throws<InvalidOperationException>(() => this.material.Parent = new FEAMaterial("other"));
            Assert.Same(parent, this.material.Parent);
            this.material.Parent = null;
            this.material.Parent = this.solids;
            Assert.Same(this.solids, this.material.Parent);
        }

        [Fact]
        public void MaterialKeepsOneFieldPerQuantity()
        {
            FEAFieldConstant temperature = this.Field("TEMP", this.material);
            FEAFieldConstant newer = this.Field("TEMP", this.material);
            this.material.AddField(temperature);

            Assert.True(this.material.HasField(new PhysicalQuantity("TEMP")));
            Assert.Same(temperature, this.material.GetField(new PhysicalQuantity("TEMP")));
            Assert.Null(this.material.GetField(new PhysicalQuantity("E")));
            // Adding a second field for a quantity the material already has fails, and
            // ReplaceField is the way to swap it.
            Assert.ThrowsAny<Exception>(() => this.material.AddField(newer));
            // A field defined on one of the material's sets, not on the material itself, is
            // refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => this.material.AddField(this.Field("E", this.shells)));

            this.material.ReplaceField(newer);
            Assert.Same(newer, this.material.GetField(new PhysicalQuantity("TEMP")));
            Assert.False(temperature.HasRegisteredField);

            this.material.RemoveField(new PhysicalQuantity("TEMP"));
            Assert.False(this.material.HasField(new PhysicalQuantity("TEMP")));
            Assert.Empty(this.material.FEAFields);
        }

        [Fact]
        public void ObsoleteAndAllFieldsAreRemoved()
        {
            // This entry stays in the static list for every later test in the run.
            PhysicalQuantities.RegisteredQuantities.Add(new PhysicalQuantity("KNOWN"));
            this.material.AddFields(new[] { this.Field("KNOWN", this.material), this.Field("OLD", this.material) });

            // Only fields whose quantity is in RegisteredQuantities remain, so OLD is removed.
            this.material.RemoveObsoleteFields();
            Assert.True(this.material.HasField(new PhysicalQuantity("KNOWN")));
            Assert.False(this.material.HasField(new PhysicalQuantity("OLD")));

            this.material.RemoveAllFields();
            Assert.Empty(this.material.FEAFields);
        }

        [Fact]
        public void SharedFieldLivesUntilTheLastMaterialLetsGo()
        {
            FEAMaterial other = new FEAMaterial("copy");
            other.AddElementSet(this.shells);
            FEAFieldConstant shared = this.Field("TEMP", this.material);
            this.material.AddField(shared);
            // The same field object is registered with two materials at once.
            other.AddField(shared);

            Assert.True(shared.HasRegisteredField);
            // Disposing one material empties its own fields, but the field stays registered with
            // the other material.
            other.Dispose();
            Assert.Empty(other.FEAFields);
            Assert.True(shared.HasRegisteredField);
            shared.UnRegisterMaterial(this.material);
            Assert.False(shared.HasRegisteredField);
            // The last constructor argument false makes the field start without any registration.
            Assert.False(new FEAFieldConstant(new PhysicalQuantity("E"), this.shells, TestMesh.Source(), 1.0, false).HasRegisteredField);
        }

        [Fact]
        public void FieldIsFrozenAndNeedsAnFEADataSource()
        {
            FEAFieldConstant field = this.Field("TEMP", this.material);
            field.Freeze();

            Assert.True(field.IsFrozen);
            Assert.Equal(DataStatus.DataFrozen, field.Status);
            // A time-varying field needs an FEADataSource; a plain DataSource fails its cast with
            // InvalidCastException.
            Assert.Throws<InvalidCastException>(() => new FEATimeVaryingField(new PhysicalQuantity("TEMP"), this.material, FEAField.FEAFieldType.ElementConstant, new DataSource("plate.odb", DateTime.Now), 2));
        }
    }
}
