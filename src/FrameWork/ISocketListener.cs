using System;

namespace FrameWork
{
    /// <summary>
    /// What SocketClient tells its owner: connection, received messages and errors.
    /// </summary>
    public interface ISocketListener
    {
        void onConnected();

        void onConnectedError(Exception ex);

        void onServerDisconnect();

        void onRecvData(ByteBuffer buffer, CallBack.voidCallBack free);

        void onRecvError(Exception ex);

        void onSendError(Exception ex);
    }
}
