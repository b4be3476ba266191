using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenreRix.TabsStudioE
{
    /// <summary>
    /// This class implements the tool window exposed by this package and hosts a user control.
    ///
    /// In Visual Studio tool windows are composed of a frame (implemented by the shell) and a pane, 
    /// usually implemented by the package implementer.
    ///
    /// This class derives from the ToolWindowPane class provided from the MPF in order to use its 
    /// implementation of the IVsWindowPane interface.
    /// </summary>
    [Guid("356D218C-5FD7-4019-916F-8CE5D001B5D1")]
    public sealed class TabsToolWindow : ToolWindowPane, IVsWindowFrameNotify3
    {
        /// <summary>
        /// Runs once for each tool window instance; the rest of this class assumes tabsContent was
        /// created here.
        /// </summary>
        public TabsToolWindow() : base(null)
        {
            try
            {
                // Set the window title.
                this.Caption = "Tabs";
                // Set the image that will appear on the tab of the window frame
                // when docked with an other window
                // while the Index is the offset in the bitmap strip. Each image in
                // the strip being 16x16.
                this.BitmapResourceID = 301;
                this.BitmapIndex = 0;

                tabsContent = new UserControl();
                // Takes the main window's background so the host looks like the IDE frame; null
                // when there is no main window yet.
                tabsContent.Background = GetMainWindowBackground();
                this.Content = tabsContent;
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.UnhandledException(ex);
            }
        }

        /// <summary>
        /// The IDE sends the IVsWindowFrameNotify3 calls, OnClose among them, only to the frame's
        /// view helper, so the pane sets itself as that helper.
        /// </summary>
        public override void        OnToolWindowCreated()
        {
            base.OnToolWindowCreated();
            ((IVsWindowFrame)this.Frame).SetProperty((int)__VSFPROPID.VSFPROPID_ViewHelper, this);
        }

        public      int             OnShow(int fShow)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Releases the hosted panel on close so that the slot counts as empty and Attach can reuse
        /// it.
        /// </summary>
        public      int             OnClose(ref uint pgrfSaveOptions)
        {
            try
            {
                SetContent(null);
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.UnhandledException(ex);
            }

            return VSConstants.S_OK;
        }
        public      int             OnDockableChange(int fDockable, int x, int y, int w, int h)
        {
            return VSConstants.S_OK;
        }
        public      int             OnMove(int x, int y, int w, int h)
        {
            return VSConstants.S_OK;
        }
        public      int             OnSize(int x, int y, int w, int h)
        {
            return VSConstants.S_OK;
        }
        public      void            SetContent(FrameworkElement content)
        {
            this.tabsContent.Content = content;
        }
        public      bool            IsEmpty()
        {
            return this.tabsContent.Content == null;
        }
        public      bool            IsEqual(FrameworkElement content)
        {
            return this.tabsContent.Content == content;
        }

        private Brush GetMainWindowBackground()
        {
            if (System.Windows.Application.Current != null)
            {
                var window = System.Windows.Application.Current.MainWindow;
                if (window != null)
                {
                    return window.Background;
                }
            }
            return null;
        }
        private UserControl tabsContent;
    }
}
