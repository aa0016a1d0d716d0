/*
 * Holds one Cancel flag for a logoff request.
 */
namespace Ixdalin.MapView.Core.Authorization
{
    public class LogoffRequestResult
    {
        public bool Cancel { get; set; }
    }
}
