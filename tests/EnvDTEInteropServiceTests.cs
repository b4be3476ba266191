/*
 * Checks that EnvDTEInteropService subscribes to the DTE's window, document and command events,
 * which it reaches through the service provider, and re-raises each of them as its own event.
 * Window and document events come out without arguments, and command events carry only a GUID and
 * an ID. The mocks chain provider to DTE2 to Events to the event sources, and raising on the
 * source mocks drives the service's handlers. The list of seen names records both the order and
 * the count of forwarded events, and the test also reads a window handle through the service.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell.Interop;
using Moq;
using TabsStudioA;
using Xunit;

public class EnvDTEInteropServiceTests
{
    [Fact]
    public void ForwardsIdeEventsAndWindowHandles()
    {
        var windowEvents = new Mock<WindowEvents>();
        var documentEvents = new Mock<DocumentEvents>();
        var commandEvents = new Mock<CommandEvents>();
        var events = new Mock<Events>();
        // Moq returns these objects only for exactly these arguments, so the service must ask for
        // window and document events with a null filter and for command events with this GUID
        // string and ID, and any other request would get null.
        events.Setup(e => e.get_WindowEvents(null)).Returns(windowEvents.Object);
        events.Setup(e => e.get_DocumentEvents(null)).Returns(documentEvents.Object);
        events.Setup(e => e.get_CommandEvents("{00000000-0000-0000-0000-000000000000}", 0)).Returns(commandEvents.Object);
        var dte = new Mock<DTE2>();
        dte.Setup(d => d.Events).Returns(events.Object);
        var provider = new Mock<IServiceProvider>();
        provider.Setup(p => p.GetService(typeof(SDTE))).Returns(dte.Object);
        // No event is raised before construction ends, so the service must already be subscribed
        // once its constructor returns.
        var service = new EnvDTEInteropService(provider.Object);

        var seen = new List<string>();
        service.WindowCreated += () => seen.Add("created");
        service.WindowActivated += () => seen.Add("activated");
        service.WindowClosing += () => seen.Add("closing");
        service.WindowMoved += () => seen.Add("moved");
        service.DocumentClosing += () => seen.Add("document closing");
        service.CommandBeforeExecute += (guid, id) => seen.Add("before " + guid + " " + id);
        service.CommandAfterExecute += (guid, id) => seen.Add("after " + guid + " " + id);

        var mainWindow = new Mock<Window>();
        mainWindow.Setup(w => w.Type).Returns(vsWindowType.vsWindowTypeMainWindow);
        // Only Type is set up on the main window, while the document also answers HWnd with 42,
        // which is checked at the end.
        var document = new Mock<Window>();
        document.Setup(w => w.Type).Returns(vsWindowType.vsWindowTypeDocument);
        document.Setup(w => w.HWnd).Returns(new IntPtr(42));

        windowEvents.Raise(w => w.WindowCreated += null, document.Object);
        // Activation carries both the gained and the lost window, yet it must yield a single
        // argument-free "activated".
        windowEvents.Raise(w => w.WindowActivated += null, document.Object, mainWindow.Object);
        windowEvents.Raise(w => w.WindowClosing += null, document.Object);
        // A null document is still forwarded as "document closing".
        documentEvents.Raise(d => d.DocumentClosing += null, (Document)null);
        // Only the GUID string and the ID reach the handlers and the remaining command arguments
        // are dropped, giving "before {guid} 7".
        commandEvents.Raise(c => c.BeforeExecute += null, "{guid}", 7, null, null, false);
        commandEvents.Raise(c => c.AfterExecute += null, "{guid}", 8, null, null);
        // Three moves are raised here, for the main window, a null window and the document, but
        // the expected list holds a single "moved", so the service forwards only one of them.
        windowEvents.Raise(w => w.WindowMoved += null, mainWindow.Object, 0, 0, 1, 1);
        windowEvents.Raise(w => w.WindowMoved += null, (Window)null, 0, 0, 1, 1);
        windowEvents.Raise(w => w.WindowMoved += null, document.Object, 0, 0, 1, 1);

        Assert.Equal(new[] { "created", "activated", "closing", "document closing", "before {guid} 7", "after {guid} 8", "moved" }, seen);
        // WindowHWnd reads the handle from the DTE window, here the 42 set up on the document
        // mock.
        Assert.Equal(new IntPtr(42), service.WindowHWnd(document.Object));
    }
}
