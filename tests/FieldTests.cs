/*
 * Exercises every kind of field on a set holding a three-node triangle and a four-node
 * tetrahedron. A third triangle stays outside the set. Across the tests, writing to an element
 * outside the group throws ArgumentOutOfRangeException, reading a value that was never set throws
 * MissingFieldException, and MinValue and MaxValue cover only values that were set. Layered fields
 * address a layer either by its index in ascending thickness order or by its exact thickness.
 * xUnit creates a new instance for each test, so the elements and the set below are fresh every
 * time.
 */
using System;
using FEAData;
using FiniteElements;
using Utils;
using Xunit;

namespace FEAData.Tests
{
    public class FieldTests
    {
        private readonly Element tria = TestMesh.Tria(1);
        private readonly Element tetra = TestMesh.Tetra(2);
        /// <summary>
        /// This triangle has the same shape as the one in the set but is a separate object, and
        /// groups test membership by reference.
        /// </summary>
        private readonly Element outside = TestMesh.Tria(3);
        private readonly ElementSet set;
        private readonly PhysicalQuantity thickness = new PhysicalQuantity("T");

        public FieldTests()
        {
            this.set = new ElementSet("plate", new[] { this.tria, this.tetra });
        }

        [Fact]
        public void ConstantFieldGivesOneValueOnEveryElement()
        {
            FEAFieldConstant field = new FEAFieldConstant(this.thickness, this.set, TestMesh.Source(), 2.5);

            Assert.Equal(2.5, field.GetValue(this.tria, 0));
            // A constant field ignores both the element and the node index, so node 3 of the
            // tetrahedron reads the same 2.5.
            Assert.Equal(2.5, field.GetValue(this.tetra, 3));
            Assert.Equal(2.5, field.MinValue);
            Assert.Equal(2.5, field.MaxValue);
        }

        [Fact]
        public void ElementConstantFieldKeepsAValuePerElement()
        {
            FEAFieldElementConstant field = new FEAFieldElementConstant(this.thickness, this.set, TestMesh.Source());
            field.SetValue(this.tria, 4.0);
            field.SetValue(this.tetra, -1.0);

            Assert.Equal(4.0, field.GetValue(this.tria, 0));
            Assert.Equal(-1.0, field.GetValue(this.tetra, 0));
            Assert.Equal(-1.0, field.MinValue);
            Assert.Equal(4.0, field.MaxValue);
            Assert.Equal(FEAField.FEAFieldType.ElementConstant, field.Type);
        }

        [Fact]
        public void ElementConstantFieldRefusesForeignElementsAndReportsMissingOnes()
        {
            FEAFieldElementConstant field = new FEAFieldElementConstant(this.thickness, this.set, TestMesh.Source());

            Assert.Throws<ArgumentOutOfRangeException>(() => field.SetValue(this.outside, 1.0));
            Assert.Throws<MissingFieldException>(() => field.GetValue(this.tria, 0));
        }

        [Fact]
        public void ElementVariableFieldKeepsAValuePerNode()
        {
            FEAFieldElementVariable field = new FEAFieldElementVariable(this.thickness, this.set, TestMesh.Source());
            field.SetValue(this.tetra, 3, 7.0);
            field.SetValue(this.tetra, 1, 2.0);

            Assert.Equal(7.0, field.GetValue(this.tetra, 3));
            Assert.Equal(2.0, field.GetValue(this.tetra, 1));
            // Once an element has any value, its unset nodes read 0.0 instead of throwing. The
            // minimum of 2.0 shows these zeros are not counted in the range.
            Assert.Equal(0.0, field.GetValue(this.tetra, 0));
            Assert.Equal(2.0, field.MinValue);
            Assert.Equal(7.0, field.MaxValue);
            Assert.Equal(FEAField.FEAFieldType.ElementVariable, field.Type);
        }

