/*
 * Wires the extension together at package startup. It loads the add-in, connects it through an
 * AddInStub and only then registers the menu commands that forward to it; Close disconnects the
 * add-in again.
 */
using Extensibility;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using EventHandler = ITabsStudio2010Helper.EventHandler;

namespace FenreRix.TabsStudioE
{
    class Controller
    {
        private VSServices          vs = null;
        private IDTExtensibility2   addin = null;
        private AddInStub           vsAddInStub = null;
        private CommandManager      commandManager = null;

        public      Controller(Microsoft.VisualStudio.Shell.Package package)
        {
            vs = new VSServices(package);
            addin = AddinLoader.Load();
            vsAddInStub = new AddInStub(vs.GetDTE(), addin, package);
            vsAddInStub.Connected = true;
            // The add-in also serves as the command target that every menu click is forwarded to.
            commandManager = new CommandManager(addin as EnvDTE.IDTCommandTarget, vs);
        }

        public      void    Close()
        {
            vsAddInStub.Connected = false;
        }
    }
}
