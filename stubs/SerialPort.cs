// Stand-in for System.IO.Ports.SerialPort, compiled in where the build is not on Windows: Mono's
// port never raises DataReceived and cannot open a pseudo-terminal. Behind it sits the stand-in
// board of Board.cs. Only the members that Form1 calls are here.
using System.Collections.Generic;
using System.ComponentModel;

namespace System.IO.Ports
{
    public class SerialPort : Component
    {
        private readonly Queue<byte> received = new Queue<byte>();
        private Stubs.Board board;

        public SerialPort(IContainer container)
        {
            container.Add(this);
        }

        public event SerialDataReceivedEventHandler DataReceived;

        public string PortName { get; set; } = "COM1";
        public int BaudRate { get; set; } = 9600;
        public int DataBits { get; set; } = 8;
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; } = StopBits.One;
        public int ReceivedBytesThreshold { get; set; } = 1;
        public bool IsOpen { get { return board != null; } }

        // The board's port: BOARD_PORT, COM3 when unset, none when set empty (no board plugged in).
        public static string[] GetPortNames()
        {
            string name = Environment.GetEnvironmentVariable("BOARD_PORT") ?? "COM3";
            return name == "" ? new string[0] : new[] { name };
        }

        public void Open()
        {
            if (IsOpen)
                throw new InvalidOperationException("The port is already open.");
            if (Array.IndexOf(GetPortNames(), PortName) < 0)
                throw new IOException("The port '" + PortName + "' does not exist.");
            board = new Stubs.Board(this);
        }

        public void Close()
        {
            if (board != null)
                board.Stop();
            board = null;
            DiscardInBuffer();
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            if (!IsOpen)
                throw new InvalidOperationException("The port is closed.");
            board.Hear(buffer, offset, count, BaudRate);
        }

        public int BytesToRead
        {
            get { lock (received) return received.Count; }
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            lock (received)
            {
                int n = Math.Min(count, received.Count);
                for (int i = 0; i < n; i++)
                    buffer[offset + i] = received.Dequeue();
                return n;
            }
        }

        public void DiscardInBuffer()
        {
            lock (received) received.Clear();
        }

        // Called by the board from a thread-pool thread, as the real port raises DataReceived.
        internal void Receive(byte[] data)
        {
            lock (received)
            {
                if (!IsOpen)
                    return;
                foreach (byte b in data)
                    received.Enqueue(b);
            }
            DataReceived?.Invoke(this, null);
        }

        protected override void Dispose(bool disposing)
        {
            Close();
            base.Dispose(disposing);
        }
    }
}
