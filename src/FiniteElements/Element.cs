/*
 * Pairs each element type with its node count and shell flag in a static table, and defines an
 * element as an id, a type and a node array. Elements are serialized by reference, so one element
 * listed in several groups comes back as a single object. Size is the longest distance between any
 * two of the element's nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace FiniteElements
{
    public enum ElementType { Tria3, Quad4, Tetra4, Hexa8 }

    public class ElementTypeProperties
    {
        public readonly Int32 N_nodes;
        public readonly Boolean IsShell;

        public ElementTypeProperties(Int32 n_nodes, Boolean isShell)
        {
            this.N_nodes = n_nodes;
            this.IsShell = isShell;
        }
    }

    /// <summary>
    /// Equality stays by reference: fields key their values by Element.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Element
    {
        /// <summary>
        /// Group shell checks index this table by element type, so every ElementType value needs an
        /// entry here.
        /// </summary>
        public static readonly Dictionary<ElementType, ElementTypeProperties> Properties = new Dictionary<ElementType, ElementTypeProperties>() {
            { ElementType.Tria3, new ElementTypeProperties(3, true) },
            { ElementType.Quad4, new ElementTypeProperties(4, true) },
            { ElementType.Tetra4, new ElementTypeProperties(4, false) },
            { ElementType.Hexa8, new ElementTypeProperties(8, false) },
        };

        [DataMember]
        public Int32 Id { get; private set; }
        [DataMember]
        public ElementType Type { get; private set; }
        [DataMember]
        public Node[] Nodes { get; private set; }

        /// <summary>
        /// The largest distance between two of the element's nodes.
        /// </summary>
        public Double Size
        {
            get
            {
                // Each node is paired with every node, itself included, so a three-node element
                // gives nine distances. For the 3-4-5 test triangle the largest is 5. An empty
                // node array makes Max throw.
                return this.Nodes.SelectMany(a => this.Nodes, (a, b) =>
                    Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y) + (a.Z - b.Z) * (a.Z - b.Z))).Max();
            }
        }

        public Element(Int32 id, ElementType type, Node[] nodes)
        {
            this.Id = id;
            this.Type = type;
            this.Nodes = nodes;
        }
    }
}
