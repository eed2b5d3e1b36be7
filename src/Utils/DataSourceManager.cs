/*
 * Holds one process-wide map from an object to the data source it came from. Registering an object
 * again replaces its earlier source, and unregistering an unknown object leaves the map unchanged.
 */
using System;
using System.Collections.Generic;

namespace Utils
{
    /// <summary>
    /// Keeps which data source each registered object came from.
    /// </summary>
    public sealed class DataSourceManager
    {
        public static readonly DataSourceManager Instance = new DataSourceManager();

        private readonly Dictionary<Object, DataSource> sources = new Dictionary<Object, DataSource>();

        private DataSourceManager()
        { }

        public void RegisterObject(Object obj, DataSource source)
        {
            this.sources[obj] = source;
        }

        public void UnRegisterObject(Object obj)
        {
            this.sources.Remove(obj);
        }
    }
}
