/*
 * Checks that the controller registers menu commands for the add-in's command IDs, passes invoked
 * commands on to the TabsStudio add-in by name, and connects and disconnects it. It also checks
 * that AddInStub leaves Connected unchanged when the add-in's OnConnection throws. Lines the
 * add-in writes to standard output are captured and compared as the record of which calls arrived,
 * in what order and with which arguments.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using EnvDTE;
using EnvDTE80;
using Extensibility;
using FenreRix.TabsStudioE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Moq;
using Xunit;

public class ControllerTests
{
    /// <summary>
    /// Answers SDTE with a mock; everything else, the menu command service among it, comes from the real Package.
    /// </summary>
    class HostPackage : Package
    {
        /// <summary>
        /// Must be set before the Controller asks for it, since GetService hands back this field
        /// for SDTE, and left null it would answer null.
        /// </summary>
        public DTE2 dte;

        /// <summary>
        /// Package answers IServiceProvider calls through this method, so the cast to
        /// IServiceProvider in the test reaches this override as well.
        /// </summary>
        protected override object GetService(Type serviceType)
        {
            return serviceType == typeof(SDTE) ? dte : base.GetService(serviceType);
        }
    }

    /// <summary>
    /// Only Name is set up on the mock, and the names given here are what the expected Exec lines
    /// are built from.
    /// </summary>
    static Command NamedCommand(string name)
    {
        var command = new Mock<Command>();
        command.Setup(c => c.Name).Returns(name);
        return command.Object;
    }

    [Fact]
    public void StartsRunsCommandsAndShutsDownTheAddIn()
    {
        var commands = new Mock<Commands2>();
        // Worked case: ID 1000 yields "TabsStudio.Command1000", which the assertion expects as
        // "TabsStudio.Connect.Command1000", while "Other.Command1047" becomes
        // "TabsStudio.Connect.Other.Command1047", so a leading "TabsStudio." is not repeated.
        commands.Setup(c => c.Item(GuidList.guidTabsStudioECmdSetString, 1000)).Returns(NamedCommand("TabsStudio.Command1000"));
        commands.Setup(c => c.Item(GuidList.guidTabsStudioECmdSetString, 1047)).Returns(NamedCommand("Other.Command1047"));
        var dte = new Mock<DTE2>();
        dte.Setup(d => d.Commands).Returns(commands.Object);
        var host = new HostPackage { dte = dte.Object };
        var output = new StringWriter();
        var console = Console.Out;
        // Console is swapped for the writer so the add-in's lines can be compared, and the finally
        // block puts it back even when the controller or an assertion throws, keeping later tests'
        // output intact.
        Console.SetOut(output);
        try
        {
            var controller = new Controller(host);
            // The menu command service comes from the base Package lookup, not from the mock DTE.
            var menu = (IMenuCommandService)((IServiceProvider)host).GetService(typeof(IMenuCommandService));
            // ID 1048 must stay unregistered while 1000 and 1047 are registered, because
            // FindCommand returns null for an unknown ID and calling Invoke on that null would
            // throw.
            Assert.Null(menu.FindCommand(new CommandID(GuidList.guidTabsStudioECmdSet, 1048)));
            menu.FindCommand(new CommandID(GuidList.guidTabsStudioECmdSet, 1000)).Invoke();
            menu.FindCommand(new CommandID(GuidList.guidTabsStudioECmdSet, 1047)).Invoke();
            // Close must disconnect the add-in in host-shutdown mode, which produces the last
            // expected line.
            controller.Close();
        }
        finally
        {
            Console.SetOut(console);
        }
        // The first line shows the host package itself arriving as the first element of the custom
        // array, and RemoveEmptyEntries drops the empty piece after the final newline.
        Assert.Equal(new[]
        {
            "OnConnection ext_cm_Startup " + typeof(HostPackage).FullName,
            "Exec TabsStudio.Connect.Command1000",
            "Exec TabsStudio.Connect.Other.Command1047",
            "OnDisconnection ext_dm_HostShutdown",
        }, output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void ConnectedKeepsItsValueWhenOnConnectionThrows()
    {
        var addin = new Mock<IDTExtensibility2>();
        addin.Setup(a => a.OnConnection(It.IsAny<object>(), ext_ConnectMode.ext_cm_Startup, It.IsAny<object>(), ref It.Ref<Array>.IsAny))
            .Throws<InvalidOperationException>();
        // Only the add-in is supplied, and passing null for the other two arguments is enough here
        // because the test touches nothing but Connected.
        var stub = new AddInStub(null, addin.Object, null);
        // Setting Connected to true calls OnConnection in startup mode, and the exception must
        // pass through while Connected stays false, so the flag changes only after a connect
        // succeeds.
        Assert.Throws<InvalidOperationException>(() => stub.Connected = true);
        Assert.False(stub.Connected);
    }
}
