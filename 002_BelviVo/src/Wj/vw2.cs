/*
 * Runs an FTP server: Start opens a TcpListener on the given port, and each accepted TcpClient
 * gets its own xwL session built with the root path. Sessions report added files, deleted files
 * and messages back to this class, which raises them again on its own events. The sessions list is
 * changed under one lock used by the accept callback, Stop and the session Disposed handler. Stop
 * closes the listeners and disposes the sessions. Dispose calls Stop, sets a flag that makes the
 * Disposed handler leave the list alone, and blocks any later Start.
 */
using LanraVia.Live.Ftp;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Wj
{
    public class vw2 : IDisposable, IFtpServer
    {
        /// <summary>
        /// Static, so every vw2 instance locks on the same object; it is taken around each Add and
        /// Remove on sessions and around the dispose loop in Dispose(bool).
        /// </summary>
        private static readonly object SyncRoot = new object();
        private List<xwL> sessions;
        private List<TcpListener> listeners;
        private List<IPEndPoint> endPoints;
        private bool disposed;
        /// <summary>
        /// Set at the start of disposal so OnSessionDisposed does not change the sessions list
        /// while Dispose(bool) is tearing it down.
        /// </summary>
        private bool disposing;
        /// <summary>
        /// Cleared by Stop before the listeners close, so accept callbacks that fire later return
        /// without starting another accept or session.
        /// </summary>
        private bool running;
        private string rootPath;
        private FileAddedDelegate fileAdded;
        private FileDeletedDelegate fileDeleted;
        private MessageDelegate message;

        // PUBLIC EVENTS //////////////////////////////////////////////////////////////////////////////
        public event FileAddedDelegate OnFileAdded
        {
            add
            {
                FileAddedDelegate previous;
                FileAddedDelegate current = fileAdded;
                // Lock-free add: read the current list, build a combined one, and store it only if
                // the field still holds what was read. If another thread changed it in between,
                // CompareExchange returns that newer value and the loop retries with it.
                do
                {
                    previous = current;
                    FileAddedDelegate updated = (FileAddedDelegate)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref fileAdded, updated, previous);
                }
                while (current != previous);
            }
            remove
            {
                FileAddedDelegate previous;
                FileAddedDelegate current = fileAdded;
                // Same retry loop as add, but with Delegate.Remove; removing a handler that was
                // never added leaves the list unchanged.
                do
                {
                    previous = current;
                    FileAddedDelegate updated = (FileAddedDelegate)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref fileAdded, updated, previous);
                }
                while (current != previous);
            }
        }

        public event FileDeletedDelegate OnFileDeleted
        {
            add
            {
                FileDeletedDelegate previous;
                FileDeletedDelegate current = fileDeleted;
                // Same compare-and-swap pattern as OnFileAdded, applied to the fileDeleted field.
                do
                {
                    previous = current;
                    FileDeletedDelegate updated = (FileDeletedDelegate)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref fileDeleted, updated, previous);
                }
                while (current != previous);
            }
            remove
            {
                FileDeletedDelegate previous;
                FileDeletedDelegate current = fileDeleted;
                do
                {
                    previous = current;
                    FileDeletedDelegate updated = (FileDeletedDelegate)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref fileDeleted, updated, previous);
                }
                while (current != previous);
            }
        }

        public event MessageDelegate OnMessage
        {
            add
            {
                MessageDelegate previous;
                MessageDelegate current = message;
                // Same compare-and-swap pattern as OnFileAdded, applied to the message field.
                do
                {
                    previous = current;
                    MessageDelegate updated = (MessageDelegate)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref message, updated, previous);
                }
                while (current != previous);
            }
            remove
            {
                MessageDelegate previous;
                MessageDelegate current = message;
                do
                {
                    previous = current;
                    MessageDelegate updated = (MessageDelegate)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref message, updated, previous);
                }
                while (current != previous);
            }
        }

        // PUBLIC METHODS ////////////////////////////////////////////////////////////////////////////
        public void Start(int port, string root)
        {
            if (!disposed)
            {
                sessions = new List<xwL>();
                listeners = new List<TcpListener>();
                // Only one endpoint: IPAddress.Any binds the port on every local interface.
                endPoints = new List<IPEndPoint> { new IPEndPoint(IPAddress.Any, port) };
                rootPath = root;
                try
                {
                    foreach (IPEndPoint endPoint in endPoints)
                    {
                        TcpListener listener;
                        listener = new TcpListener(endPoint);
                        listener.Start();
                        // Accept is started once per listener here, with the listener passed as
                        // the async state; OnAcceptTcpClient starts it again for each later
                        // client.
                        listener.BeginAcceptTcpClient(OnAcceptTcpClient, listener);
                        listeners.Add(listener);
                    }
                    // Reached only if every listener started. If one throws, for example because
                    // the port is in use, the error text goes out through OnMessage instead of
                    // being thrown, and running is not set here.
                    running = true;
                    RaiseMessage("FTP-Server gestartet");
                }
                catch (Exception ex)
                {
                    RaiseMessage(ex.Message);
                }
            }
            else
            {
                // A disposed server cannot start again, since Dispose set the sessions list to
                // null.
                throw new ObjectDisposedException(nameof(IDisposable));
            }
        }

        private void RaiseMessage(string text)
        {
            // With no subscribers the text is dropped.
            if (message != null)
            {
                message(text);
            }
        }

        public void Stop()
        {
            // Cleared first, so accept callbacks triggered by stopping the listeners below return
            // without starting a new accept.
            running = false;
            if (listeners != null)
            {
                foreach (TcpListener listener in listeners)
                {
                    listener.Stop();
                }
                listeners.Clear();
            }
            // Each session is taken off the list before it is disposed; the loop ends only when
            // the list is empty.
            while (sessions != null && sessions.Count > 0)
            {
                xwL session = sessions[0];
                lock (SyncRoot)
                {
                    sessions.Remove(session);
                }
                session.Dispose();
            }
            RaiseMessage("FTP-Server gestoppt");
        }

        /// <summary>
        /// Runs on a pool thread once for each completed accept.
        /// </summary>
        private void OnAcceptTcpClient(IAsyncResult result)
        {
            TcpClient client;
            TcpListener listener = result.AsyncState as TcpListener;
            if (running)
            {
                try
                {
                    // The next accept starts before this client is handled, so another client can
                    // connect while this session is set up. InvalidOperationException here means
                    // the listener has already been stopped.
                    listener.BeginAcceptTcpClient(OnAcceptTcpClient, listener);
                }
                catch (InvalidOperationException)
                {
                    return;
                }
            }
            else
            {
                return;
            }
            try
            {
                // A disposed listener or a socket error ends the callback with no session created.
                client = listener.EndAcceptTcpClient(result);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (SocketException)
            {
                return;
            }
            xwL session;
            // Each client gets its own session rooted at the path given to Start. Disposed is
            // hooked before G1qH receives the client, and the file and message events are hooked
            // after.
            session = new xwL(rootPath);
            session.Disposed += OnSessionDisposed;
            session.G1qH(client);
            session.OnFileAdded += OnSessionFileAdded;
            session.OnFileDeleted += OnSessionFileDeleted;
            session.OnMessage += OnSessionMessage;
            // The session joins the list only after all its handlers are attached.
            lock (SyncRoot)
            {
                sessions.Add(session);
            }
        }

        /// <summary>
        /// Session messages reach the same subscribers as the server's own status texts.
        /// </summary>
        private void OnSessionMessage(string text)
        {
            if (message != null)
            {
                message(text);
            }
        }

        private void OnSessionFileDeleted(string path)
        {
            if (fileDeleted != null)
            {
                fileDeleted(path);
            }
        }

        private void OnSessionFileAdded(string path)
        {
            if (fileAdded != null)
            {
                fileAdded(path);
            }
        }

        private void OnSessionDisposed(object sender, EventArgs e)
        {
            // During Dispose, Dispose(bool) itself iterates and then nulls the list, so removal
            // here is skipped.
            if (disposing)
            {
                return;
            }
            xwL session = (xwL)sender;
            lock (SyncRoot)
            {
                // When Stop has already taken the session off, this Remove finds nothing and
                // changes nothing.
                sessions.Remove(session);
            }
        }

        // IDisposable
        public void Dispose()
        {
            // Set before anything else, so session Disposed callbacks raised during Stop are
            // ignored.
            disposing = true;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposeManaged)
        {
            disposing = true;
            if (disposed)
            {
                disposed = true;
                return;
            }
            if (disposeManaged)
            {
                // Stop normally empties the list, so the loop below only disposes sessions that
                // are still in it. The list is then set to null, and a later Stop skips it.
                Stop();
                lock (SyncRoot)
                {
                    if (sessions != null)
                    {
                        foreach (xwL session in sessions)
                        {
                            if (session != null)
                            {
                                session.Dispose();
                            }
                        }
                        sessions = null;
                    }
                }
            }
            // Marks the server so Start throws from now on.
            disposed = true;
        }
    }
}
