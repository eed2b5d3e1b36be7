/*
 * Checks that the FEADataSource copy constructor keeps the file name, read time, source type,
 * quantity type and a given display name. It also checks that a missing name falls back to the
 * default display name of the source type.
 */
using System;
using FEAData;
using Utils;
using Xunit;

namespace FEAData.Tests
{
    public class DataSourceTests
    {
        [Fact]
        public void KeepsWhatWasRecordedAndFallsBackToTheDefaultName()
        {
            DateTime readOn = new DateTime(2026, 3, 4, 5, 6, 7);
            FEADataSource named = new FEADataSource("a.rst", readOn, FEADataSource.FEADataSourceType.FEACode_Ansys_ANS, "My ANSYS", PhysicalQuantity.PhysicalQuantityType.Vector);
            FEADataSource copy = new FEADataSource(named);

            Assert.Equal("a.rst", copy.FileName);
            Assert.Equal(readOn, copy.ReadOn);
            Assert.Equal(FEADataSource.FEADataSourceType.FEACode_Ansys_ANS, copy.DataSourceType);
            Assert.Equal(PhysicalQuantity.PhysicalQuantityType.Vector, copy.PhysicalQuantityType);
            Assert.Equal("My ANSYS", copy.DataSourceTypeDisplayName);

            // An empty name is treated like the null one that TestMesh.Source passes: both give
            // the default name.
            Assert.Equal("ANSYS", new FEADataSource("a.rst", readOn, FEADataSource.FEADataSourceType.FEACode_Ansys_ANS, "", PhysicalQuantity.PhysicalQuantityType.Scalar).DataSourceTypeDisplayName);
            Assert.Equal("Abaqus", TestMesh.Source().DataSourceTypeDisplayName);
        }
    }
}
