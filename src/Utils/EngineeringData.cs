using System;
using System.Runtime.Serialization;

namespace Utils
{
    public enum DataStatus { DataOk, DataFrozen }

    /// <summary>
    /// Named data with a status; Dispose hands on to OnDispose in the subclasses.
    /// </summary>
    [DataContract(IsReference = true)]
    public abstract class EngineeringData : IDisposable
    {
        [DataMember]
        public String Name { get; private set; }
        [DataMember]
        public DataStatus Status { get; protected set; }

        protected EngineeringData(String name)
        {
            this.Name = name;
            this.Status = DataStatus.DataOk;
        }

        public void Dispose()
        {
            this.OnDispose();
        }

        protected virtual void OnDispose()
        { }
    }
}
