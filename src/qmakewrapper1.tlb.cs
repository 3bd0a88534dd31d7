/*
 * Declares the COM interop surface for an ActiveX control, with no managed logic beyond event
 * forwarding. QMakeWrapperClass stands for the COM object: its extern members are dispatched to
 * that object through IDispatch under the DispIds shared with IQMakeWrapper, so window calls like
 * show or setWindowTitle and project queries like readFile or sourceFiles all run on the COM side.
 * Events travel the other way: the object calls IQMakeWrapperEvents by DispId, and
 * IQMakeWrapperEvents_SinkHelper implements that interface. The helper passes each callback to
 * whichever delegate field is set and keeps an advise cookie, while IQMakeWrapperEvents_Event
 * exposes the same callbacks as ordinary .NET events.
 */
namespace qmakewrapper1Lib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// QPoint structure.
    /// </summary>
    [GuidAttribute("3BE838A3-3FAC-BFC4-4C6C-37C44D030252")]
    [StructLayoutAttribute(LayoutKind.Sequential, Pack=4)]
    public struct QPoint
    {
        
        /// <summary>
        /// int x
        /// </summary>
        public int x;
        
        /// <summary>
        /// int y
        /// </summary>
        public int y;
    }


    /// <summary>
    /// QRect structure.
    /// </summary>
    [GuidAttribute("34030F30-E359-4FE6-AB82-39766F5D91EE")]
    [StructLayoutAttribute(LayoutKind.Sequential, Pack=4)]
    public struct QRect
    {
        
        /// <summary>
        /// int left
        /// </summary>
        public int left;
        
        /// <summary>
        /// int top
        /// </summary>
        public int top;
        
        /// <summary>
        /// int right
        /// </summary>
        public int right;
        
        /// <summary>
        /// int bottom
        /// </summary>
        public int bottom;
    }


    /// <summary>
    /// QSize structure.
    /// </summary>
    [GuidAttribute("CB5F84B3-29E5-491D-BA18-5472488EEFBA")]
    [StructLayoutAttribute(LayoutKind.Sequential, Pack=4)]
    public struct QSize
    {
        
        /// <summary>
        /// int width
        /// </summary>
        public int width;
        
        /// <summary>
        /// int height
        /// </summary>
        public int height;
    }

    /// <summary>
    /// QMakeWrapper interface: the coclass interface that callers create with new QMakeWrapper().
    /// </summary>
    [ComImport()]
    [GuidAttribute("3B12CAFA-2475-4696-A42C-A330A44C75CA")]
    [CoClassAttribute(typeof(qmakewrapper1Lib.QMakeWrapperClass))]
    public interface QMakeWrapper : qmakewrapper1Lib.IQMakeWrapper, qmakewrapper1Lib.IQMakeWrapperEvents_Event
    {
    }

    /// <summary>
    /// IQMakeWrapperEvents_Event interface: the events of IQMakeWrapperEvents. The runtime creates
    /// the provider named here for a control when a handler is added.
    /// </summary>
    [ComVisibleAttribute(false)]
    [ComEventInterfaceAttribute(typeof(qmakewrapper1Lib.IQMakeWrapperEvents), typeof(qmakewrapper1Lib.IQMakeWrapperEvents_EventProvider))]
    public interface IQMakeWrapperEvents_Event
    {
        
        // Events:
        event qmakewrapper1Lib.IQMakeWrapperEvents_destroyed_1EventHandler destroyed_1;
        
        /// <summary>
        /// Handlers receive the QPoint that the COM object passes with DispId 3, two 4-byte ints
        /// laid out sequentially, so the struct crosses the boundary as eight bytes.
        /// </summary>
        event qmakewrapper1Lib.IQMakeWrapperEvents_customContextMenuRequestedEventHandler customContextMenuRequested;
    }

    /// <summary>
    /// QMakeWrapper coclass.
    /// </summary>
    /// <guid>3DE52853-C379-41AC-8FB8-41FE8DEE6389</guid>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComSourceInterfacesAttribute("qmakewrapper1Lib.IQMakeWrapperEvents\0\0")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl | TypeLibTypeFlags.FAggregatable)]
    [ComImport()]
    [GuidAttribute("3DE52853-C379-41AC-8FB8-41FE8DEE6389")]
    public class QMakeWrapperClass : qmakewrapper1Lib.IQMakeWrapper, qmakewrapper1Lib.QMakeWrapper, qmakewrapper1Lib.IQMakeWrapperEvents_Event
    {
        
        // Methods:
        [DispIdAttribute(39)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void setEnabled([InAttribute()] bool p0);
        
        /// <summary>
        /// Each DispId here must equal the DispId of the same method in IQMakeWrapper, because
        /// calls are dispatched by number, not by name; changing one side alone sends the call to a
        /// different member.
        /// </summary>
        [DispIdAttribute(40)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void setDisabled([InAttribute()] bool p0);
        
        /// <summary>
        /// The bool crosses the dispatch boundary as a COM boolean, so only true or false reach the
        /// object.
        /// </summary>
        [DispIdAttribute(41)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void setWindowModified([InAttribute()] bool p0);
        
        /// <summary>
        /// MarshalAs BStr copies the managed string into a BSTR for the call; a null string arrives
        /// as a null BSTR rather than an empty one.
        /// </summary>
        [DispIdAttribute(42)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void setWindowTitle([InAttribute()] [MarshalAs(UnmanagedType.BStr)] string p0);
        
        /// <summary>
        /// The style sheet text is passed as a BSTR like the title; any parsing or rejection of it
        /// happens in the COM object.
        /// </summary>
        [DispIdAttribute(43)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void setStyleSheet([InAttribute()] [MarshalAs(UnmanagedType.BStr)] string p_styleSheet);
        
        [DispIdAttribute(44)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void setFocus();
        
        /// <summary>
        /// setVisible sits beside show and hide under its own DispId, so each of the three reaches
        /// the object as a separate dispatch call.
        /// </summary>
        [DispIdAttribute(45)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void setVisible([InAttribute()] bool p_visible);
        
        [DispIdAttribute(46)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void show();
        
        [DispIdAttribute(47)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void hide();
        
        /// <summary>
        /// Unlike hide, close returns a bool from the COM object, which callers can test to see the
        /// outcome of the request.
        /// </summary>
        [DispIdAttribute(48)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern bool close();
        
        [DispIdAttribute(49)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void raise();
        
        [DispIdAttribute(50)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void lower();
        
        /// <summary>
        /// The bool result of readFile is the only success signal this declaration offers for the
        /// file name passed in.
        /// </summary>
        [DispIdAttribute(51)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern bool readFile([InAttribute()] [MarshalAs(UnmanagedType.BStr)] string p_fileName);
        
        /// <summary>
        /// The directory string travels as a BSTR; nothing here checks that the path exists.
        /// </summary>
        [DispIdAttribute(52)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void setQtDir([InAttribute()] [MarshalAs(UnmanagedType.BStr)] string p0);
        
        /// <summary>
        /// The four file-list methods return managed string arrays built from what the COM object
        /// hands back, so each call yields its own array whose length depends on the object's
        /// current state.
        /// </summary>
        [DispIdAttribute(53)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern string[] sourceFiles();
        
        [DispIdAttribute(54)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern string[] headerFiles();
        
        [DispIdAttribute(55)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern string[] formFiles();
        
        [DispIdAttribute(56)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern string[] resourceFiles();
        
        /// <summary>
        /// isValid and isFlat take no arguments and only query state already held by the COM
        /// object.
        /// </summary>
        [DispIdAttribute(57)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern bool isValid();
        
        [DispIdAttribute(58)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern bool isFlat();
        
        // Events:
        public virtual extern event qmakewrapper1Lib.IQMakeWrapperEvents_destroyed_1EventHandler destroyed_1;
        
        /// <summary>
        /// Adding a handler to either event goes through the event provider named on
        /// IQMakeWrapperEvents_Event, not through a method of the COM object.
        /// </summary>
        public virtual extern event qmakewrapper1Lib.IQMakeWrapperEvents_customContextMenuRequestedEventHandler customContextMenuRequested;
    }


    /// <summary>
    /// Dispatch-only source interface: the COM object calls these members by DispId 2 and 3, so the
    /// sink helper's methods and the dispid notes on the two delegates have to agree with these
    /// numbers.
    /// </summary>
    [ComImport()]
    [GuidAttribute("D56442BF-E71C-4B3D-A50A-2960D218F72A")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable)]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IQMakeWrapperEvents
    {
        
        // Methods:
        [DispIdAttribute(2)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void destroyed_1();
        
        /// <summary>
        /// The point comes in by value, so a handler that changes its copy has no effect on the
        /// sender.
        /// </summary>
        [DispIdAttribute(3)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void customContextMenuRequested([InAttribute()] qmakewrapper1Lib.QPoint p_pos);
    }

    /// <summary>
    /// MousePointer enumeration.
    /// </summary>
    public enum MousePointer
    {
        
        /// <summary>
        /// Members carry implicit values counting up from 0, so ArrowCursor is 0 and BusyCursor is
        /// 16; inserting or reordering a member shifts every later value and breaks agreement with
        /// the numbers the control uses.
        /// </summary>
        ArrowCursor,
        
        UpArrowCursor,
        
        CrossCursor,
        
        WaitCursor,
        
        IBeamCursor,
        
        SizeVerCursor,
        
        SizeHorCursor,
        
        SizeBDiagCursor,
        
        SizeFDiagCursor,
        
        SizeAllCursor,
        
        BlankCursor,
        
        SplitVCursor,
        
        SplitHCursor,
        
        PointingHandCursor,
        
        ForbiddenCursor,
        
        WhatsThisCursor,
        
        BusyCursor,
    }


    /// <summary>
    /// FocusPolicy enumeration.
    /// </summary>
    public enum FocusPolicy
    {
        
        /// <summary>
        /// NoFocus, TabFocus and ClickFocus take the implicit values 0, 1 and 2.
        /// </summary>
        NoFocus,
        
        TabFocus,
        
        ClickFocus,
        
        /// <summary>
        /// 11 is 1011 in binary, which holds the bits of TabFocus (1) and ClickFocus (2) plus 8, so
        /// a test such as (value &amp; TabFocus) != 0 is true for StrongFocus.
        /// </summary>
        StrongFocus = 11,
        
        /// <summary>
        /// 15 is 1111 in binary, StrongFocus with the 4 bit added, so every bit test that matches
        /// StrongFocus also matches WheelFocus.
        /// </summary>
        WheelFocus = 15,
    }

    /// <summary>
    /// IQMakeWrapper interface.
    /// </summary>
    /// <guid>3B12CAFA-2475-4696-A42C-A330A44C75CA</guid>
    [ComImport()]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable)]
    [GuidAttribute("3B12CAFA-2475-4696-A42C-A330A44C75CA")]
    public interface IQMakeWrapper
    {
        
        // Methods:
        [DispIdAttribute(39)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void setEnabled([InAttribute()] bool p0);
        
        /// <summary>
        /// The interface members mirror the class members one for one, in the same order and with
        /// the same DispIds 39 to 58, because the class implements this interface and dispatch
        /// resolves by number.
        /// </summary>
        [DispIdAttribute(40)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void setDisabled([InAttribute()] bool p0);
        
        [DispIdAttribute(41)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void setWindowModified([InAttribute()] bool p0);
        
        [DispIdAttribute(42)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void setWindowTitle([InAttribute()] [MarshalAs(UnmanagedType.BStr)] string p0);
        
        [DispIdAttribute(43)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void setStyleSheet([InAttribute()] [MarshalAs(UnmanagedType.BStr)] string p_styleSheet);
        
        /// <summary>
        /// setFocus takes no argument, so the focus target is decided entirely by the COM object.
        /// </summary>
        [DispIdAttribute(44)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void setFocus();
        
        [DispIdAttribute(45)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void setVisible([InAttribute()] bool p_visible);
        
        [DispIdAttribute(46)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void show();
        
        [DispIdAttribute(47)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void hide();
        
        /// <summary>
        /// The bool return must stay in step with the class declaration; a mismatch in signature
        /// between the two would no longer satisfy the interface.
        /// </summary>
        [DispIdAttribute(48)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool close();
        
        [DispIdAttribute(49)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void raise();
        
        [DispIdAttribute(50)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void lower();
        
        /// <summary>
        /// The file name is passed as a BSTR, and the bool result is whatever the COM object
        /// reports back.
        /// </summary>
        [DispIdAttribute(51)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool readFile([InAttribute()] [MarshalAs(UnmanagedType.BStr)] string p_fileName);
        
        [DispIdAttribute(52)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void setQtDir([InAttribute()] [MarshalAs(UnmanagedType.BStr)] string p0);
        
        /// <summary>
        /// The array return types are fixed here; the class methods must return the same string[]
        /// type to implement the interface.
        /// </summary>
        [DispIdAttribute(53)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string[] sourceFiles();
        
        [DispIdAttribute(54)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string[] headerFiles();
        
        [DispIdAttribute(55)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string[] formFiles();
        
        [DispIdAttribute(56)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string[] resourceFiles();
        
        [DispIdAttribute(57)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool isValid();
        
        /// <summary>
        /// isFlat is the last member, under DispId 58, closing the 39 to 58 range shared with the
        /// class.
        /// </summary>
        [DispIdAttribute(58)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool isFlat();
    }
    /// <summary>
    /// IQMakeWrapperEvents_destroyed_1EventHandler delegate.
    /// </summary>
    /// <dispid>2</dispid>
    /// <remarks>
    /// <para>Signature:</para>
    /// <para>void destroyed_1()</para>
    /// </remarks>
    [ComVisibleAttribute(false)]
    public delegate void IQMakeWrapperEvents_destroyed_1EventHandler();


    /// <summary>
    /// IQMakeWrapperEvents_customContextMenuRequestedEventHandler delegate.
    /// </summary>
    /// <dispid>3</dispid>
    /// <remarks>
    /// <para>Signature:</para>
    /// <para>void customContextMenuRequested(qmakewrapper1Lib.QPoint p_pos)</para>
    /// </remarks>
    [ComVisibleAttribute(false)]
    public delegate void IQMakeWrapperEvents_customContextMenuRequestedEventHandler([InAttribute()] qmakewrapper1Lib.QPoint p_pos);

    /// <summary>
    /// IQMakeWrapperEvents_SinkHelper class.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FHidden)]
    public sealed class IQMakeWrapperEvents_SinkHelper : qmakewrapper1Lib.IQMakeWrapperEvents
    {
        
        /// <summary>
        /// Represents the method destroyed_1.
        /// </summary>
        public qmakewrapper1Lib.IQMakeWrapperEvents_destroyed_1EventHandler m_destroyed_1Delegate;
        
        /// <summary>
        /// Represents the method customContextMenuRequested.
        /// </summary>
        public qmakewrapper1Lib.IQMakeWrapperEvents_customContextMenuRequestedEventHandler m_customContextMenuRequestedDelegate;

        /// <summary>
        /// Represents the advise cookie for this helper.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Initializes a new instance of <see cref="IQMakeWrapperEvents_SinkHelper"/>.
        /// </summary>
        internal IQMakeWrapperEvents_SinkHelper()
        {
            // A cookie of 0 means no advise cookie has been stored yet; the field is public, so
            // the code that connects the sink writes the real cookie here.
            m_dwCookie = 0;
            // Both delegate fields start null, so a callback that arrives before a handler is
            // attached does nothing.
            m_destroyed_1Delegate = null;
            m_customContextMenuRequestedDelegate = null;
        }

        /// <summary>
        /// Calls a method associated with DispId 2.
        /// </summary>
        /// <remarks>
        /// Method declared on interface IQMakeWrapperEvents.
        /// </remarks>
        public void destroyed_1()
        {
            // The null check makes an event with no handlers a no-op instead of a
            // NullReferenceException thrown back into the COM caller.
            if (this.m_destroyed_1Delegate != null)
            {
                // Invoking the field runs every handler combined into the delegate, in the order
                // they were added; an exception from a handler leaves this method and goes back to
                // the COM side.
                this.m_destroyed_1Delegate();
            }
        }
        
        /// <summary>
        /// Calls a method associated with DispId 3.
        /// </summary>
        /// <remarks>
        /// Method declared on interface IQMakeWrapperEvents.
        /// </remarks>
        public void customContextMenuRequested(qmakewrapper1Lib.QPoint p_pos)
        {
            // As with destroyed_1, a null delegate means no subscriber, so the call is ignored.
            if (this.m_customContextMenuRequestedDelegate != null)
            {
                // The same QPoint value received from the COM object is handed to the handlers
                // without change.
                this.m_customContextMenuRequestedDelegate(p_pos);
            }
        }
    }
}
