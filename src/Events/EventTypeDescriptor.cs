/*
 * Immutable descriptor of an event type that requires an id, a name and a domain id.
 */
using System;

namespace Ixdalin.MapView.Core.Events
{
    public class EventTypeDescriptor
    {
        public EventTypeDescriptor(string id, string name, string domainId)
        {
            // Empty strings fail like null, all with ArgumentNullException naming the parameter.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (string.IsNullOrEmpty(domainId))
            {
                throw new ArgumentNullException(nameof(domainId));
            }

            Id = id;
            Name = name;
            DomainId = domainId;
        }

        public string Id { get; }

        public string Name { get; }

        public string DomainId { get; }
    }
}
