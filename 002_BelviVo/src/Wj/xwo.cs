/*
 * Runs one connection's request/response loop over a stream with asynchronous reads and writes.
 * G1qH takes a TcpClient, hands its endpoint and stream to base-class members, then calls k15U.
 * Decoded read chunks gather in sb until the text ends with Line; the trimmed text is parsed by
 * D1qm, answered by e15E and written with g1q1, then V15z runs and the next read starts unless
 * response.sJE() is true. Closed streams, zero-byte reads and caught errors lead to Dispose, which
 * closes the stream and connection and raises Disposed.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Wj
{
    public abstract class xwo
        : fwG
        , IDisposable
    {
        /// <summary>
        /// Raised by every Dispose(bool) call, so repeated Dispose calls raise it repeatedly.
        /// </summary>
        public event EventHandler<EventArgs> Disposed;

        #region Data members
        /// <summary>
        /// Set by Dispose(bool); every read and write path checks it so late callbacks stop instead
        /// of using the closed stream.
        /// </summary>
        private bool disposed = false;

        protected Encoding Encoding
        {
            get
            {
                return encoding;
            }
            set
            {
              encoding = value;
            }
        }

        /// <summary>
        /// Terminator appended to each outgoing message and required at the end of buffered input
        /// before a request is parsed.
        /// </summary>
        string line = SJ0.Q903(164518);

        protected string Line
        {
            get
            {
                return line;
            }
            set
            {
              line = value;
            }
        }

        /// <summary>
        /// One BeginRead fills at most 128 bytes, so a 300-byte request arrives as 128, 128 and 44
        /// bytes over three callbacks, joined in sb.
        /// </summary>
        byte[] buffer = new byte[128];
        StringBuilder sb = new StringBuilder();
        Encoding encoding = Encoding.ASCII;
        #endregion

        protected override void g1q1( string msg )
        {
            g1q1( RJg(), msg );
        }

        protected virtual void g1q1( Stream S, string msg )
        {
            if( disposed || false == S.CanWrite )
            {
                Dispose();
                return;
            }
            try
            {
                // Callers pass the message without the terminator; the write finishes later in
                // write_callback.
                byte[] data = Encoding.GetBytes( msg + SJ0.Q903(164518) );
                S.BeginWrite( data, 0, data.Length, write_callback, S );
            }
            catch( Exception ) { Dispose(); }
        }

        private void write_callback( IAsyncResult R )
        {
            if( R == null )
            {
                Dispose();
                return;
            }

            // AsyncState is the stream given to BeginWrite.
            var S = R.AsyncState as Stream;
            if( disposed || !S.CanWrite )
            {
                Dispose();
                return;
            }
            try {
                S.EndWrite( R );
            } catch( IOException ) { Dispose(); }
        }

        private void read_callback( IAsyncResult R )
        {
            if( R == null )
            {
                Dispose();
                return;
            }

            Stream S = R.AsyncState as Stream;

            if( disposed || false == S.CanRead )
            {
                Dispose();
                return;
            }
            int bytesRead = 0;
            try {
                // An IOException leaves bytesRead at 0, which is handled like end of stream below.
                bytesRead = S.EndRead( R );
            } catch( IOException ) { }
            if( bytesRead == 0 )
            {
                Dispose();
                return;
            }
            string recieved = Encoding.GetString( buffer, 0, bytesRead );
            sb.Append( recieved );

            // Text so far is kept and another read is issued until the terminator arrives.
            if( false == (sb.ToString().EndsWith( Line )) )
            {
                d1q0();
                return;
            }

            string msg = sb.ToString().Trim();
            cwn request = D1qm( msg );
            // Cleared only after parsing, so the next request starts from empty text.
            sb.Clear();

            HwP response = e15E( request );

            // With no live connection the callback returns without disposing or reading again.
            if( JJf() == null || false == JJf().Connected )
                return;

            g1q1( response );

            // True ends the connection after the response is queued, and V15z is skipped.
            if( response.sJE() )
            {
                Dispose();
                return;
            }

            V15z( request );

            d1q0();
        }

        protected virtual void d1q0()
        {
            d1q0( RJg() );
        }

        protected virtual void d1q0( Stream S )
        {
            if( disposed || false == (S.CanRead) )
            {
                Dispose();
                return;
            }

            try
            {
                S.BeginRead( buffer, 0, buffer.Length, read_callback, S );
            }
            catch( Exception ) { Dispose(); }
        }

        public override void G1qH( Object obj )
        {
            // A non-TcpClient argument makes c null.
            var c = obj as TcpClient;
            sJH( c );
            iJ2( (IPEndPoint)JJf().Client.RemoteEndPoint );
            uJV( BJw().Address.ToString() );
            BJS( JJf().GetStream() );
            k15U();
        }

        protected virtual void E1qf()
        {
          EventHandler<EventArgs> handler = Disposed;
          if (handler != null)
            handler(this, EventArgs.Empty);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Stream and connection are closed once, and close errors are ignored; the flag and
            // event below still apply on later calls or when disposing is false.
            if (!disposed && disposing)
            {
                // free stream
                if( null != RJg() )
                {
                    try
                    {
                      RJg().Close();
                    }
                    catch (Exception)
                    {
                    }
                }

                //free tcp connection
                if (null != JJf())
                {
                    try
                    {
                      JJf().Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            disposed = true;

            E1qf();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
