// Stand-in for the IDE's internal view manager (Microsoft.VisualStudio.PlatformUI.Shell): plain state, only the members TabGroupsService calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.VisualStudio.PlatformUI.Shell
{
    public class ViewManager
    {
        public static ViewManager Instance { get; } = new ViewManager();

        /// <summary>
        /// The IDE's view manager raises this event while switching window profiles, but nothing in
        /// this stub ever raises it.
        /// </summary>
        public event EventHandler WindowProfileChanging;

        public FloatingWindowManager FloatingWindowManager { get; } = new FloatingWindowManager();
    }

    public class FloatingWindowManager
    {
        public List<System.Windows.Window> FloatingWindows { get; } = new List<System.Windows.Window>();
    }

    public class ViewElement
    {
        public bool IsVisible { get; set; }
        public bool IsSelected { get; set; }
        public ViewGroup Parent { get; internal set; }

        /// <summary>
        /// Takes the element out of its group.
        /// </summary>
        public void Detach()
        {
            Parent?.Children.Remove(this);
        }
    }

    public class View : ViewElement
    {
        public bool IsActive { get; set; }
    }

    public class ViewGroup : ViewElement
    {
        public ViewGroup()
        {
            Children = new ViewElementCollection(this);
        }

        public ViewElementCollection Children { get; }
    }

    /// <summary>
    /// Children of a group; keeps each element's Parent in step.
    /// </summary>
    public class ViewElementCollection : Collection<ViewElement>
    {
        private readonly ViewGroup owner;

        public ViewElementCollection(ViewGroup owner_)
        {
            owner = owner_;
        }

        protected override void InsertItem(int index, ViewElement item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }
    }

    public class DocumentGroup : ViewGroup
    {
        private static readonly HashSet<View> previewViews = new HashSet<View>();

        public static bool GetIsPreviewView(View view)
        {
            return previewViews.Contains(view);
        }

        public static void SetIsPreviewView(View view, bool value)
        {
            if (value)
            {
                previewViews.Add(view);
            }
            else
            {
                previewViews.Remove(view);
            }
        }
    }
}
