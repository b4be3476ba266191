/*
 * Bridges package menu commands to the loaded add-in. The constructor registers one MenuCommand
 * per ID in the command set. Each click looks up the command's DTE name, rewrites it into the
 * add-in's naming and forwards it to the add-in's Exec. Failures during a click are reported
 * through ExceptionHandler instead of propagating.
 */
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
                // A for-loop variable is a single variable for the whole loop, so lambdas
                // capturing id would all see 1048 once the loop ends; this copy gives each of the
                // 48 commands its own ID.
                int commandID = id; //'id' is a shared variable
                CommandID menuCommandID = new CommandID(GuidList.guidTabsStudioECmdSet, commandID);
                MenuCommand menuItem = new MenuCommand(
                    (sender, args) =>
                    {
                        ItemCallback(commandID);
                    },
                    menuCommandID);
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
                // Example: "TabsStudio.Foo" becomes "TabsStudio.Connect.Foo", and a bare "Foo"
                // also becomes "TabsStudio.Connect.Foo". The handled flag and the output value are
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
            Command command = commands.Item(GuidList.guidTabsStudioECmdSetString, ID);
            return command.Name;
        }
    }
}