        [Fact]
        public void ElementVariableFieldChecksNodeIdsAndElements()
        {
            FEAFieldElementVariable field = new FEAFieldElementVariable(this.thickness, this.set, TestMesh.Source());

            // Valid node indexes run from 0 to the type's node count minus one, so a triangle
            // accepts 0 to 2 and rejects both 3 and -1.
            Assert.Throws<ArgumentOutOfRangeException>(() => field.SetValue(this.tria, 3, 1.0));
            Assert.Throws<ArgumentOutOfRangeException>(() => field.SetValue(this.tria, -1, 1.0));
            field.SetValue(this.tetra, 3, 1.0);
            Assert.Throws<ArgumentOutOfRangeException>(() => field.SetValue(this.outside, 0, 1.0));
            // The tetrahedron's value does not help here: the triangle itself was never written
            // to.
            Assert.Throws<MissingFieldException>(() => field.GetValue(this.tria, 2));
        }

        [Fact]
        public void LayeredElementConstantFieldReadsLayersInThicknessOrder()
        {
            FEALayeredFieldElementConstant field = new FEALayeredFieldElementConstant(this.thickness, this.set, TestMesh.Source());
            // Thicknesses given out of order are stored ascending as 0.1, 0.5, 0.9. Thickness 0.5
            // therefore lands on layer 1 and 0.9 on layer 2.
            field.AddLayers(new[] { 0.5, 0.1, 0.9 });
            field.SetValueFromLayerThickness(this.tria, 5.0, 0.5);
            field.SetValueFromLayerThickness(this.tria, 9.0, 0.9);
            field.SetValueFromLayerId(this.tria, 1.0, 0);

            Assert.Equal(new[] { 0.1, 0.5, 0.9 }, field.LayerNormalizedThicknesses);
            Assert.Equal(3, field.NumberOfLayers);
            // Reading without a layer id gives layer 0, here the 1.0 written by id.
            Assert.Equal(1.0, field.GetValue(this.tria, 0));
            Assert.Equal(5.0, field.GetValue(this.tria, 0, 1));
            Assert.Equal(9.0, field.GetValue(this.tria, 0, 2));
            Assert.Equal(1.0, field.MinValue);
            Assert.Equal(9.0, field.MaxValue);
        }

        [Fact]
        public void LayeredElementConstantFieldRefusesUnknownLayersAndElements()
        {
            FEALayeredFieldElementConstant field = new FEALayeredFieldElementConstant(this.thickness, this.set, TestMesh.Source());
            field.AddLayers(new[] { 0.2, 0.8 });

            // A thickness must match a stored layer exactly, and 0.5 is not among 0.2 and 0.8.
            // Layer id 2 is one past the last of the two layers.
            Assert.Throws<ArgumentOutOfRangeException>(() => field.SetValueFromLayerThickness(this.tria, 1.0, 0.5));
            Assert.Throws<ArgumentOutOfRangeException>(() => field.SetValueFromLayerId(this.tria, 1.0, 2));
            Assert.Throws<ArgumentOutOfRangeException>(() => field.SetValueFromLayerId(this.outside, 1.0, 0));
            field.SetValueFromLayerId(this.tria, 1.0, 0);
            // Only layer 0 of the triangle holds a value, so layer 1 is still missing.
            Assert.Throws<MissingFieldException>(() => field.GetValue(this.tria, 0, 1));
        }

