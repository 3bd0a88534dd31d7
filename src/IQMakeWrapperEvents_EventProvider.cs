/*
 * Bridges COM connection-point events to the two .NET events declared by
 * IQMakeWrapperEvents_Event. The constructor stores the COM object's connection-point container,
 * and the first handler added looks up the connection point for the events interface. Every add
 * creates its own sink helper, advises it and keeps it with its cookie in a list. Every remove
 * unadvises the first helper holding an equal delegate. Removing the last helper, calling Dispose
 * or finalization releases the connection point and clears the list, so a later add starts over;
 * all of these paths lock on the provider instance.
 */
namespace qmakewrapper1Lib {
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using IComConnectionPoint = System.Runtime.InteropServices.ComTypes.IConnectionPoint;
    using IComConnectionPointContainer = System.Runtime.InteropServices.ComTypes.IConnectionPointContainer;

    internal sealed class IQMakeWrapperEvents_EventProvider : IQMakeWrapperEvents_Event, IDisposable {
        /// <summary>
        /// Set once by the constructor and kept for the provider's life; only Init reads it, to
        /// look up the connection point.
        /// </summary>
        private IComConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per added handler; null until the first add and again after the
        /// last removal or a release.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means not connected; the add methods test it to decide whether Init must run first.
        /// </summary>
        private IComConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Looks up the connection point and starts an empty helper list; called only from the add
        /// methods, under the lock, when no connection point is held.
        /// </summary>
        private void Init() {
            // Identifies the COM events interface whose connection point is requested, built from
            // a fixed 16-byte array.
            Guid eventsInterfaceId = new Guid(new byte[] { 0xbf, 0x42, 100, 0xd5, 0x1c, 0xe7, 0x3d, 0x4b, 0xa5, 10, 0x29, 0x60, 210, 0x18, 0xf7, 0x2a });
            this.m_ConnectionPointContainer.FindConnectionPoint(ref eventsInterfaceId, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new ArrayList();
        }
        public void add_destroyed_1(IQMakeWrapperEvents_destroyed_1EventHandler value) {
            lock(this) {
                if (this.m_ConnectionPoint == null) {
                    this.Init();
                }
                IQMakeWrapperEvents_SinkHelper helper = new IQMakeWrapperEvents_SinkHelper();
                // Advise registers the helper with the COM source and writes the cookie that
                // Unadvise needs later, so the helper is advised before it is stored.
                this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                // Combining with the helper's still-null field yields just value, so each helper
                // carries exactly one handler.
                helper.m_destroyed_1Delegate = (IQMakeWrapperEvents_destroyed_1EventHandler) Delegate.Combine(helper.m_destroyed_1Delegate, value);
                this.m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// If nothing was ever added or no helper matches, the call does nothing.
        /// </summary>
        public void remove_destroyed_1(IQMakeWrapperEvents_destroyed_1EventHandler value) {
            lock(this) {
                if (this.m_aEventSinkHelpers != null) {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++) {
                        IQMakeWrapperEvents_SinkHelper helper = (IQMakeWrapperEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        // Helpers made for the other event leave this field null and are skipped;
                        // only the first equal match is removed, so a handler added twice needs
                        // two removals.
                        if ((helper.m_destroyed_1Delegate != null) && helper.m_destroyed_1Delegate.Equals(value)) {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // count was read before RemoveAt, so 1 means the removed helper was
                            // the last: with two helpers, the first removal keeps the connection
                            // and the second releases it.
                            if (count <= 1) {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            // Stopping here is needed because the list was shortened and count is
                            // now stale.
                            break;
                        }
                    }
                }
            }
        }

        public void add_customContextMenuRequested(IQMakeWrapperEvents_customContextMenuRequestedEventHandler value) {
            lock(this) {
                if (this.m_ConnectionPoint == null) {
                    this.Init();
                }
                IQMakeWrapperEvents_SinkHelper helper = new IQMakeWrapperEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_customContextMenuRequestedDelegate = (IQMakeWrapperEvents_customContextMenuRequestedEventHandler) Delegate.Combine(helper.m_customContextMenuRequestedDelegate, value);
                this.m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Mirrors remove_destroyed_1, matching on the customContextMenuRequested delegate field
        /// instead.
        /// </summary>
        public void remove_customContextMenuRequested(IQMakeWrapperEvents_customContextMenuRequestedEventHandler value) {
            lock(this) {
                if (this.m_aEventSinkHelpers != null) {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++) {
                        IQMakeWrapperEvents_SinkHelper helper = (IQMakeWrapperEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_customContextMenuRequestedDelegate != null) && helper.m_customContextMenuRequestedDelegate.Equals(value)) {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1) {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Explicit interface events route += and -= to the public add and remove methods.
        /// </summary>
        event IQMakeWrapperEvents_destroyed_1EventHandler IQMakeWrapperEvents_Event.destroyed_1 {
            add { this.add_destroyed_1(value); }
            remove { this.remove_destroyed_1(value); }
        }

        event IQMakeWrapperEvents_customContextMenuRequestedEventHandler IQMakeWrapperEvents_Event.customContextMenuRequested {
            add { this.add_customContextMenuRequested(value); }
            remove { this.remove_customContextMenuRequested(value); }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the object does not implement
        /// IConnectionPointContainer; no connection is made until a handler is added.
        /// </summary>
        public IQMakeWrapperEvents_EventProvider(object pContainerObject) {
            this.m_ConnectionPointContainer = (IComConnectionPointContainer) pContainerObject;
        }

        /// <summary>
        /// Runs only when Dispose was not called, since Dispose suppresses finalization.
        /// </summary>
        ~IQMakeWrapperEvents_EventProvider() {
            this.ReleaseConnections();
        }

        // Unadvises every sink helper and releases the connection point; clearing both fields
        // makes the next add call Init again.
        private void ReleaseConnections() {
            lock(this) {
                if (this.m_ConnectionPoint != null) {
                    foreach (IQMakeWrapperEvents_SinkHelper helper in this.m_aEventSinkHelpers) {
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
        }

        /// <summary>
        /// Calling it more than once does nothing further, because ReleaseConnections skips all
        /// work once the connection point is null.
        /// </summary>
        public void Dispose() {
            this.ReleaseConnections();
            GC.SuppressFinalize(this);
        }
    }
}
