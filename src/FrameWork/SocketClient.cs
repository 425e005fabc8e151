/*
 * A TCP client that connects asynchronously to a literal IPv4 address and talks to an
 * ISocketListener. Once connected, a background thread loops over recv. Each pass reads a full
 * 4-byte header and builds a ByteBuffer from it, which supplies the body length. It then reads the
 * whole body and hands the buffer to the listener with a callback that frees it. Sends go out
 * through BeginSend. Connect, receive and send failures, and server disconnects, are reported to
 * the listener and followed by close, which resets the socket and thread so connect can run again.
 */
using FrameWork;
using System;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace FrameWork
{
    public class SocketClient
    {
        /// <summary>
        /// Every message is a 4-byte header followed by a body whose length comes from that header.
        /// </summary>
        const short MSG_HEAD_LEN = 4;
        Socket _socket;
        string _host;
        int _port;
        ISocketListener _listener;
        IPEndPoint _address;
        bool _connected;
        Thread _recvThread;
        /// <summary>
        /// One header buffer is reused for every message, so it is zeroed after each parse.
        /// </summary>
        byte[] _headData;
        /// <summary>
        /// Cached once so each send passes the same delegate instead of converting the method group
        /// again.
        /// </summary>
        AsyncCallback _sendCallback;
        public SocketClient(string host,int port,ISocketListener listener)
        {
            _host = host;
            _port = port;
            _listener = listener;
            _sendCallback = onSent;
            _headData = new byte[MSG_HEAD_LEN];
        }
        public void connect()
        {
            if (Connected)
                return;
            try
            {
                // close nulls the socket, so a reconnect creates a new one, while the endpoint is
                // kept across reconnects.
                if (_socket == null)
                    _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // IPAddress.Parse accepts only a literal address; a host name throws, and the
                // catch reports it as a connect error.
                if (_address == null)
                    _address = new IPEndPoint(IPAddress.Parse(_host), _port);
                _socket.BeginConnect(_address, onConnectionResult, _socket);
            }
            catch (Exception ex)
            {
                _listener.onConnectedError(ex);
                close();
            }
        }
        public void close()
        {
            // Cleared first so the receive loop's while condition ends it.
            _connected = false;
            try
            {
                if (_socket != null)
                {
                    _socket.Shutdown(SocketShutdown.Both);
                    _socket.Close();
                    _socket = null;
                }
                if (_recvThread != null)
                {
                    _recvThread.Abort();
                    _recvThread = null;
                }
            }
            catch (Exception)
            {
                // Reached when Shutdown throws, for example on a socket that never connected; the
                // references are still dropped.
                if (_socket != null)
                    _socket.Close();
                _socket = null;
                _recvThread = null;
            }
        }
        private void onConnectionResult(IAsyncResult result)
        {
            try
            {
                // If close already nulled the socket, the completion is ignored.
                if (_socket != null)
                {
                    _socket.EndConnect(result);
                    if (_socket.Connected)
                    {
                        _connected = true;
                        _recvThread = new Thread(() => { while (_connected) recv(); });
                        _recvThread.Start();
                        // Raised on the async callback's thread, after the receive thread has
                        // started.
                        _listener.onConnected();
                    }
                    else
                    {
                        _socket.Close();
                        _socket = null;
                    }
                }
            }
            catch (Exception ex)
            {
                _listener.onConnectedError(ex);
                close();
            }
        }
        private void recv()
        {
            if (!Connected)
            {
                close();
                return;
            }
            try
            {
                // Receive may return fewer than 4 bytes, and 0 means the peer closed the
                // connection.
                int len = _socket.Receive(_headData, MSG_HEAD_LEN, SocketFlags.None);
                if (len <= 0)
                {
                    _listener.onServerDisconnect();
                    _connected = false;
                    close();
                }
                else
                {
                    // If the first call returns 1 byte, this loop asks for the remaining 3
                    // starting at offset 1 until len reaches 4.
                    while (len < MSG_HEAD_LEN)
                    {
                        int recvLen = _socket.Receive(_headData, len, MSG_HEAD_LEN - len, SocketFlags.None);
                        if (recvLen <= 0)
                        {
                            _listener.onServerDisconnect();
                            _connected = false;
                            close();
                            return;
                        }
                        len += recvLen;
                    }
                    ByteBuffer buffer = ByteBuffer.create(_headData, 0);
                    resetMsgHead();
                    // The body is read into buffer.data from offset 0 until recvMsgLen bytes have
                    // arrived, with the same short-read handling as the header.
                    int bodyLen = _socket.Receive(buffer.data, buffer.recvMsgLen, SocketFlags.None);
                    while (bodyLen < buffer.recvMsgLen)
                    {
                        int recvLen = _socket.Receive(buffer.data, bodyLen, buffer.recvMsgLen - bodyLen, SocketFlags.None);
                        if (recvLen <= 0)
                        {
                            ByteBuffer.freeBuffer(buffer, true);
                            _listener.onServerDisconnect();
                            _connected = false;
                            close();
                            return;
                        }
                        bodyLen += recvLen;
                    }
                    // The listener keeps the buffer until it invokes this callback, which frees
                    // it.
                    _listener.onRecvData(buffer, delegate ()
                    {
                        ByteBuffer.freeBuffer(buffer, true);
                    });
                }
            }
            catch (Exception ex)
            {
                _listener.onRecvError(ex);
                close();
            }
        }
        public void send(ByteBuffer buffer)
        {
            if (Connected)
            {
                try
                {
                    // Sends bytes 0 to writeIndex of buffer.data.
                    buffer.beforeSend();
                    _socket.BeginSend(buffer.data, 0, buffer.writeIndex, SocketFlags.None, _sendCallback, _socket);
                }
                catch (Exception ex)
                {
                    _listener.onSendError(ex);
                    close();
                }
                finally
                {
                    // Runs whether or not BeginSend threw, right after the send is issued.
                    ByteBuffer.freeBuffer(buffer, false);
                }
            }
            else
            {
                close();
                return;
            }
        }
        private void onSent(IAsyncResult result)
        {
            try
            {
                // Completes the asynchronous send, and a failure is reported as a send error.
                _socket.EndSend(result);
            }
            catch (Exception ex)
            {
                _listener.onSendError(ex);
                close();
            }
        }
        private void resetMsgHead()
        {
            for (short i = 0; i < MSG_HEAD_LEN; i++)
            {
                _headData[i] = 0;
            }
        }
        /// <summary>
        /// All three must hold; Socket.Connected reflects the state as of the last socket
        /// operation.
        /// </summary>
        public bool Connected { get { return _connected && _socket != null && _socket.Connected; } }
    }
}
