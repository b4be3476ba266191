/*
 * Hosts the Visual Studio package and the services it offers. The package proffers three services
 * that CreateService builds lazily on first request, and it loads automatically in the background.
 * On main-thread initialization it builds the Controller that loads and connects the add-in, and
 * Dispose disconnects it. EnvDTEInteropService relays DTE window, document and command events as
 * simpler events. A MEF text-view listener requests one of the services, so opening an editor
 * brings the package in.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using Microsoft.VisualStudio.Shell.Interop;
using ITabsStudio2010Helper;
using EnvDTE;
using EnvDTE80;
using System.Threading;
using System.Threading.Tasks;
using ICommandBarButton = Microsoft.VisualStudio.CommandBars.CommandBarButton;
using Task = System.Threading.Tasks.Task;
using TabsStudioE = FenreRix.TabsStudioE;

namespace TabsStudioA
{
    /// <summary>
    /// Created by Package.CreateService for SEnvDTEInteropService. It raises each event after DTE
    /// raises the matching one, passing on no window or document arguments.
    /// </summary>
    public class EnvDTEInteropService : IEnvDTEInteropService, SEnvDTEInteropService
    {
        //
        // SERVICE CONSTRUCTION METHODS
        //
        private DTE2    dte = null;
        /// <summary>
        /// The events object and each event source are kept in fields because they are COM
        /// wrappers; if only locals held them they could be garbage-collected and the handlers
        /// would stop firing.
        /// </summary>
        private Events  events = null;
        private WindowEvents windowEvents = null;
        private DocumentEvents documentEvents = null;
        private CommandEvents commandEvents = null;
        public  event ITabsStudio2010Helper.EventHandler        WindowActivated = null;
        public  event ITabsStudio2010Helper.EventHandler        WindowClosing = null;
        public event ITabsStudio2010Helper.EventHandler        WindowCreated = null;
        public event ITabsStudio2010Helper.EventHandler        WindowMoved = null;
        public event ITabsStudio2010Helper.EventHandler        DocumentClosing = null;
        public event ITabsStudio2010Helper.CommandEventHandler CommandBeforeExecute = null;
        public event ITabsStudio2010Helper.CommandEventHandler CommandAfterExecute = null;

        /// <summary>
        /// Takes DTE from the provider and subscribes to its window, document and command events.
        /// </summary>
        public EnvDTEInteropService(IServiceProvider provider)
        {
            // Expects the provider to supply SDTE as a DTE2; otherwise dte is null and the next
            // line throws.
            dte = provider.GetService(typeof(SDTE)) as DTE2;
            events = dte.Events;
            windowEvents = events.get_WindowEvents();
            documentEvents = events.get_DocumentEvents();
            // The default filter arguments ask for the events of all commands.
            commandEvents = events.get_CommandEvents();
            windowEvents.WindowActivated += OnWindowActivated;
            windowEvents.WindowClosing += OnWindowClosing;
            windowEvents.WindowCreated += OnWindowCreated;
            windowEvents.WindowMoved += OnWindowMoved;
            documentEvents.DocumentClosing += OnDocumentClosing;
            commandEvents.BeforeExecute += OnCommandBeforeExecute;
            commandEvents.AfterExecute += OnCommandAfterExecute;
        }
        //
        // EVENT HANDLERS
        //
        private void OnCommandAfterExecute(string Guid, int ID, object CustomIn, object CustomOut)
        {
            // Only the command set GUID and ID are forwarded; custom input and output are dropped.
            this.CommandAfterExecute?.Invoke(Guid, ID);
        }
        private void OnCommandBeforeExecute(string Guid, int ID, object CustomIn, object CustomOut, ref bool CancelDefault)
        {
            // CancelDefault is never set, so subscribers observe commands but cannot cancel them.
            this.CommandBeforeExecute?.Invoke(Guid, ID);
        }
        private void OnDocumentClosing(Document Document)
        {
            DocumentClosing?.Invoke();
        }
        private void OnWindowMoved(Window Window, int Top, int Left, int Width, int Height)
        {
            // for some reason the event fires not only when tool windows change location
            // but also when documents are reordered, etc... but not when floating windows change location
            if (Window != null && Window.Type != vsWindowType.vsWindowTypeMainWindow)
            {
                WindowMoved?.Invoke();
            }
        }
        private void OnWindowCreated(Window Window)
        {
            WindowCreated?.Invoke();
        }
        private void OnWindowClosing(Window Window)
        {
            WindowClosing?.Invoke();
        }
        private void OnWindowActivated(Window GotFocus, Window LostFocus)
        {
            WindowActivated?.Invoke();
        }

        /// <summary>
        /// Given a WINDOW object, returns a HWND.
        /// </summary>
        /// <param name="window">An EnvDTE.WINDOW returned from another DTE method.</param>
        /// <returns>An HWND to use with platform invoke methods.</returns>
        public IntPtr WindowHWnd(object window)
        {
            // A direct cast, so an argument that is not an EnvDTE.Window throws
            // InvalidCastException.
            return ((EnvDTE.Window)window).HWnd;
        }
        public  object ButtonPicture(object button)
        {
            // Any other object becomes null through 'as', and reading Picture then throws.
            return (button as ICommandBarButton).Picture;
        }

    }

    /// <summary>
    /// Exported for every content type and interactive views only. It does no per-view work; what
    /// matters is its static constructor.
    /// </summary>
    [Export(typeof(IWpfTextViewCreationListener)),
    ContentType("any"),
    TextViewRole(PredefinedTextViewRoles.Interactive)]
    internal sealed class MefForPackageInitialization
        : IWpfTextViewCreationListener
    {
        static MefForPackageInitialization()
        {
            // Runs once, before the first instance is created. Requesting a service registered
            // through ProvideService makes the shell load the package that proffers it, so the
            // returned object is discarded.
            Package.GetGlobalService(typeof(STabWindowsService));
        }

        public void TextViewCreated(IWpfTextView textView)
        {
        }
    }

    /// <summary>
    /// Auto-loads in the background both with and without an open solution. Tool windows may have
    /// several instances and are transient, so the IDE does not restore them at the next start.
    /// </summary>
    [ProvideBindingPath()]
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [ProvideAutoLoad(VSConstants.UICONTEXT.SolutionExists_string, PackageAutoLoadFlags.BackgroundLoad)]
    [ProvideAutoLoad(VSConstants.UICONTEXT.NoSolution_string, PackageAutoLoadFlags.BackgroundLoad)]
    [ProvideToolWindow(typeof(TabsStudioE.TabsToolWindow), MultiInstances = true, Transient = true)]
    [ProvideService(typeof(STabGroupsService))]
    [ProvideService(typeof(STabWindowsService))]
    [ProvideService(typeof(SEnvDTEInteropService))]
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [Guid("6ec0120e-d035-4ad7-89d8-629a89f4e4b0")]
    public sealed class Package : AsyncPackage
    {
        /// <summary>
        /// Registered with promote set to true, so the services are proffered to the whole IDE,
        /// with CreateService building each one on first request.
        /// </summary>
        public Package()
        {
            try
            {
                ((IServiceContainer)this).AddService(typeof(STabGroupsService), CreateService, true);
                ((IServiceContainer)this).AddService(typeof(STabWindowsService), CreateService, true);
                ((IServiceContainer)this).AddService(typeof(SEnvDTEInteropService), CreateService, true);
            }
            catch (System.Exception ex)
            {
                TabsStudioE.ExceptionHandler.UnhandledException(ex);
            }
        }

        private object              CreateService(IServiceContainer container, Type serviceType)
        {
            try
            {
                // Only requests against this package's own container are served; any other
                // container gets null.
                if (container != this)
                {
                    return null;
                }
                if (typeof(STabGroupsService) == serviceType)
                {
                    return new TabsStudioE.TabGroupsService();
                }
                else if (typeof(STabWindowsService) == serviceType)
                {
                    // The window service needs the package to find and create its tool windows.
                    return new TabsStudioE.TabWindowsService(this);
                }
                else if (typeof(SEnvDTEInteropService) == serviceType)
                {
                    // Major version 17 and the others both get the local class, built for the
                    // one interop assembly the package is compiled against.
                    if (IsVS17())
                    {
                        return CreateVS17InteropService();
                    }
                    else
                    {
                        return new EnvDTEInteropService(this);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure is shown to the user, and the request yields null instead of an
                // exception.
                TabsStudioE.ExceptionHandler.UnhandledException(ex);
            }
            return null;
        }

        private bool IsVS17()
        {
            var dte = GetService(typeof(SDTE)) as DTE2;
            // A version such as "17.4" gives true, and "16.11" gives false.
            return dte.Version.StartsWith("17.");
        }

        private IEnvDTEInteropService CreateVS17InteropService()
        {
            return new EnvDTEInteropService(this);
        }

        protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
        {
            // The DTE, menu command service and tool window calls made while building the
            // Controller need the UI thread.
            await JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);

                    try
                    {
                        // Base initialization finishes before the Controller uses the package as
                        // its service provider.
                        base.Initialize();

                        // If anything here throws, controller stays null and Dispose skips Close.
                        controller = new TabsStudioE.Controller(this);
                    }
                    catch (System.Exception ex)
                    {
                        TabsStudioE.ExceptionHandler.UnhandledException(ex);
                    }

        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Managed cleanup runs only on explicit disposal. A null controller means
                // initialization did not finish or never ran.
                if (disposing)
                {
                    if (controller != null)
                    {
                        controller.Close();
                    }
                }
                // Exceptions from Close or from base disposal are swallowed so shutdown continues.
                base.Dispose(disposing);
            }
            catch(System.Exception)
            {
                // do nothing
            }
        }
        private TabsStudioE.Controller controller = null;
    }
    
}
