// Stand-in for System.Management (WMI), which Mono does not implement; built in place of the real
// assembly off Windows. A searcher answers its query with the objects that the text file named by
// the WMI_STUB_DATA environment variable holds for that exact query text: a line "[query text]"
// starts one object, and each "Name=Value" line under it is one property of that object. No file,
// or no such query in it, gives no objects.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        /// <summary>
        /// The scope argument is dropped here, while the real searcher runs the query in that WMI
        /// namespace.
        /// </summary>
        public ManagementObjectSearcher(string scope, string queryString)
            : this(queryString)
        {
        }

        public ManagementObjectCollection Get()
        {
            var objects = new List<ManagementObject>();
            string path = Environment.GetEnvironmentVariable("WMI_STUB_DATA");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return new ManagementObjectCollection(objects);
            }

            ManagementObject current = null;
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2) == queryString ? new ManagementObject() : null;
                    if (current != null)
                    {
                        objects.Add(current);
                    }
                }
                else if (current != null && line.IndexOf('=') > 0)
                {
                    int split = line.IndexOf('=');
                    // Every value stays the string after '=', where real WMI gives each property
                    // its own type, such as an unsigned integer.
                    current.Properties.Add(line.Substring(0, split), line.Substring(split + 1));
                }
            }
            return new ManagementObjectCollection(objects);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(objects.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }

        public class ManagementObjectEnumerator : IEnumerator, IDisposable
        {
            private List<ManagementObject>.Enumerator inner;

            internal ManagementObjectEnumerator(List<ManagementObject>.Enumerator inner)
            {
                this.inner = inner;
            }

            public ManagementObject Current
            {
                get { return inner.Current; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                return inner.MoveNext();
            }

            void IEnumerator.Reset()
            {
                throw new NotSupportedException();
            }

            public void Dispose()
            {
                inner.Dispose();
            }
        }
    }

    public class ManagementObject
    {
        public PropertyDataCollection Properties { get; } = new PropertyDataCollection();

        public object this[string propertyName]
        {
            get { return Properties[propertyName].Value; }
        }
    }

    public class PropertyDataCollection
    {
        private readonly Dictionary<string, PropertyData> properties = new Dictionary<string, PropertyData>();

        public PropertyData this[string propertyName]
        {
            // A name the object lacks throws KeyNotFoundException here, where the real collection
            // throws ManagementException.
            get { return properties[propertyName]; }
        }

        internal void Add(string name, object value)
        {
            properties[name] = new PropertyData(value);
        }
    }

    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
