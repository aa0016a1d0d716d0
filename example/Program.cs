/*
 * Runs the example end to end. It starts a local StandInAuthority with two users and signs one in
 * by password and the other through a browser login. It shows that a wrong password raises
 * SecurityException, then gets a token from an AccessTokenProvider built on the operator's login.
 * After the authority is disposed, it wires four subscriptions through a NotificationManager over
 * in-memory clients and publishes changes. It then closes the states stream with an error and
 * waits for that stream to reconnect before terminating the manager.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Claims;
using System.Threading.Tasks;
using Ixdalin.Alarms.Client;
using Ixdalin.Alarms.Client.Models;
using Ixdalin.MapView.Client;
using Ixdalin.MapView.Client.Models;
using Ixdalin.MapView.Core.Authorization;
using Ixdalin.MapView.Core.Constants;
using Ixdalin.MapView.Core.Notifications;
using Ixdalin.Stubs.Authority;

namespace Ixdalin.MapView.Core.Example
{
    /// <summary>
    /// Plays the application's part: signs two users in against the stand-in authority, keeps a token,
    /// and shows the four notification streams over the stand-in clients.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Resolves the claim type for the "Door" permission once. Both the claim given to the
        /// operator and the check in PrintUser use it, so the two always agree.
        /// </summary>
        private static readonly string DoorClaim = MapApiClaimTypes.GetClaimByPermission("Door");

        private static async Task Main()
        {
            // All the sign-in work stays inside this block, because disposing the authority closes
            // its listener; the notification part afterwards needs no authority.
            using (var authority = new StandInAuthority())
            {
                // Only the operator gets the door claim, so PrintUser prints True for the operator
                // and False for the visitor.
                authority.AddUser("operator", "operator-password", new Claim(DoorClaim, "true"));
                authority.AddUser("visitor", "visitor-password");
                // Start must come before any sign-in, since it creates the signing key and opens
                // the listener.
                authority.Start();

                var loginClient = new AmsLoginClient();
                var operatorLogin = await loginClient.ResourceOwnerLoginAsync(authority.Address, MapViewConstants.ClientId,
                    MapViewConstants.ClientSecret, "operator", "operator-password", MapViewConstants.RequiredScopes);
                PrintUser("password sign-in", operatorLogin);

                // Code flow: the authority's authorize endpoint redirects to the callback address
                // given here with a one-time code, and the code is redeemed at the token endpoint.
                // The code can be redeemed only once.
                var visitorLogin = await loginClient.AuthCodeLoginAsync(authority.Address, MapViewConstants.ClientId,
                    MapViewConstants.ClientSecret, MapViewConstants.RequiredScopes, new StandInBrowser("visitor", "visitor-password"),
                    "http://localhost/map-view-callback");
                PrintUser("browser sign-in", visitorLogin);

                // The wrong password makes the token endpoint answer invalid_grant, and the login
                // client surfaces this as a SecurityException. It is caught here so the example
                // carries on.
                try
                {
                    await loginClient.ResourceOwnerLoginAsync(authority.Address, MapViewConstants.ClientId,
                        MapViewConstants.ClientSecret, "operator", "wrong-password", MapViewConstants.RequiredScopes);
                }
                catch (SecurityException exception)
                {
                    Console.WriteLine($"wrong password: {exception.Message}");
                }

                var options = new AppOptions();
                // The provider looks the authority address up under this option name, so it must
                // be set before the provider needs to refresh.
                options.SetOptionValue(OptionConstants.AuthorityUriOptionName, authority.Address);
                using (var tokenProvider = new AccessTokenProvider(options, loginClient, operatorLogin))
                {
                    // With the authority's default lifetime of 3600 seconds the login's token has
                    // not expired, so this is expected to be the operator's own token, as the
                    // tests check.
                    var token = await tokenProvider.GetAccessTokenAsync();
                    Console.WriteLine($"access token provider: got a token of {token.Length} characters");
                }
            }

            // Runs after the authority is gone; the notification part touches only the in-memory
            // clients.
            await ShowNotificationsAsync();
        }

        private static void PrintUser(string how, AmsLoginResult login)
        {
            // FindFirst gives null when there is no "name" claim, and the ?. then prints an empty
            // name instead of throwing.
            Console.WriteLine($"{how}: {login.User.FindFirst("name")?.Value}, may issue door commands: {login.User.HasClaim(DoorClaim, "true")}");
        }

        private static async Task ShowNotificationsAsync()
        {
            var mapViewClient = new MapViewClient("map-view-example");
            var alarmsClient = new AlarmsClient();
            var session = new AppSession(mapViewClient, alarmsClient);
            var policy = new AppPolicy();
            // All four notifications share one policy and one session, and so the two clients
            // created above.
            var manager = new NotificationManager(
                new MapNotification(policy, session),
                new StatesNotification(policy, session),
                new AlarmsNotification(policy, session),
                new AccessEventNotification(policy, session));

            // Completed on the second connection of the states stream, which marks its reconnect
            // after the forced close.
            var statesReconnected = new TaskCompletionSource<bool>();
            var statesConnections = 0;
            await manager.Map.SubscribeAsync(change => Print($"map change arrived: {change.Id}"), () => Print("map stream connected"));
            await manager.AccessEvents.SubscribeAsync(accessEvent => Print($"access event arrived: {accessEvent.EventTypeId}"), () => Print("access events stream connected"));
            await manager.Alarms.SubscribeAsync(alarm => Print($"alarm change arrived: {alarm.Id}"), () => Print("alarms stream connected"));
            // Bulk changes arrive through this event and not through the subscribe callback above.
            manager.Alarms.BulkAlarmsChanged += _ => Console.WriteLine("bulk alarms change arrived");
            await manager.States.SubscribeAsync(
                state => Print($"state arrived: {state.Id}"),
                () =>
                {
                    // The first call is the initial connection and any later call is a reconnect.
                    // TrySetResult ignores repeats, so a third connection does no harm.
                    if (++statesConnections > 1)
                    {
                        statesReconnected.TrySetResult(true);
                    }

                    return Print("states stream connected");
                },
                exception => Print($"states stream closed: {exception?.Message}"));

            await manager.InitializeAsync();

            // Changes tagged with another client's identifier are printed. The third change,
            // tagged with this client's own Id, is the one the printed line says is held back.
            var fromOtherClient = new Dictionary<string, string> { ["ClientIdentifier"] = "another-client" };
            await mapViewClient.Map.PublishAsync(new MapChangeNotification { Id = "door 1 moved", Context = fromOtherClient });
            await mapViewClient.Map.PublishAsync(new MapChangeNotification { Id = "floor 2 renamed", Context = fromOtherClient });
            Console.WriteLine("publishing a map change made by this client (held back)");
            await mapViewClient.Map.PublishAsync(new MapChangeNotification
            {
                Id = "own edit",
                Context = new Dictionary<string, string> { ["ClientIdentifier"] = mapViewClient.Id },
            });

            // Only the two event types named in the filter should get through, so "door held open"
            // below is left out.
            await manager.AccessEvents.SetAccessEventsFilterAsync(new AccessEventsFilterRequest { EventTypeIds = new[] { "access granted", "access denied" } });
            await mapViewClient.AccessEvents.PublishAsync(new AccessEvent { EventTypeId = "access granted" });
            await mapViewClient.AccessEvents.PublishAsync(new AccessEvent { EventTypeId = "access denied" });
            Console.WriteLine("publishing an access event outside the filter (held back)");
            await mapViewClient.AccessEvents.PublishAsync(new AccessEvent { EventTypeId = "door held open" });

            await mapViewClient.States.PublishAsync(new State { Id = "door 1 locked" });
            await mapViewClient.States.PublishAsync(new State { Id = "door 1 unlocked" });

            await alarmsClient.PublishAsync(new AlarmChangeNotification { Id = "fire in hall A" });
            await alarmsClient.PublishAsync(new AlarmChangeNotification { Id = "tamper at reader 3" });
            await alarmsClient.PublishAsync(new BulkAlarmsChangedNotification());

            Console.WriteLine("closing the states stream with an error");
            // Closing with an exception ends the states stream and its onClosed callback prints
            // the message. The await after it holds further publishing until the connected
            // callback has run a second time, so the last state goes to the renewed subscription.
            await mapViewClient.States.CloseAsync(new TimeoutException("server went away"));
            await statesReconnected.Task;
            await mapViewClient.States.PublishAsync(new State { Id = "door 1 locked again" });

            await manager.TerminateAsync();
            Console.WriteLine("notification manager terminated");
        }

        /// <summary>
        /// Matches the Func&lt;Task&gt; callbacks that the subscriptions take, while writing the
        /// line synchronously.
        /// </summary>
        private static Task Print(string line)
        {
            Console.WriteLine(line);
            return Task.CompletedTask;
        }
    }
}
