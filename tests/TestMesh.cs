using System;
using FEAData;
using FiniteElements;
using Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FEAData.Tests
{
    /// <summary>
    /// Small shell and solid elements, and a data source, for the tests.
    /// </summary>
    static class TestMesh
    {
        /// <summary>
        /// A right triangle with sides 3, 4 and 5: its size is 5.
        /// </summary>
        public static Element Tria(Int32 id)
        {
            return new Element(id, ElementType.Tria3, new[] { new Node(1, 0, 0, 0), new Node(2, 3, 0, 0), new Node(3, 0, 4, 0) });
        }

        /// <summary>
        /// A tetrahedron whose longest edge is 2.
        /// </summary>
        public static Element Tetra(Int32 id)
        {
            return new Element(id, ElementType.Tetra4, new[] { new Node(1, 0, 0, 0), new Node(2, 2, 0, 0), new Node(3, 1, 1, 0), new Node(4, 1, 0, 1) });
        }

        public static FEADataSource Source()
        {
            return new FEADataSource("plate.odb", new DateTime(2026, 1, 2), FEADataSource.FEADataSourceType.FEACode_Abaqus, null, PhysicalQuantity.PhysicalQuantityType.Scalar);
        }
    }
}
