/*
 * Describes one logged-on session: its id, API clients, user identity, granted divisions, culture
 * and logon time, together with token access, logon, logoff, refresh and policy checks.
 */
using Ixdalin.Alarms.Client;
using Ixdalin.MapView.Client;
using Ixdalin.MapView.Core.Policies;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core.Authorization
{
    public interface ISession : IDisposable
    {
        Guid SessionId { get; }

        IAlarmsClient AlarmsClient { get; }
        IMapViewClient MapViewClient { get; }

        /// <summary>
        /// An information about a logged on user
        /// </summary>
        string UserName { get; } 

        string UserId { get; }

        IGrantedDivisionsProvider GrantedDivisionsProvider { get; }

        CultureInfo SessionCulture { get; }
        DateTime? LogonTime { get; }

        /// <summary>
        /// Handlers receive a LogoffRequestResult and return a Task, so subscribers can do
        /// asynchronous work.
        /// </summary>
        event Func<LogoffRequestResult, Task> BeforeLogoffEvent;

        Task<string> GetAccessTokenAsync();
        Task<bool> CanLogoffAsync();
        Task LogonAsync();
        Task LogoffAsync();
        Task RefreshAsync();

        /// <summary>
        /// A synchronous check against a single AuthorizationPolicyType value.
        /// </summary>
        bool IsAuthorized(AuthorizationPolicyType policyType);
    }
}
