/*
 * Shows the full exception text, stack trace included, in a modal error box; nothing is logged or
 * rethrown.
 */
using System;
using System.Windows;

namespace FenreRix.TabsStudioE
{
    class ExceptionHandler
    {
        static public   void    UnhandledException(System.Exception e)
        {
            System.Windows.MessageBox.Show(e.ToString(), "[Tabs Studio] Unhandled exception", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }
    }
}
