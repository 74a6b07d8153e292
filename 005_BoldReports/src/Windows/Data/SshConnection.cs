using BoldReports.RDL.DOM;
using System;

namespace BoldReports.Windows.Data
{
    /// <summary>
    /// Represents an SSH tunneling connection that forwards a local port to a remote/on-premise database host through an SSH server.
    /// </summary>
    public class SSHConnection : IDisposable
    {
        ///<summary>
        ///Defines the localhost address where the SSH tunnel will be established.
        ///</summary>
        private string _localhost = "127.0.0.1";

        /// <summary>
        /// Gets the local port that is forwarded to the on-premise database host through the SSH connection.
        /// This port will be used by the client to connect to the database through the SSH tunnel.
        /// </summary>
        public uint SshForwardedPort { get { return this._sshForwardedPort; } }

        /// <summary>
        /// Gets a value indicating whether the SSH connection is currently active.
        /// </summary>
        public bool IsConnected { get { return this._isConnected; } }

        public string Localhost { get { return this._localhost; } }

        /// <summary>
        /// Represents the local port number that is forwarded.
        /// </summary>
        private uint _sshForwardedPort;

        /// <summary>
        /// Represents the active status of the SSH connection.
        /// </summary>
        private bool _isConnected;


        /// <summary>
        /// Initializes a new instance of the SSHConnection class with the specified SSH configuration settings.
        /// </summary>
        /// <param name="sshSettings">
        /// The SSH connection configuration settings.
        /// </param>
        /// <param name="dbHostInfo">
        /// The database host information.
        /// </param>
        public SSHConnection(SSHConnectionSettings sshSettings, Tuple<string, string> dbHostInfo)
        {
        }

        /// <summary>
        /// Releases all resources used by the SSHConnection instance.
        /// </summary>
        public void Dispose()
        {
            this._localhost = null;
            this._sshForwardedPort = 0;
            this._isConnected = false;
        }
    }

}
