/*
 * Abstract base for a TCP command server. Execute(string) splits a line into a SubProcessCommand
 * with ParseCommand and passes it to the abstract Execute. Send(SubProcessReply) turns the reply
 * into text and passes it to the abstract Send. Subclasses supply Run, Send and
 * Execute(SubProcessCommand), and they reach the client, stream and endpoint through the protected
 * accessors. Two helpers copy streams and report how much was copied.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Wj
{
    public abstract class SubProcessServer
    {
        private TcpClient client;
        private NetworkStream stream;
        private IPEndPoint endPoint;
        private string name;

        protected TcpClient GetClient() => this.client;

        protected void SetClient(TcpClient value) => this.client = value;

        protected NetworkStream GetStream() => this.stream;

        protected void SetStream(NetworkStream value) => this.stream = value;

        protected IPEndPoint GetEndPoint() => this.endPoint;

        protected void SetEndPoint(IPEndPoint value) => this.endPoint = value;

        protected string GetName() => this.name;

        protected void SetName(string value) => this.name = value;

        protected abstract void Send(string message);

        protected virtual SubProcessReply Execute(string line) => this.Execute(this.ParseCommand(line));

        protected virtual void Send(SubProcessReply reply) => this.Send(reply.ToString());

        protected virtual SubProcessCommand ParseCommand(string line)
        {
            SubProcessCommand command = new SubProcessCommand();
            command.SetLine(line);
            // Splits on single spaces only, so repeated spaces produce empty arguments. For
            // example, "get a b" gives the name GET and the arguments [a, b]. An empty line still
            // yields one empty token, so strArray[0] always exists.
            string[] strArray = line.Split(new char[1] { ' ' });
            string str = strArray[0].ToUpperInvariant();
            command.SetArguments(((IEnumerable<string>) strArray).Skip<string>(1).ToList<string>());
            // ArgumentText rejoins the same tokens with the SJ0.Q903(902) separator instead of a
            // space.
            command.SetArgumentText(string.Join(SJ0.Q903(902), ((IEnumerable<string>) strArray).Skip<string>(1)));
            command.SetName(str);
            return command;
        }

        protected abstract SubProcessReply Execute(SubProcessCommand command);

        public abstract void Run(object state);

        protected virtual void OnStart()
        {
        }

        protected virtual void OnCommand(SubProcessCommand command)
        {
        }

        /// <summary>
        /// Copies until Read returns 0 and returns the total number of bytes written. Neither
        /// stream is closed.
        /// </summary>
        protected virtual long CopyStream(Stream source, Stream destination, int bufferSize)
        {
            long length = 0;
            byte[] buffer = new byte[bufferSize];
            int count;
            while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                destination.Write(buffer, 0, count);
                length += (long) count;
            }
            return length;
        }

        /// <summary>
        /// Decodes the source with StreamReader's default encoding detection and re-encodes it with
        /// the given encoding. The result is a character count, not a byte count. Disposing the
        /// writer and the reader also closes both streams.
        /// </summary>
        protected virtual long CopyStream(Stream source, Stream destination, int bufferSize, Encoding encoding)
        {
            StreamReader reader = new StreamReader(source);
            long length = 0;
            char[] buffer = new char[bufferSize];
            int count;
            try
            {
                using (StreamWriter streamWriter = new StreamWriter(destination, encoding))
                {
                    while ((count = reader.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        streamWriter.Write(buffer, 0, count);
                        length += count;
                    }
                }
            }
            finally
            {
                reader?.Dispose();
            }
            return length;
        }
    }
}
