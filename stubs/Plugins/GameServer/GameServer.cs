// Stand-in for the game's server, which is not rebuilt: a small TCP server on 127.0.0.1, on the port its caller passes
// (0 picks a free one), that answers each length-framed message (a 4-byte big-endian body length, then the body, as
// SocketClient and ByteBuffer frame them) by sending the same message back.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class GameServer : IDisposable
{
    readonly TcpListener _listener;
    readonly List<TcpClient> _clients = new List<TcpClient>();

    public GameServer(int port)
    {
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
        new Thread(accept) { IsBackground = true }.Start();
    }

    public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

    void accept()
    {
        try
        {
            while (true)
            {
                TcpClient client = _listener.AcceptTcpClient();
                lock (_clients)
                {
                    _clients.Add(client);
                }
                new Thread(() => answer(client)) { IsBackground = true }.Start();
            }
        }
        catch (SocketException)
        {
        }
    }

    void answer(TcpClient client)
    {
        try
        {
            NetworkStream stream = client.GetStream();
            byte[] head = new byte[4];
            while (true)
            {
                stream.ReadExactly(head);
                byte[] body = new byte[head[0] << 24 | head[1] << 16 | head[2] << 8 | head[3]];
                stream.ReadExactly(body);
                stream.Write(head);
                stream.Write(body);
            }
        }
        catch (Exception)
        {
            client.Close();
        }
    }

    /// <summary>Stops listening and closes every connection, as a server that goes down.</summary>
    public void Dispose()
    {
        _listener.Stop();
        lock (_clients)
        {
            _clients.ForEach(client => client.Close());
        }
    }
}
