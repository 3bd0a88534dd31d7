namespace Example {
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using qmakewrapper1Lib;

    /// <summary>
    /// Opens a qmake project through the QMakeWrapper control and prints what the control reports.
    /// Usage: Example.exe project.pro [qtDir]
    /// </summary>
    internal static class Program {
        private static int Main(string[] args) {
            if (args.Length < 1) {
                Console.Error.WriteLine("usage: Example.exe project.pro [qtDir]");
                return 2;
            }
            QMakeWrapper wrapper = new QMakeWrapper();
            if (args.Length > 1) {
                wrapper.setQtDir(args[1]);
            }
            Console.WriteLine("readFile: " + wrapper.readFile(args[0]));
            Console.WriteLine("isValid: " + wrapper.isValid());
            Console.WriteLine("isFlat: " + wrapper.isFlat());
            // Mono brings back no array from a COM method: it takes the SAFEARRAY's pointer for a
            // managed array, so the lists are read only where the runtime marshals them.
            if (Type.GetType("Mono.Runtime") != null) {
                Console.WriteLine("file lists: not read under Mono");
            } else {
                Console.WriteLine("sourceFiles: " + string.Join(" ", wrapper.sourceFiles()));
                Console.WriteLine("headerFiles: " + string.Join(" ", wrapper.headerFiles()));
                Console.WriteLine("formFiles: " + string.Join(" ", wrapper.formFiles()));
                Console.WriteLine("resourceFiles: " + string.Join(" ", wrapper.resourceFiles()));
            }
            wrapper.setWindowTitle(args[0]);
            wrapper.show();
            IQMakeWrapperEvents_Event events = EventsOf(wrapper);
            events.destroyed_1 += () => Console.WriteLine("event: destroyed_1");
            Console.WriteLine("close: " + wrapper.close());
            ((IDisposable) events).Dispose();
            return 0;
        }

        // Mono does not create the event provider named by ComEventInterface when a handler is
        // added on the control, as the .NET runtime does: this takes that step.
        private static IQMakeWrapperEvents_Event EventsOf(QMakeWrapper wrapper) {
            ComEventInterfaceAttribute attribute = (ComEventInterfaceAttribute) typeof(IQMakeWrapperEvents_Event).GetCustomAttributes(typeof(ComEventInterfaceAttribute), false)[0];
            return (IQMakeWrapperEvents_Event) Activator.CreateInstance(attribute.EventProvider, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { wrapper }, null);
        }
    }
}
