/*
 * Describes a command and whether it can run now, with its reason text and group.
 */
using System;
using System.Collections.Generic;

namespace Ixdalin.MapView.Core.Commands
{
    public class CommandDescriptor : IEquatable<CommandDescriptor>
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public IEnumerable<string> RequiredParameters { get; set; }

        public bool CanExecute { get; set; }

        public string ReasonText { get; set; }

        public string Group { get; set; }

        /// <summary>
        /// Only Id and CanExecute count, so descriptors that differ in name or text are equal.
        /// Hashing by Id alone stays consistent with this.
        /// </summary>
        public bool Equals(CommandDescriptor other)
        {
            return other.Id == Id &&
                   other.CanExecute == CanExecute;
        }

        public override string ToString() => Id + " - " + Name;

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
