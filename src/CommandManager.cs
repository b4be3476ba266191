using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using System;
using System.ComponentModel.Design;

namespace FenreRix.TabsStudioE
{
    class CommandManager
    {
        private IDTCommandTarget addin;
		private Commands2            commands;

        public CommandManager(IDTCommandTarget addin_, VSServices vs)
        {
            addin = addin_;
            commands = vs.GetDTE().Commands as Commands2;

            // ANCHOR commands: here we add commands
            for (int id = 1000; id <= 1047; ++id)
            {
                // Each lambda captures its own copy of the ID.
                int locali = id; //'id' is a shared variable
                CommandID CommandID = new CommandID(GuidList.guidTabsStudioECmdSet, locali);
                MenuCommand menuItem = new MenuCommand(
                    (sender, args) =>
                    {
                        ItemCallback(locali);
                    },
                    CommandID);
#pragma warning disable VSTHRD010 // Invoke single-threaded types on Main thread
                vs.GetMenuCommandService().AddCommand(menuItem);
#pragma warning restore VSTHRD010 // Invoke single-threaded types on Main thread
            }
        }

        private void ItemCallback(int commandID)
        {
            try
            {
                bool handled = false;
                string name = GetCommandName(commandID);
                object varIn = null;
                object varOut = null;
                // A name such as "TabsStudio.X" becomes "TabsStudio.Connect.X"; any other name
                // gets the "TabsStudio.Connect." prefix. Returned values and the handled flag are
                // ignored.
                addin.Exec((name.StartsWith("TabsStudio.") ? name.Replace("TabsStudio", "TabsStudio.Connect") : "TabsStudio.Connect." + name), vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        private string              GetCommandName(int ID)
        {
            // This GUID must stay equal to GuidList.guidTabsStudioECmdSetString, since it is the
            // command set the IDs were registered under.
            Command command = commands.Item("fd2c2cd0-a76e-415a-9a1a-d40a0ef195b7", ID);
            return command.Name;
        }
    }
}
