/*
 * Holds a socket path setting that only this class can assign.
 */
namespace LormeTix.Options
{
    public class ServiceConfiguration
    {
        public string SocketPath { get; private set; }
    }
}
