using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.ComponentModel.Design;
using System.Windows.Threading;

namespace FenreRix.TabsStudioE
{
    class VSServices
    {
        private Package package;
        private IServiceProvider serviceProvider;

        public VSServices(Package package_)
        {
            this.package = package_;
            this.serviceProvider = package;
        }

        public DTE2 GetDTE()
        {
            return serviceProvider.GetService(typeof(SDTE)) as DTE2;
        }

        // IMenuCommandService
        // https://docs.microsoft.com/en-us/dotnet/api/system.componentmodel.design.imenucommandservice
        /// <summary>
        /// Gets the menu command service of the package.
        /// </summary>
        /// <returns>The OleMenuCommandService, or null if it is not available.</returns>
        public OleMenuCommandService GetMenuCommandService()
        {
            // Returns null if the service exists but is not an OleMenuCommandService.
            return serviceProvider.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
        }
    }
}
