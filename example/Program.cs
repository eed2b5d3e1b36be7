/*
 * Builds a five-node mesh with one quad and one triangle, puts both into a single set that makes
 * up a material, and attaches three fields: a constant density, a thickness per element and a
 * layered orientation per node. It prints the material, its shell flag, its mean element size and
 * each field's range. It then writes the material to memory with DataContractSerializer and reads
 * it back. Restored elements are new objects, so the restored thickness is looked up through an
 * element taken from the restored material, not through the original quad.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using FEAData;
using FiniteElements;
using Utils;

namespace Example
{
    /// <summary>
    /// Builds a small shell mesh and a material carrying fields, prints them, then saves the
    /// material and reads a value back from the restored one.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Nodes 2 and 3 (indexes 1 and 2) are shared by both elements. Both elements then have
            // size √2, from the quad's diagonal and the triangle's two slanted sides, so the
            // printed mean element size is 1.414.
            Node[] nodes = { new Node(1, 0, 0, 0), new Node(2, 1, 0, 0), new Node(3, 1, 1, 0), new Node(4, 0, 1, 0), new Node(5, 2, 0, 0) };
            Element quad = new Element(1, ElementType.Quad4, new[] { nodes[0], nodes[1], nodes[2], nodes[3] });
            Element tria = new Element(2, ElementType.Tria3, new[] { nodes[1], nodes[4], nodes[2] });
            ElementSet set = new ElementSet("housing", new[] { quad, tria });
            FEAMaterial material = new FEAMaterial("PA66GF30");
            material.AddElementSet(set);
            // A null display name makes DataSourceTypeDisplayName fall back to the default name of
            // the source type.
            FEADataSource source = new FEADataSource("housing.odb", DateTime.Now, FEADataSource.FEADataSourceType.FEACode_Abaqus, null, PhysicalQuantity.PhysicalQuantityType.Scalar);

            FEAFieldConstant density = new FEAFieldConstant(new PhysicalQuantity("RHO"), set, source, 1.37);
            FEAFieldElementConstant thickness = new FEAFieldElementConstant(new PhysicalQuantity("THICK"), set, source);
            thickness.SetValue(quad, 2.0);
            thickness.SetValue(tria, 2.5);
            FEALayeredFieldElementVariable orientation = new FEALayeredFieldElementVariable(new PhysicalQuantity("A11"), set, source);
            // Layer ids index these thicknesses in ascending order, so layer 1 is the middle layer
            // at 0.5.
            orientation.AddLayers(new[] { 0.0, 0.5, 1.0 });
            for (Int32 node = 0; node < 3; node++)
            {
                // Node indexes 0 to 2 cover the triangle's three nodes, giving 0.6, 0.7 and 0.8 on
                // layer 1.
                orientation.SetValueFromLayerId(tria, node, 0.6 + 0.1 * node, 1);
            }
            material.AddFields(new FEAField[] { density, thickness, orientation });

            Console.Write(material);
            Console.WriteLine("Source: {0}, shell: {1}, mean element size: {2:F3}", source.DataSourceTypeDisplayName, material.IsShell, material.MeanElementSize);
            // The second argument is a node index, and constant fields ignore it; the third value
            // printed is 0.7, from node 1 in the loop above.
            Console.WriteLine("RHO = {0}, THICK on element 2 = {1}, A11 at node 1 of element 2, middle layer = {2}",
                density.GetValue(tria, 0), thickness.GetValue(tria, 0), orientation.GetValue(tria, 1, 1));
            // Ranges cover only values that were set, so orientation runs from 0.6 to 0.8, not
            // down to 0.
            foreach (FEAField field in material.FEAFields)
            {
                Console.WriteLine("{0} ({1}): min {2}, max {3}", field.Name, field.Type, field.MinValue, field.MaxValue);
            }

            DataContractSerializer serializer = new DataContractSerializer(typeof(FEAMaterial));
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.WriteObject(stream, material);
                // Rewinding is needed because WriteObject leaves the stream at its end, where
                // ReadObject would find nothing to read.
                stream.Position = 0;
                FEAMaterial restored = (FEAMaterial)serializer.ReadObject(stream);
                // Fields key their values by element reference, so the original quad would not be
                // found in the restored field.
                Element restoredQuad = restored.Elements.Single(e => e.Id == 1);
                Console.WriteLine("Restored '{0}' ({1} bytes): THICK on element 1 = {2}",
                    restored.FEAName, stream.Length, restored.GetField(new PhysicalQuantity("THICK")).GetValue(restoredQuad, 0));
            }
        }
    }
}
