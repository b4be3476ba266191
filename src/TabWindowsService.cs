/*
 * Hands tab views to a pool of TabsToolWindow instances identified by consecutive IDs from zero.
 * maxUsedId records the highest ID that has ever held content and bounds the scans in Detach,
 * DetachAll and ShowAll. Attach fills the lowest empty window and creates one past that bound when
 * all are busy.
 */
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Windows;
using ITabsStudio2010Helper;

namespace FenreRix.TabsStudioE
{
    public class TabWindowsService: ITabWindowsService, STabWindowsService
    {
        private Package package = null;
        /// <summary>
        /// -1 means no tool window has been used yet. The value only grows, since Detach empties
        /// windows without closing them.
        /// </summary>
        private int maxUsedId = -1;

        public TabWindowsService(Package package_)
        {
            this.package = package_;
        }

        public void Attach(FrameworkElement view)
        {
            // Example: with maxUsedId at 0 and window 0 occupied, IDs 0 and 1 are tried.
            // FindToolWindow creates window 1, which receives the view, and maxUsedId becomes 1. A
            // window emptied by Detach or by OnClose is reused first.
            for (int toolWindowId = 0; toolWindowId <= maxUsedId + 1; ++toolWindowId)
            {
                var toolWindow = this.package.FindToolWindow(typeof(TabsStudioE.TabsToolWindow), toolWindowId, true) as TabsStudioE.TabsToolWindow;
                if (toolWindow.IsEmpty())
                {
                    toolWindow.SetContent(view);
                    var frame = toolWindow.Frame as IVsWindowFrame;
                    frame.Show();
                    if (toolWindowId > maxUsedId)
                    {
                        this.maxUsedId = toolWindowId;
                    }
                    break;
                }
            }
        }

        public void Detach(FrameworkElement view)
        {
            for (int id = 0; id <= maxUsedId; ++id)
            {
                // create is false here, so IDs whose windows were never created are skipped; only
                // the first window holding this view is cleared.
                var toolWindow = this.package.FindToolWindow(typeof(TabsStudioE.TabsToolWindow), id, false) as TabsStudioE.TabsToolWindow;
                if (toolWindow != null)
                {
                    if (toolWindow.IsEqual(view))
                    {
                        toolWindow.SetContent(null);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Clear the content of all the tool windows.
        /// </summary>
        public void DetachAll()
        {
            for (int id = 0; id <= maxUsedId; ++id)
            {
                var toolWindow = this.package.FindToolWindow(typeof(TabsStudioE.TabsToolWindow), id, false) as TabsStudioE.TabsToolWindow;
                if (toolWindow != null)
                {
                    toolWindow.SetContent(null);
                }
            }
        }

        public void ShowAll()
        {
            for (int id = 0; id <= maxUsedId; ++id)
            {
                var toolWindow = this.package.FindToolWindow(typeof(TabsStudioE.TabsToolWindow), id, false) as TabsStudioE.TabsToolWindow;
                if (toolWindow != null)
                {
                    // Shows every existing window, empty ones included.
                    var frame = toolWindow.Frame as IVsWindowFrame;
                    frame.Show();
                }
            }
        }
    }
}
