/*
 * Adapts the package to the hosting contract an add-in expects. The stub stands in for the AddIn
 * object an add-in receives from its host, and setting Connected drives the loaded add-in through
 * OnConnection or OnDisconnection. It holds the DTE, add-in and package handed over by Controller,
 * which connects it once at startup and disconnects it on close.
 */
using System;
using System.Runtime.InteropServices;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;

namespace FenreRix.TabsStudioE
{
    /// <summary>
    /// Passed to the add-in as its own AddIn object during OnConnection, so the add-in sees this
    /// stub as its host registration.
    /// </summary>
    class AddInStub: AddIn
    {
        private DTE2 dte;
        private Extensibility.IDTExtensibility2 addin;
        private Package package;
        /// <summary>
        /// Mirrors the last value assigned to Connected. It starts false and changes only after the
        /// matching lifecycle call returns, so an OnConnection that throws leaves it false.
        /// </summary>
        private bool connected;

        public                  AddInStub(DTE2 dte_, Extensibility.IDTExtensibility2 addin_, Package package_)
        {
            dte = dte_;
            addin = addin_;
            package = package_;
            connected = false;
        }

        public                  AddIns Collection
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public                  bool Connected
        {
            get
            {
                return connected;
            }
            set
            {
                if (value)
                {
#pragma warning disable VSTHRD010 // Invoke single-threaded types on Main thread
                    // The custom array carries the package as its only element, and the ref
                    // parameter needs a local of type Array.
                    Array arr = new object[] { package };
                    addin.OnConnection(dte, Extensibility.ext_ConnectMode.ext_cm_Startup, this, ref arr);
#pragma warning restore VSTHRD010 // Invoke single-threaded types on Main thread
                }
                else
                {
                    // Disconnection always reports host shutdown and passes no custom data.
                    Array arr = null;
                    addin.OnDisconnection(Extensibility.ext_DisconnectMode.ext_dm_HostShutdown, ref arr);
                }
                connected = value;
            }
        }

        public                  string Description
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public                  DTE DTE
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public                  string Guid
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public                  string Name
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public                  object Object
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public                  string ProgID
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public                  string SatelliteDllPath
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public      void        Remove()
        {
            throw new NotImplementedException();
        }
    }
}
