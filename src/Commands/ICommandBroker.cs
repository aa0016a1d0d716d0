/*
 * Runs a command by id against one element, optionally with a context, or against an array of
 * elements in one bulk call.
 */
using System.Threading.Tasks;

namespace Ixdalin.MapView.Core.Commands {
  public interface ICommandBroker {
    Task<CommandResult> ExecuteAsync(string commandId, string elementId);
    Task<CommandResult> ExecuteAsync(string commandId, string elementId, CommandContext context);
    Task<CommandResult> ExecuteBulkAsync(string commandId, string[] elementIds, CommandContext context);
  }
}
