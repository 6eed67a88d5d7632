// Stand-in for Windows.Devices.Enumeration.DeviceInformation (Windows Runtime).
using System.Collections.Generic;

namespace Windows.Devices.Enumeration
{
    public class DeviceInformation
    {
        internal DeviceInformation(string id, string name, IDictionary<string, object> properties)
        {
            Id = id;
            Name = name;
            Properties = new Dictionary<string, object>(properties);
        }

        public string Id { get; }

        public string Name { get; }

        public IReadOnlyDictionary<string, object> Properties { get; }
    }
}
