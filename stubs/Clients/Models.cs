// Stand-in for the models of the Map View and Alarms clients, which can't be had here: only the
// members that the library and the stand-in streams read.
using System.Collections.Generic;

namespace Ixdalin.MapView.Client
{
    public class MapChangeNotification
    {
        public string Id { get; set; }

        /// <summary>
        /// "ClientIdentifier" names the client that made the change.
        /// </summary>
        public IDictionary<string, string> Context { get; set; }
    }
}

namespace Ixdalin.MapView.Client.Models
{
    public class AccessEvent
    {
        public string EventTypeId { get; set; }
    }

    public class AccessEventsFilterRequest
    {
        public ICollection<string> EventTypeIds { get; set; }
    }

    public class State
    {
        public string Id { get; set; }
    }

    public class Division
    {
    }
}

namespace Ixdalin.Alarms.Client.Models
{
    public class AlarmChangeNotification
    {
        public string Id { get; set; }
    }

    public class BulkAlarmsChangedNotification
    {
    }
}
