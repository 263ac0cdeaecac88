// Stand-in for HPSocket.Net, which the package registry doesn't serve: only the UDP server
// members that FenlaDor's MainWindow uses, on a real System.Net.Sockets UDP socket.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace HPSocket
{
    public enum ServiceState
    {
        Starting,
        Started,
        Stopping,
        Stopped,
    }

    public enum HandleResult
    {
        Ok,
        Ignore,
        Error,
    }

    public interface IServer
    {
    }

    public delegate HandleResult ReceiveEventHandler(IServer sender, IntPtr connId, byte[] data);
}

namespace HPSocket.Udp
{
    public class UdpServer : IServer
    {
        private UdpClient client;
        public ushort Port { get; set; }
        public ServiceState State { get; private set; } = ServiceState.Stopped;
        public bool HasStarted => State == ServiceState.Starting || State == ServiceState.Started;
        public event ReceiveEventHandler OnReceive;

        public bool Start()
        {
            if (HasStarted)
                return false;
            State = ServiceState.Starting;
            try
            {
                client = new UdpClient(new IPEndPoint(IPAddress.Any, Port));
            }
            catch (SocketException)
            {
                State = ServiceState.Stopped;
                return false;
            }
            var socket = client;
            new Thread(() => Receive(socket)) { IsBackground = true }.Start();
            State = ServiceState.Started;
            return true;
        }

        public bool Stop()
        {
            if (!HasStarted)
                return false;
            State = ServiceState.Stopping;
            client.Close();
            State = ServiceState.Stopped;
            return true;
        }

        private void Receive(UdpClient socket)
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            try
            {
                // Every datagram is reported with connection id zero and the handler's result is
                // ignored, unlike HPSocket.Net, which gives each remote client its own connection
                // id and acts on the returned HandleResult.
                while (true)
                    OnReceive?.Invoke(this, IntPtr.Zero, socket.Receive(ref from));
            }
            catch (ObjectDisposedException) { }
            catch (SocketException) { }
        }
    }
}
