/*
 * Sends text or raw bytes to the connected client and reads back a text response. Flags choose
 * whether text traffic is logged.
 */
namespace Torrador.Healthcare.CleanTrace.SyncManager.Interfaces
{
    public interface ICommunicator
    {
        bool SendMsgToClient(string msg, bool logMessageRequire);

        bool SendMsgToClient(byte[] data);

        string ReceiveResponseFromClient(bool logMessageRequired);
    }
}
