/*
 * Names a command by Id together with its string parameters.
 */
using System.Collections.Generic;

namespace Ixdalin.MapView.Core.Commands
{
    public class CommandContext
    {
        public string Id { get; set; }

        public IDictionary<string, string> Parameters { get; set; }
    }
}
