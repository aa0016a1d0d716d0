/*
 * Groups the four notification services (map, access events, states and alarms) behind one object.
 */
namespace Ixdalin.MapView.Core.Notifications {
    public interface INotificationProxy {
        IMapNotification Map { get; }
        IAccessEventsNotification AccessEvents { get; }
        IStatesNotification States { get; }
        IAlarmsNotification Alarms { get; }
    }
}
