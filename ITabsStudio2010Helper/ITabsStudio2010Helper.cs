using System;
using System.Collections.Generic;
using System.Windows;

namespace ITabsStudio2010Helper
{
    /// <summary>
    /// Argument-free notification raised to the add-in.
    /// </summary>
    public delegate void EventHandler();

    /// <summary>
    /// Command notification carrying the command GUID string and ID.
    /// </summary>
    public delegate void CommandEventHandler(string Guid, int ID);

    /// <summary>
    /// A tab group and the DTE windows shown as its tabs.
    /// </summary>
    public class GroupWithWindows
    {
        public FrameworkElement     group;
        public List<WindowInfo>     windows;
    }

    /// <summary>
    /// One tab: its DTE window and its state.
    /// </summary>
    public class WindowInfo
    {
        public object   env_dte_window;
        public bool     focused;
        public bool     selected;
        public bool     last_active_document;
        public bool     preview;
    }

    public interface STabGroupsService
    {
    }

    public interface STabWindowsService
    {
    }

    public interface SEnvDTEInteropService
    {
    }

    public interface ITabGroupsService
    {
        event System.EventHandler WindowProfileChanged;
        List<GroupWithWindows> GroupWindows(List<FrameworkElement> groups, List<object> env_dte_windows);
        List<Window> GetFloatingWindows();
        void ChangeGroup(object env_dte_window, FrameworkElement from_group, FrameworkElement to_group);
    }

    public interface ITabWindowsService
    {
        void Attach(FrameworkElement view);
        void Detach(FrameworkElement view);
        void DetachAll();
        void ShowAll();
    }

    public interface IEnvDTEInteropService
    {
        event EventHandler          WindowActivated;
        event EventHandler          WindowClosing;
        event EventHandler          WindowCreated;
        event EventHandler          WindowMoved;
        event EventHandler          DocumentClosing;
        event CommandEventHandler   CommandBeforeExecute;
        event CommandEventHandler   CommandAfterExecute;
        IntPtr WindowHWnd(object window);
        object ButtonPicture(object button);
    }
}
