// Stand-in for the add-in that AddinLoader loads: it writes one line to standard output for each call it gets.
using System;
using EnvDTE;
using Extensibility;

namespace TabsStudio
{
    public class Connect : IDTExtensibility2, IDTCommandTarget
    {
        public void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom)
        {
            Console.WriteLine("OnConnection " + ConnectMode + " " + custom.GetValue(0).GetType().FullName);
        }

        public void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom)
        {
            Console.WriteLine("OnDisconnection " + RemoveMode);
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnStartupComplete(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
        }

        public void Exec(string CmdName, vsCommandExecOption ExecuteOption, ref object VariantIn, ref object VariantOut, ref bool Handled)
        {
            Console.WriteLine("Exec " + CmdName);
            Handled = true;
        }

        public void QueryStatus(string CmdName, vsCommandStatusTextWanted NeededText, ref vsCommandStatus StatusOption, ref object CommandText)
        {
        }
    }
}
