using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Wj
{
    /// <summary>
    /// Base of a line-based TCP session: keeps the client, its stream and remote end point, and
    /// leaves parsing a request line and answering it to the derived session.
    /// </summary>
    public abstract class fwG
    {
        private TcpClient _client;
        private Stream _stream;
        private IPEndPoint _remoteEndPoint;
        private string _remoteAddress;

        protected TcpClient JJf()
        {
            return _client;
        }

        protected void sJH(TcpClient client)
        {
            _client = client;
        }

        protected Stream RJg()
        {
            return _stream;
        }

        protected void BJS(Stream stream)
        {
            _stream = stream;
        }

        protected IPEndPoint BJw()
        {
            return _remoteEndPoint;
        }

        protected void iJ2(IPEndPoint endPoint)
        {
            _remoteEndPoint = endPoint;
        }

        protected string GetRemoteAddress()
        {
            return _remoteAddress;
        }

        protected void uJV(string address)
        {
            _remoteAddress = address;
        }

        /// <summary>
        /// Takes over an accepted connection (a TcpClient).
        /// </summary>
        public abstract void G1qH(object obj);

        /// <summary>
        /// Sends one reply line.
        /// </summary>
        protected abstract void g1q1(string msg);

        /// <summary>
        /// Parses one received request line.
        /// </summary>
        protected abstract cwn D1qm(string line);

        /// <summary>
        /// Answers a request.
        /// </summary>
        protected abstract HwP e15E(cwn request);

        /// <summary>
        /// Runs after the answer to a request has been sent.
        /// </summary>
        protected virtual void V15z(cwn request)
        {
        }

        /// <summary>
        /// Runs once the connection is taken over, before the first request is read.
        /// </summary>
        protected virtual void k15U()
        {
        }
    }
}
