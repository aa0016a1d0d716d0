/*
 * Pairs a success flag with an Error; HasError is true for any nonzero code, and 0 means none.
 */
namespace Ixdalin.MapView.Core.Commands
{
    public class CommandResult
    {
        public bool Success { get; set; }

        public Error Error { get; set; }
    }

    public class Error
    {
        public Error(int code, string message = null)
        {
            Code = code;
            Message = message;
        }

        public string Message { get; }

        public int Code { get; }

        public bool HasError => Code != 0;
    }
}
