using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace FiniteElements
{
    /// <summary>
    /// A named group of elements; ElementSet is a known type since a field's group is often a set
    /// saved through an ElementGroup reference.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(ElementSet))]
    public class ElementGroup
    {
        [DataMember]
        public String Name { get; private set; }
        [DataMember]
        public HashSet<Element> Elements { get; private set; }

        /// <summary>
        /// Shell when the group has elements and all of them are of a shell type.
        /// </summary>
        public virtual Boolean IsShell
        {
            get { return this.Elements.Count > 0 && this.Elements.All(e => Element.Properties[e.Type].IsShell); }
        }

        /// <param name="elements">null means none</param>
        public ElementGroup(String name, IEnumerable<Element> elements)
        {
            this.Name = name;
            this.Elements = new HashSet<Element>(elements ?? Enumerable.Empty<Element>());
        }

        public Boolean HasElement(Element e)
        {
            return this.Elements.Contains(e);
        }

        public void AddElements(IEnumerable<Element> elements)
        {
            this.Elements.UnionWith(elements);
        }
    }

    [DataContract(IsReference = true)]
    public class ElementSet : ElementGroup
    {
        public ElementSet(String name, IEnumerable<Element> elements)
            : base(name, elements)
        { }
    }
}
