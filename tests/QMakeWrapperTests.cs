/*
 * Exercises the QMakeWrapper COM control under xUnit: reading a .pro file, receiving its events,
 * the add and remove rules of its event provider, and how window state gates context-menu events.
 * Each test makes its own control and gets events through EventsOf, so the order is control,
 * provider, handlers, show, then RightClick. Disposing the provider ends event delivery.
 */
namespace qmakewrapper1Lib.Tests {
    using System;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Xunit;

    // One class, so that no two tests run at once: the stand-in's right-click acts on the last
    // control made.
    public class QMakeWrapperTests {
        /// <summary>
        /// The tests expect this call to raise customContextMenuRequested on the shown control,
        /// carrying the same x and y it was given.
        /// </summary>
        [DllImport("ole32.dll")]
        private static extern void RightClick(int x, int y);

        // Mono does not create the event provider named by ComEventInterface when a handler is
        // added on the control, as the .NET runtime does: this takes that step.
        private static IQMakeWrapperEvents_Event EventsOf(QMakeWrapper wrapper) {
            // Index 0 assumes the interface carries the attribute; without one this throws instead
            // of returning null.
            ComEventInterfaceAttribute attribute = (ComEventInterfaceAttribute) typeof(IQMakeWrapperEvents_Event).GetCustomAttributes(typeof(ComEventInterfaceAttribute), false)[0];
            // NonPublic is included so a provider constructor that is not public is still found;
            // the control is its only argument.
            return (IQMakeWrapperEvents_Event) Activator.CreateInstance(attribute.EventProvider, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { wrapper }, null);
        }

        [Fact]
        public void OpenProject() {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pro");
            // The backslash-newline continues the CONFIG line, so flat belongs to CONFIG and
            // isFlat below depends on that continuation being read.
            File.WriteAllText(path, "TEMPLATE = app\nCONFIG += qt \\\n    flat\nSOURCES = main.cpp\n");
            QMakeWrapper wrapper = new QMakeWrapper();
            Assert.True(wrapper.readFile(path));
            Assert.True(wrapper.isValid());
            Assert.True(wrapper.isFlat());
            // A failed read also resets validity, as the next assert checks.
            Assert.False(wrapper.readFile(path + ".missing"));
            Assert.False(wrapper.isValid());
            File.Delete(path);
        }

        [Fact]
        public void ReceiveEvents() {
            QMakeWrapper wrapper = new QMakeWrapper();
            IQMakeWrapperEvents_Event events = EventsOf(wrapper);
            using ((IDisposable) events) {
                QPoint point = new QPoint();
                int destroyed = 0;
                events.customContextMenuRequested += p => point = p;
                events.destroyed_1 += () => destroyed++;
                wrapper.show();
                RightClick(12, 34);
                Assert.Equal(12, point.x);
                Assert.Equal(34, point.y);
                wrapper.close();
                // Closing the control raises destroyed_1 exactly once.
                Assert.Equal(1, destroyed);
            }
        }

        [Fact]
        public void ProviderRules() {
            QMakeWrapper wrapper = new QMakeWrapper();
            IQMakeWrapperEvents_Event events = EventsOf(wrapper);
            int clicks = 0, destroyed = 0;
            IQMakeWrapperEvents_customContextMenuRequestedEventHandler handler = p => clicks++;
            wrapper.show();
            using ((IDisposable) events) {
                // A removal of a handler never added does nothing, before any add or after.
                events.customContextMenuRequested -= handler;
                events.customContextMenuRequested += handler;
                // Adding the same delegate twice registers it twice, so one click later counts 2.
                events.customContextMenuRequested += handler;
                // A new lambda never equals any added delegate, so this removal and the next one
                // do nothing.
                events.destroyed_1 -= () => destroyed++;
                events.customContextMenuRequested -= p => clicks++;
                RightClick(1, 1);
                Assert.Equal(2, clicks);
                // Only the first equal delegate is removed.
                events.customContextMenuRequested -= handler;
                RightClick(1, 1);
                // One copy of handler is left, so the count goes from 2 to 3.
                Assert.Equal(3, clicks);
                events.customContextMenuRequested -= handler;
                RightClick(1, 1);
                // The second removal takes the last copy, so the click is not counted.
                Assert.Equal(3, clicks);
                // After the last removal, the next add connects again.
                events.customContextMenuRequested += handler;
                events.destroyed_1 += () => destroyed++;
                RightClick(1, 1);
                // Only the re-added handler fires: 3 + 1 = 4.
                Assert.Equal(4, clicks);
            }
            // Dispose released every connection.
            RightClick(1, 1);
            Assert.True(wrapper.close());
            Assert.Equal(4, clicks);
            // The destroyed_1 handler added inside the using block does not fire on close, because
            // Dispose came first.
            Assert.Equal(0, destroyed);
        }

        [Fact]
        public void DriveWindow() {
            QMakeWrapper wrapper = new QMakeWrapper();
            IQMakeWrapperEvents_Event events = EventsOf(wrapper);
            using ((IDisposable) events) {
                int clicks = 0;
                events.customContextMenuRequested += p => clicks++;
                wrapper.show();
                wrapper.setEnabled(false);
                RightClick(1, 1);
                wrapper.setEnabled(true);
                wrapper.setDisabled(true);
                RightClick(1, 1);
                wrapper.setDisabled(false);
                wrapper.hide();
                RightClick(1, 1);
                // Disabled, setDisabled(true) and hidden each block the event, so none of the
                // three clicks counts.
                Assert.Equal(0, clicks);
                wrapper.setEnabled(true);
                wrapper.show();
                RightClick(1, 1);
                Assert.Equal(1, clicks);
                Assert.True(wrapper.close());
                // A second close returns false.
                Assert.False(wrapper.close());
            }
        }
    }
}
