// Stand-in for the IDE's internal DTE window class (Microsoft.VisualStudio.Platform.WindowManagement.DTE): only the property TabGroupsService reads by reflection.
using Microsoft.VisualStudio.PlatformUI.Shell;

namespace Microsoft.VisualStudio.Platform.WindowManagement.DTE
{
    public class WindowBase
    {
        public ViewElement DockViewElement { get; set; }
    }
}