        [Fact]
        public void LayeredElementVariableFieldKeepsAValuePerNodeAndLayer()
        {
            FEALayeredFieldElementVariable field = new FEALayeredFieldElementVariable(this.thickness, this.set, TestMesh.Source());
            field.AddLayers(new[] { 0.7, 0.3 });
            // The layers are sorted to 0.3 and 0.7, so thickness 0.7 writes layer 1 of node 2.
            field.SetValueFromLayerThickness(this.tetra, 2, 6.0, 0.7);
            field.SetValueFromLayerId(this.tetra, 3, 4.0, 0);

            // A layered per-node field reports the same field type as a plain per-node one.
            Assert.Equal(FEAField.FEAFieldType.ElementVariable, field.Type);
            Assert.Equal(6.0, field.GetValue(this.tetra, 2, 1));
            Assert.Equal(4.0, field.GetValue(this.tetra, 3));
            // Node 2 has a value only on layer 1, so its layer 0 reads as 0.0.
            Assert.Equal(0.0, field.GetValue(this.tetra, 2));
            Assert.Equal(4.0, field.MinValue);
            Assert.Equal(6.0, field.MaxValue);
        }

        [Fact]
        public void LayeredElementVariableFieldRefusesBadNodesLayersAndElements()
        {
            FEALayeredFieldElementVariable field = new FEALayeredFieldElementVariable(this.thickness, this.set, TestMesh.Source());
            field.AddLayers(new[] { 0.2, 0.8 });

            Assert.Throws<ArgumentOutOfRangeException>(() => field.SetValueFromLayerId(this.tria, 3, 1.0, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => field.SetValueFromLayerId(this.tria, 0, 1.0, 2));
            Assert.Throws<ArgumentOutOfRangeException>(() => field.SetValueFromLayerThickness(this.tria, 0, 1.0, 0.5));
            Assert.Throws<ArgumentOutOfRangeException>(() => field.SetValueFromLayerId(this.outside, 0, 1.0, 0));
            Assert.Throws<MissingFieldException>(() => field.GetValue(this.tria, 0, 1));
        }

        [Fact]
        public void TimeVaryingFieldKeepsAFieldPerStep()
        {
            // A time-varying field holds one whole field per step, here three steps whose fields
            // are constant over the set.
            FEATimeVaryingField field = new FEATimeVaryingField(this.thickness, this.set, FEAField.FEAFieldType.ElementConstant, TestMesh.Source(), 3);
            FEAFieldConstant first = new FEAFieldConstant(this.thickness, this.set, TestMesh.Source(), 2.0);
            FEAFieldConstant replaced = new FEAFieldConstant(this.thickness, this.set, TestMesh.Source(), 8.0);
            field.SetField(replaced, 0);
            // Setting step 0 again replaces its field, and the field that was replaced loses its
            // registration.
            field.SetField(first, 0);
            field.SetField(new FEAFieldConstant(this.thickness, this.set, TestMesh.Source(), 5.0), 2);

            Assert.True(field.IsFrozen);
            // Reading without a step gives step 0.
            Assert.Equal(2.0, field.GetValue(this.tria, 0));
            Assert.Same(first, field.GetField(0));
            // A step that was never set returns null instead of throwing.
            Assert.Null(field.GetField(1));
            // The range spans every step that was set: 2.0 from step 0 and 5.0 from step 2.
            Assert.Equal(2.0, field.MinValue);
            Assert.Equal(5.0, field.MaxValue);
            Assert.False(replaced.HasRegisteredField);
            Assert.True(first.HasRegisteredField);
        }

        [Fact]
        public void TimeVaryingFieldRefusesStepsOutOfRange()
        {
            // A step count of 0 is raised to 1, which makes step 1 out of range for both SetField
            // and GetField.
            FEATimeVaryingField field = new FEATimeVaryingField(this.thickness, this.set, FEAField.FEAFieldType.ElementConstant, TestMesh.Source(), 0);
            FEAFieldConstant step0 = new FEAFieldConstant(this.thickness, this.set, TestMesh.Source(), 2.0);

            Assert.Equal(1, field.NumberOfTimeSteps);
            Assert.Throws<ArgumentOutOfRangeException>(() => field.SetField(step0, 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => field.GetField(1));
            // Building from an existing field with two steps places that field at step 0.
            Assert.Same(step0, new FEATimeVaryingField(step0, 2).GetField(0));
        }
    }
}
