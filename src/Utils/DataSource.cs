using System;
using System.Runtime.Serialization;

namespace Utils
{
    /// <summary>
    /// The file that data was read from, and when.
    /// </summary>
    [DataContract]
    public class DataSource
    {
        [DataMember]
        public String FileName { get; private set; }
        [DataMember]
        public DateTime ReadOn { get; private set; }

        public DataSource(String fileName, DateTime readOn)
        {
            this.FileName = fileName;
            this.ReadOn = readOn;
        }
    }
}
