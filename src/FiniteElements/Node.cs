/*
 * A mesh node with an id and coordinates, serialized by reference so that a node shared by several
 * elements is written once and restored as one object.
 */
using System;
using System.Runtime.Serialization;

namespace FiniteElements
{
    [DataContract(IsReference = true)]
    public class Node
    {
        [DataMember]
        public Int32 Id { get; private set; }
        [DataMember]
        public Double X { get; private set; }
        [DataMember]
        public Double Y { get; private set; }
        [DataMember]
        public Double Z { get; private set; }

        public Node(Int32 id, Double x, Double y, Double z)
        {
            this.Id = id;
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
    }
}
