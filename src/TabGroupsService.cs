/*
 * Connects the tab UI to Visual Studio's window-management model through ViewManager. Tab group
 * controls are resolved to ViewGroup objects through their data context. EnvDTE windows are
 * matched to view elements by reading each window's DockViewElement property through reflection.
 * GroupWindows combines both lookups to report which documents each group shows, ChangeGroup moves
 * a document's element into another group, and window profile changes are relayed to subscribers.
 */
using ITabsStudio2010Helper;
using Microsoft.VisualStudio.PlatformUI;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EnvDTE;
using Microsoft.VisualStudio.PlatformUI.Shell;
using Microsoft.VisualStudio.Platform.WindowManagement.DTE;
using System.Reflection;
using Window = EnvDTE.Window;

namespace FenreRix.TabsStudioE
{
    public class TabGroupsService: ITabGroupsService, STabGroupsService
    {
        /// <summary>
        /// Raised when the window profile is changing.
        /// </summary>
        public event System.EventHandler WindowProfileChanged;

        /// <summary>
        /// Subscribes to the singleton ViewManager's profile-change event for the lifetime of this
        /// instance.
        /// </summary>
        public TabGroupsService()
        {
            view_manager = ViewManager.Instance;
            view_manager.WindowProfileChanging += OnWindowProfileChanging;
        }

        /// <summary>
        /// Every group with a resolvable ViewGroup gets an entry, even one with no matching
        /// windows, while groups resolving to null are skipped. Only visible children that are
        /// Views and match a DTE window become WindowInfo entries.
        /// </summary>
        public                          List<GroupWithWindows> GroupWindows(List<FrameworkElement> groups, List<object> env_dte_windows)
        {
            List<GroupWithWindows> collection = new List<GroupWithWindows>();
            foreach (var group in groups)
            {
                var view_group = GetViewGroup(group);

                if (view_group == null)
                {
                    continue;
                }

                GroupWithWindows tuple = new GroupWithWindows();
                tuple.group = group;
                tuple.windows = new List<WindowInfo>();

                collection.Add(tuple);

                foreach (ViewElement x in view_group.Children)
                {
                    if (x.IsVisible)
                    {
                        // Each child scans all DTE windows and reflects on each one, so a group
                        // costs children times windows lookups.
                        var item = MatchWindow(x, env_dte_windows); 
                        if (item != null)
                        {
                            View view = x as View;
                            if (view != null)
                            {
                                WindowInfo new_tab = new WindowInfo();
                                new_tab.env_dte_window = item;
                                new_tab.focused = view.IsActive;
                                new_tab.selected = x.IsSelected;
                                new_tab.last_active_document = true;
                                new_tab.preview = DocumentGroup.GetIsPreviewView(view);
                                tuple.windows.Add(new_tab);
                            }
                         }
                    }
                }
            }
            return collection;
        }

        /// <summary>
        /// Little helper, get all the floating windows.
        /// </summary>
        public List<System.Windows.Window> GetFloatingWindows()
        {
            List<System.Windows.Window> windows = new List<System.Windows.Window>();
            // Copies into a new list, so callers can change the result without touching the
            // manager's collection.
            foreach (var w in view_manager.FloatingWindowManager.FloatingWindows)
            {
                windows.Add(w);
            }
            return windows;
        }

        /// <summary>
        /// Move a document between elements.
        /// </summary>
        /// <param name="env_dte_window">EnvDTE.WINDOW instance.</param>
        /// <param name="from_group">Tab control we are moving document from.</param>
        /// <param name="to_group">Tab control we are moving document to.</param>
        public void ChangeGroup(object env_dte_window, FrameworkElement from_group, FrameworkElement to_group)
        {
            var element = this.ViewElementFromVSWindow(env_dte_window as Window);
            if (element != null)
            {
                // Detach removes the element from its current parent before it is appended at the
                // end of the target group's children. A window with no view element stays where it
                // is.
                element.Detach();
                GetViewGroup(to_group).Children.Add(element);
            }
        }

        /// <summary>
        /// Given a view element find the matching windows element.
        /// </summary>
        private Window MatchWindow(ViewElement item, List<object> env_dte_windows)
        {
            foreach (var w in env_dte_windows)
            {
                // Compares by reference against the element found by reflection. Entries that are
                // not EnvDTE windows yield null and never match a child.
                if (ViewElementFromVSWindow(w as Window) == item)
                {
                    return w as Window;
                } 
            }
            return null;
        }

        private ViewElement ViewElementFromVSWindow(Window w)
        {
            WindowBase base_window = w as WindowBase;
            if (base_window == null)
            {
                return null;
            }

            // DockViewElement is read through reflection whether public or not. Each failed step,
            // from a non-WindowBase argument to a value that is not a ViewElement, yields null
            // instead of throwing.
            PropertyInfo info = base_window.GetType().GetProperty("DockViewElement", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if (info == null)
            {
                return null;
            }
            object dock_view_element = info.GetValue(base_window, null);
            if (dock_view_element == null)
            {
                return null;
            }
            if (!(dock_view_element is ViewElement))
            {
                return null;
            }
            return dock_view_element as ViewElement;
        }

        private ViewGroup GetViewGroup(FrameworkElement f)
        {
            // Tab controls carry their ViewGroup directly as data context. Other elements, such as
            // a tab panel, are expected three visual levels below a TabControl whose data context
            // is the group.
            if (f.DataContext is ViewGroup)
            {
                return f.DataContext as ViewGroup;
            }
            else
            {
                // data context of the tab panel is the view group
                return (VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(f))) as TabControl).DataContext as ViewGroup;
            }
        }

        private void OnWindowProfileChanging(object sender, EventArgs e)
        {
            // Passes ViewManager's sender and arguments through unchanged.
            if (WindowProfileChanged != null)
            {
                WindowProfileChanged(sender, e);
            }
        }

        /// <summary>
        /// Singleton captured at construction and used for floating windows and profile events.
        /// </summary>
        private ViewManager view_manager = null;
    }
}
