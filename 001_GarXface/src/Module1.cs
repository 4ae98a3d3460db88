/*
 * Declares the managed face of a mixed C++ module. It holds a long run of native entry points into
 * GarXface4 code that pass native objects as typed raw pointers, a few vcruntime, ucrtbase and
 * KERNEL32 imports, and the code that brings the module's native state up and down per process and
 * per application domain. Getters, setters, list Get/Insert/Back calls and Copy/Destroy pairs work
 * on pointers obtained from one another, often starting from the list and device pointers that the
 * Gps getters hand out. HandleGxExceptions turns an integer error code into a managed exception
 * and never returns normally. Load and unload run through InitializeLanguageSupport, Cleanup,
 * DomainUnload and _UninitializeDefaultDomain, which share AllDomains_Count and a set of flags
 * guarded by Interlocked calls. GCHandles kept in 8-byte slots let native structures refer to a
 * Gps object or to the current load-error message, and the exit-callback tables are set up under a
 * reference-counted lock.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using CrtImplementationDetails;

internal partial class Module1 : System.Object
{
    /// <summary>
    /// FixedAddressValueType makes the runtime keep this static value-type field at one address for
    /// its whole lifetime, so a native pointer taken to it stays valid while the garbage collector
    /// runs; each static field in this block carries the same attribute for that reason.
    /// </summary>
    [FixedAddressValueType]
    internal static System.Int32 CurrentDomain_Uninitialized;
    
    [FixedAddressValueType]
    internal static Progress CurrentDomain_InitializedNative;
    
    [FixedAddressValueType]
    internal static Progress CurrentDomain_InitializedPerAppDomain;
    
    [FixedAddressValueType]
    internal static System.Int32 CurrentDomain_Initialized;
    
    [FixedAddressValueType]
    internal static System.Boolean CurrentDomain_IsDefaultDomain;
    
    [FixedAddressValueType]
    internal static Progress CurrentDomain_InitializedVtables;
    
    [FixedAddressValueType]
    internal static Progress CurrentDomain_InitializedPerProcess;
    
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    
    [FixedAddressValueType]
    internal static unsafe void* _lock_handle;
    
    [FixedAddressValueType]
    internal static System.Int32 _lock_ref_count;
    
    [FixedAddressValueType]
    internal static UInt64 __exit_list_size_app_domain;
    
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;
    
    /// <summary>
    /// KERNEL32's DecodePointer reverses EncodePointer for the same process. The
    /// ReliabilityContract promises that the call won't corrupt state and will succeed, which lets
    /// it be called inside constrained execution regions such as those started with
    /// RuntimeHelpers.PrepareConstrainedRegions.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(
        System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, 
        System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* DecodePointer(
        void* _Ptr);
    
    /// <summary>
    /// KERNEL32's EncodePointer combines a pointer with a secret value for the process, so the
    /// stored form is not the raw address. Both _initatexit methods pass it the fresh block from
    /// Marshal.AllocHGlobal, and only DecodePointer in the same process turns the result back into
    /// a usable address.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(
        System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, 
        System.Runtime.ConstrainedExecution.Cer.Success)]
    public static extern unsafe void* EncodePointer(
        void* _Ptr);
    
    /// <summary>
    /// No DllImport here: MethodImplOptions.Unmanaged marks the body as native code inside this
    /// same module, and PreserveSig passes the signature through exactly as written, with no
    /// HRESULT-to-exception rewriting. The entry points below that lack DllImport carry the same
    /// pair. This getter returns a raw char pointer; nothing in the declaration copies it into a
    /// managed string, so the caller does the conversion and must not outlive the native object's
    /// storage.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_ComPortName_Name_get(
            GarXface4.ComPortName* p0);
    
    /// <summary>
    /// Takes a ComPortNameList pointer and returns a pointer typed as the list itself, unlike
    /// GarXface4_ComPortNameList_Get below, which takes an index and returns a single ComPortName.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.ComPortNameList* 
        GarXface4_ComPortNameList_Item_get(
            GarXface4.ComPortNameList* p0);
    
    /// <summary>
    /// Takes only the list pointer and returns nothing, so no result reports success or failure.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_ComPortNameList_Clear(
            GarXface4.ComPortNameList* p0);
    
    /// <summary>
    /// Has the same one-pointer signature as the Clear call above; the two differ only by entry
    /// point, so a caller has to choose the right one by name.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_ComPortNameList_Destroy(
            GarXface4.ComPortNameList* p0);
    
    /// <summary>
    /// The index crosses as UInt32. A managed int has to be converted first, and an Int32 of -1
    /// cast unchecked becomes 4294967295, so a negative index turns into a huge positive one
    /// instead of failing on the managed side.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.ComPortName* 
        GarXface4_ComPortNameList_Get(
            GarXface4.ComPortNameList* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// Returns the element count as UInt32. A loop such as for (uint i = 0; i &lt; count; i++) runs
    /// zero times on an empty list, while an expression like count - 1 on an empty list wraps to
    /// 4294967295.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_GxList_Count(
            GarXface4.GxList* p0);
    
    /// <summary>
    /// The two-argument delete has the shape of C++ sized deallocation, with the second argument
    /// giving the block's byte count as UInt64. C# picks between the two delete overloads by
    /// argument count.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        delete(
            void* p0, 
            System.UInt64 p1);
    /// <summary>
    /// One-argument delete that takes just the block pointer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        delete(
            void* p0);

    /// <summary>
    /// vcruntime's helper that copies the message data of one C++ exception object into another; in
    /// its signature the first argument is the source and the second the destination. SetLastError
    /// = true makes the runtime save the thread's last Win32 error right after the call, where
    /// Marshal.GetLastWin32Error can read it. Cdecl means the caller clears the arguments off the
    /// stack.
    /// </summary>
    [DllImport("vcruntime140.dll", EntryPoint = "__std_exception_copy", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void
        __std_exception_copy(
            __std_exception_data* p0, 
            __std_exception_data* p1);
    
    /// <summary>
    /// The @ prefix lets the C# keyword new serve as a method name. The argument is a byte count as
    /// UInt64 and the result a raw block; the delete overloads above are the matching release
    /// calls.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* 
        @new(
            System.UInt64 p0);
    
    /// <summary>
    /// One of two overloads named GarXface4_Route_Destroy: this one takes an untyped pointer plus a
    /// UInt64, and the other takes a Route pointer alone. Overload resolution picks between them by
    /// parameter list, so a call with a single Route pointer never lands here.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Route_Destroy(
            void* p0, 
            System.UInt64 p1);
    
    /// <summary>
    /// Releases the message storage that __std_exception_copy put into an exception data block; run
    /// it once for each block that was filled.
    /// </summary>
    [DllImport("vcruntime140.dll", EntryPoint = "__std_exception_destroy", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void
        __std_exception_destroy(
            __std_exception_data* p0);
    
    /// <summary>
    /// Takes two GxObject pointers and returns a GxObject pointer. The declaration alone does not
    /// show which argument receives the assignment.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.GxObject* 
        GarXface4_GxObject_GxAssign(
            GarXface4.GxObject* p0,
            GarXface4.GxObject* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Course* 
        GarXface4_Course_operator_n2d_(
            GarXface4.Course* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Course_CopyFrom(
            GarXface4.Course* p0);
    
    /// <summary>
    /// Unlike most Destroy entry points here, this one takes a UInt32 as well as the Course
    /// pointer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Course_Destroy(
            GarXface4.Course* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// Point count as UInt32; the loop pattern shown for GarXface4_GxList_Count applies here too.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_Course_CoursePointCount(
            GarXface4.Course* p0);
    
    /// <summary>
    /// A string crosses as a raw SByte pointer. The runtime does no marshaling for pointer
    /// parameters, so the caller must provide a narrow-character buffer (for example from
    /// Marshal.StringToHGlobalAnsi) and keep it allocated and unmoved until the call returns.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Course_Name_set(
            GarXface4.Course* p0, 
            SByte* p1);
    
    /// <summary>
    /// Returns the course name as a raw SByte pointer; new System.String(sbyte*) is one way to read
    /// it, and it expects a terminating zero byte.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_Course_Name_get(
            GarXface4.Course* p0);

    /// <summary>
    /// Waypoint count for a course as UInt32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_Course_WaypointCount(
            GarXface4.Course* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.CourseLimits* 
        GarXface4_CourseLimits_operator_n2d_(
            GarXface4.CourseLimits* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_CourseLimits_CopyFrom(
            GarXface4.CourseLimits* p0);
    
    /// <summary>
    /// Reads a device limit as UInt32; a CourseLimits pointer is expected.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_CourseLimits_MaxCourses_get(
            GarXface4.CourseLimits* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_CourseLimits_MaxCoursePoints_get(
            GarXface4.CourseLimits* p0);
    
    /// <summary>
    /// Same UInt32 shape as the MaxCourses and MaxCoursePoints getters.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_CourseLimits_MaxCourseLaps_get(
            GarXface4.CourseLimits* p0);
    
    /// <summary>
    /// Its name carries GpsDeviceLimits, but the parameter is a CourseLimits pointer, so it is
    /// called with the same object the three CourseLimits getters above take.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_GpsDeviceLimits_MaxCourseNameLength_get(
            GarXface4.CourseLimits* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.CoursePoint* 
        GarXface4_CoursePoint_operator_n2d_(
            GarXface4.CoursePoint* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_CoursePoint_CopyFrom(
            GarXface4.CoursePoint* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_CoursePoint_Name_set(
            GarXface4.CoursePoint* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_CoursePoint_Name_get(
            GarXface4.CoursePoint* p0);
    
    /// <summary>
    /// Time on a course point is a UInt32 here, while the waypoint time at
    /// GarXface4_Waypoint_Time_get crosses as a string pointer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_CoursePoint_Time_get(
            GarXface4.CoursePoint* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_CoursePoint_Time_set(
            GarXface4.CoursePoint* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// Returns UInt32 and takes only the course point; the setter below takes the same UInt32 back.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_CoursePoint_Position_get(
            GarXface4.CoursePoint* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_CoursePoint_Position_set(
            GarXface4.CoursePoint* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// An enum crosses as its underlying integer, so the member values of CoursePointTypes must
    /// match the native numbering exactly; a native value with no named member still arrives and
    /// simply shows as a number.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.CoursePoint.CoursePointTypes 
        GarXface4_CoursePoint_Type_get(
            GarXface4.CoursePoint* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_CoursePoint_Type_set(
            GarXface4.CoursePoint* p0, 
            GarXface4.CoursePoint.CoursePointTypes p1);
    
    /// <summary>
    /// Takes the list and an element pointer and returns an element pointer. The Back functions for
    /// the other list types below have the same three-pointer shape.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.CoursePoint* 
        GarXface4_CoursePointList_Back(
            GarXface4.CoursePointList* p0, 
            GarXface4.CoursePoint* p1);
    
    /// <summary>
    /// List, UInt32 position, element: the position converts from managed int the same way as the
    /// index of GarXface4_ComPortNameList_Get.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.CoursePoint* 
        GarXface4_CoursePointList_Insert(
            GarXface4.CoursePointList* p0, 
            System.UInt32 p1, 
            GarXface4.CoursePoint* p2);
    
    /// <summary>
    /// Indexed read that returns a pointer into the list; the pointer is only as good as the list
    /// that owns it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.CoursePoint* 
        GarXface4_CoursePointList_Get(
            GarXface4.CoursePointList* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// CourseList counterpart of the point-list Back call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Course* 
        GarXface4_CourseList_Back(
            GarXface4.CourseList* p0, 
            GarXface4.Course* p1);
    
    /// <summary>
    /// Inserts a Course at a UInt32 position.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Course* 
        GarXface4_CourseList_Insert(
            GarXface4.CourseList* p0, 
            System.UInt32 p1, 
            GarXface4.Course* p2);
    
    /// <summary>
    /// Indexed read of a Course pointer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Course* 
        GarXface4_CourseList_Get(
            GarXface4.CourseList* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// Removes by UInt32 index through the GxList base type. Any list type must be passed here as a
    /// GxList pointer, which in C# needs an explicit pointer cast.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_GxList_Remove(
            GarXface4.GxList* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// Clears a list through the GxList base type; like GarXface4_GxList_Count and Remove, it takes
    /// GxList rather than a concrete list type.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_GxList_Clear(
            GarXface4.GxList* p0);
    /// <summary>
    /// Asks vcruntime how large a buffer __CxxRegisterExceptionObject and
    /// __CxxUnregisterExceptionObject expect for the exception bookkeeping they store.
    /// </summary>
    [DllImport("vcruntime140.dll", EntryPoint = "__CxxQueryExceptionSize", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern Int32 
        __CxxQueryExceptionSize();

    /// <summary>
    /// Raises a C++ exception from an object pointer and its throw description; it doesn't return
    /// to the caller in the normal way.
    /// </summary>
    [DllImport("vcruntime140.dll", EntryPoint = "_CxxThrowException", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void
        _CxxThrowException(
            void* p0, 
            _s__ThrowInfo* p1);
    
    /// <summary>
    /// Returns nonzero when the exception in flight is a rethrow of the one being handled.
    /// </summary>
    [DllImport("vcruntime140.dll", EntryPoint = "__CxxDetectRethrow", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Int32
        __CxxDetectRethrow(
            void* p0);
    
    /// <summary>
    /// Undoes __CxxRegisterExceptionObject for the given storage; the Int32 tells it whether the
    /// exit is part of a rethrow.
    /// </summary>
    [DllImport("vcruntime140.dll", EntryPoint = "__CxxUnregisterExceptionObject", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void
        __CxxUnregisterExceptionObject(
            void* p0, 
            Int32 p1);
    
    /// <summary>
    /// vcruntime filter that decides whether a C++ catch clause matches the exception in flight,
    /// and returns the verdict as an Int32 for an exception filter.
    /// </summary>
    [DllImport("vcruntime140.dll", EntryPoint = "__CxxExceptionFilter", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Int32
        __CxxExceptionFilter(
            void* p0, 
            void* p1, 
            Int32 p2, 
            void* p3);

    /// <summary>
    /// Distance for a lap crosses as a signed Int32; values above 2147483647 cannot be represented.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_LapData_DistanceCovered_get(
            GarXface4.LapData* p0);
    
    /// <summary>
    /// Setter taking the same Int32 the getter above returns.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_LapData_DistanceCovered_set(
            GarXface4.LapData* p0, 
            System.Int32 p1);
    
    /// <summary>
    /// Duration as a signed Int32, unlike StartTime and TotalTime, which are UInt32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_LapData_Duration_get(
            GarXface4.LapData* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_LapData_Duration_set(
            GarXface4.LapData* p0, 
            System.Int32 p1);
    
    /// <summary>
    /// Single is a 32-bit float, about seven significant decimal digits.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_LapData_FastestSpeed_get(
            GarXface4.LapData* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_LapData_FastestSpeed_set(
            GarXface4.LapData* p0, 
            Single p1);
    
    /// <summary>
    /// Returns a pointer to a position held by the lap; the SemicirclePosition getters further down
    /// read its fields.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.SemicirclePosition* 
        GarXface4_LapData_BeginLocation_get(
            GarXface4.LapData* p0);
    /// <summary>
    /// End-of-lap counterpart of BeginLocation_get, with the same return type.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.SemicirclePosition* 
        GarXface4_LapData_EndLocation_get(
            GarXface4.LapData* p0);
    /// <summary>
    /// Heart-rate values cross as Int32 here, while the RunData heart-rate setters take UInt32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_LapData_AvgHeartRate_get(
            GarXface4.LapData* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_LapData_AvgHeartRate_set(
            GarXface4.LapData* p0, 
            System.Int32 p1);
    
    /// <summary>
    /// Int32 getter; its setter comes after the Cadence getter, and declaration order has no effect
    /// on binding.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_LapData_MaxHeartRate_get(
            GarXface4.LapData* p0);
    
    /// <summary>
    /// Cadence as Int32, read from the lap.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_LapData_Cadence_get(
            GarXface4.LapData* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_LapData_MaxHeartRate_set(
            GarXface4.LapData* p0, 
            System.Int32 p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_LapData_Cadence_set(
            GarXface4.LapData* p0, 
            System.Int32 p1);
    
    /// <summary>
    /// Average speed as a 32-bit float.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_LapData_AvgSpeed_get(
            GarXface4.LapData* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_LapData_AvgSpeed_set(
            GarXface4.LapData* p0, 
            Single p1);
    
    /// <summary>
    /// Start time as UInt32, from 0 to 4294967295; a value above 2147483647 turns negative if cast
    /// to int.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_LapData_StartTime_get(
            GarXface4.LapData* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_LapData_StartTime_set(
            GarXface4.LapData* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// Total time as UInt32, paired with the setter below.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_LapData_TotalTime_get(
            GarXface4.LapData* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_LapData_TotalTime_set(
            GarXface4.LapData* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// Enum-typed getter; as with CoursePointTypes, the member values of IntensityTypes must line
    /// up with the native values.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.LapData.IntensityTypes 
        GarXface4_LapData_IntensityType_get(
            GarXface4.LapData* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_LapData_IntensityType_set(
            GarXface4.LapData* p0, 
            GarXface4.LapData.IntensityTypes p1);
    
    /// <summary>
    /// Calories for a lap as Int32; the RunData calorie accessors use UInt32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_LapData_Calories_get(
            GarXface4.LapData* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_LapData_Calories_set(
            GarXface4.LapData* p0, 
            System.Int32 p1);
    
    /// <summary>
    /// Track index as Int32, so a negative value can be represented on this side.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_LapData_TrackIndex_get(
            GarXface4.LapData* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_LapData_TrackIndex_set(
            GarXface4.LapData* p0, 
            System.Int32 p1);
    
    /// <summary>
    /// Returns the lap's trigger method as a TriggerMethods enum value.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.LapData.TriggerMethods 
        GarXface4_LapData_TriggerMethod_get(
            GarXface4.LapData* p0);
    
    /// <summary>
    /// WaypointList version of the Back call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Waypoint* 
        GarXface4_WaypointList_Back(
            GarXface4.WaypointList* p0, 
            GarXface4.Waypoint* p1);
    
    /// <summary>
    /// Inserts a Waypoint at a UInt32 position.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Waypoint* 
        GarXface4_WaypointList_Insert(
            GarXface4.WaypointList* p0, 
            System.UInt32 p1, 
            GarXface4.Waypoint* p2);
    
    /// <summary>
    /// Indexed Waypoint read.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Waypoint* 
        GarXface4_WaypointList_Get(
            GarXface4.WaypointList* p0, 
            System.UInt32 p1);
    /// <summary>
    /// MarshalAs(UnmanagedType.U1) fixes the bool at one byte, the size of a C++ bool. Without it
    /// the default bool marshaling is the 4-byte Win32 BOOL, and the two sides would disagree on
    /// the width.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Trackpoint_SetNewTrackSegment(
            GarXface4.Trackpoint* p0, 
            [MarshalAs(UnmanagedType.U1)] System.Boolean p1);
    
    /// <summary>
    /// The return attribute applies the same one-byte rule to the result, so only the low byte of
    /// the native return value is read as the bool.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe System.Boolean 
        GarXface4_Trackpoint_SetNewTrackSegment_get(
            GarXface4.Trackpoint* p0);
    
    /// <summary>
    /// Altitude of a track point as a 32-bit float.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_Trackpoint_Altitude_get(
            GarXface4.Trackpoint* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Trackpoint_Altitude_set(
            GarXface4.Trackpoint* p0, 
            Single p1);
    
    /// <summary>
    /// A one-byte bool result, marshaled like the SetNewTrackSegment getter.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe System.Boolean 
        GarXface4_Trackpoint_HasDistance_get(
            GarXface4.Trackpoint* p0);
    
    /// <summary>
    /// Distance as Single, next to the HasDistance flag above.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_Trackpoint_Distance_get(
            GarXface4.Trackpoint* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Trackpoint_Distance_set(
            GarXface4.Trackpoint* p0, 
            Single p1);
    
    /// <summary>
    /// Heart rate per track point as Int32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Trackpoint_HeartRate_get(
            GarXface4.Trackpoint* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Trackpoint_HeartRate_set(
            GarXface4.Trackpoint* p0, 
            System.Int32 p1);
    
    /// <summary>
    /// Speed per track point is an Int32 here, while lap speeds are Single.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Trackpoint_Speed_get(
            GarXface4.Trackpoint* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Trackpoint_Speed_set(
            GarXface4.Trackpoint* p0, 
            System.Int32 p1);
    
    /// <summary>
    /// Takes two Trackpoint pointers and returns one, unlike the one-argument Course and
    /// CourseLimits calls of the same name pattern.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Trackpoint* 
        GarXface4_Trackpoint_operator_n2d_(
            GarXface4.Trackpoint* p0, 
            GarXface4.Trackpoint* p1);
    
    /// <summary>
    /// Latitude in degrees as a 64-bit Double.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Double 
        GarXface4_Position_LatitudeInDegrees_get(
            GarXface4.Position* p0);
    
    /// <summary>
    /// Longitude in degrees, also Double.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Double 
        GarXface4_Position_LongitudeInDegrees_get(
            GarXface4.Position* p0);
    
    /// <summary>
    /// RouteList version of the Back call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Route* 
        GarXface4_RouteList_Back(
            GarXface4.RouteList* p0, 
            GarXface4.Route* p1);
    
    /// <summary>
    /// Inserts a Route at a UInt32 position.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Route* 
        GarXface4_RouteList_Insert(
            GarXface4.RouteList* p0, 
            System.UInt32 p1, 
            GarXface4.Route* p2);
    
    /// <summary>
    /// Indexed Route read.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Route* 
        GarXface4_RouteList_Get(
            GarXface4.RouteList* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// Returns the Gps object's waypoint list; the pointer is typed for GarXface4_WaypointList_Get,
    /// Insert and Back above.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.WaypointList* 
        GarXface4_Gps_Waypoints_get(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// The WaypointCategoryList pointer returned here is what the WaypointCategoryList Get, Insert
    /// and Back calls take.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.WaypointCategoryList* 
        GarXface4_Gps_WaypointCategories_get(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// The RouteList pointer it returns feeds GarXface4_RouteList_Get and the other RouteList
    /// calls.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.RouteList* 
        GarXface4_Gps_Routes_get(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// Returns the TrackLogList that GarXface4_TrackLogList_Get indexes.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.TrackLogList* 
        GarXface4_Gps_TrackLogs_get(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// One-byte bool result, read as described for the Trackpoint getter.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe System.Boolean 
        GarXface4_Gps_IsDeviceOpen_get(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// The ProductData pointer it returns is what the ProductData getters further down take.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.ProductData* 
        GarXface4_Gps_Device_get(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// Its Position result is the type GarXface4_Position_LatitudeInDegrees_get and
    /// LongitudeInDegrees_get read.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Position* 
        GarXface4_Gps_HomeLocation_get(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// The return type is GarXface4.DateTime, not System.DateTime; the full name keeps it apart
    /// from the System type brought in by using System.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.DateTime* 
        GarXface4_Gps_DateTime_get(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// Its PVTdata pointer feeds the PVTdata getters further down.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.PVTdata* 
        GarXface4_Gps_PVTvalues_get(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// Offset as UInt32 from the Gps object.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_Gps_GPStimeOffset_get(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// Takes a one-byte bool switch and returns an Int32 status, like the transfer calls near the
    /// end of the list.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_SetNativeLogging(
            GarXface4.Gps* p0, 
            [MarshalAs(UnmanagedType.U1)] System.Boolean p1);
    
    /// <summary>
    /// Same bool-in, Int32-out shape as SetNativeLogging.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_SetDefaultDateMode(
            GarXface4.Gps* p0, 
            [MarshalAs(UnmanagedType.U1)] System.Boolean p1);
    /// <summary>
    /// Its LapDataList pointer feeds GarXface4_LapDataList_Get, Insert and Back.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.LapDataList* 
        GarXface4_Gps_Laps_get(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// Returns a FitnessUserProfile pointer, the type the FitnessUserProfile getters and setters
    /// take.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.FitnessUserProfile* 
        GarXface4_Gps_FitnessUserProfile_get(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// Its RunDataList pointer is what GarXface4_RunDataList_Get indexes.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.RunDataList* 
        GarXface4_Gps_Runs_get(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// Returns the FlightBookRecordList for the FlightBookRecordList calls below.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.FlightBookRecordList* 
        GarXface4_Gps_FlightBooks_get(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// RunDataList version of the Back call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.RunData* 
        GarXface4_RunDataList_Back(
            GarXface4.RunDataList* p0, 
            GarXface4.RunData* p1);
    
    /// <summary>
    /// Inserts a RunData at a UInt32 position.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.RunData* 
        GarXface4_RunDataList_Insert(
            GarXface4.RunDataList* p0, 
            System.UInt32 p1, 
            GarXface4.RunData* p2);
    
    /// <summary>
    /// Indexed RunData read.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.RunData* 
        GarXface4_RunDataList_Get(
            GarXface4.RunDataList* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// WaypointCategoryList version of the Back call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.WaypointCategory* 
        GarXface4_WaypointCategoryList_Back(
            GarXface4.WaypointCategoryList* p0, 
            GarXface4.WaypointCategory* p1);
    
    /// <summary>
    /// Inserts a WaypointCategory at a UInt32 position.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.WaypointCategory* 
        GarXface4_WaypointCategoryList_Insert(
            GarXface4.WaypointCategoryList* p0, 
            System.UInt32 p1, 
            GarXface4.WaypointCategory* p2);
    
    /// <summary>
    /// Indexed WaypointCategory read.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.WaypointCategory* 
        GarXface4_WaypointCategoryList_Get(
            GarXface4.WaypointCategoryList* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// TrackLogList version of the Back call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.TrackLog* 
        GarXface4_TrackLogList_Back(
            GarXface4.TrackLogList* p0, 
            GarXface4.TrackLog* p1);
    
    /// <summary>
    /// Inserts a TrackLog at a UInt32 position.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.TrackLog* 
        GarXface4_TrackLogList_Insert(
            GarXface4.TrackLogList* p0, 
            System.UInt32 p1, 
            GarXface4.TrackLog* p2);
    
    /// <summary>
    /// Indexed TrackLog read; the TrackLog accessors further down take the pointer it returns.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.TrackLog* 
        GarXface4_TrackLogList_Get(
            GarXface4.TrackLogList* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// FlightBookRecordList version of the Back call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.FlightBookRecord* 
        GarXface4_FlightBookRecordList_Back(
            GarXface4.FlightBookRecordList* p0, 
            GarXface4.FlightBookRecord* p1);
    
    /// <summary>
    /// Inserts a FlightBookRecord at a UInt32 position.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.FlightBookRecord* 
        GarXface4_FlightBookRecordList_Insert(
            GarXface4.FlightBookRecordList* p0, 
            System.UInt32 p1, 
            GarXface4.FlightBookRecord* p2);
    
    /// <summary>
    /// Indexed FlightBookRecord read.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.FlightBookRecord* 
        GarXface4_FlightBookRecordList_Get(
            GarXface4.FlightBookRecordList* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// The code comes back as UInt32 while HandleGxExceptions takes int, so passing it there needs
    /// an explicit cast; codes such as 0x300 (768) keep their value through it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_Exceptions_GxException_Code_get(
            GarXface4.Exceptions.GxException* p0);
    
    /// <summary>
    /// Calories on a RunData are UInt32, unlike the Int32 on LapData.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_Calories_set(
            GarXface4.RunData* p0, 
            System.UInt32 p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_MaxHeartRate_set(
            GarXface4.RunData* p0, 
            System.UInt32 p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_AvgHeartRate_set(
            GarXface4.RunData* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// Passes a SportTypes enum value as its underlying integer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_Sport_set(
            GarXface4.RunData* p0, 
            GarXface4.RunData.SportTypes p1);
    
    /// <summary>
    /// Enum-typed setter matched by GarXface4_RunData_ProgramType_get below.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_ProgramType_set(
            GarXface4.RunData* p0, 
            GarXface4.RunData.ProgramTypes p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.RunData.ProgramTypes 
        GarXface4_RunData_ProgramType_get(
            GarXface4.RunData* p0);
    
    /// <summary>
    /// MultiSportTypes setter; its getter follows.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_MultiSport_set(
            GarXface4.RunData* p0, 
            GarXface4.RunData.MultiSportTypes p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.RunData.MultiSportTypes 
        GarXface4_RunData_MultiSport_get(
            GarXface4.RunData* p0);
    
    /// <summary>
    /// UInt32 setter; GarXface4_RunData_CloseAltimeterCount_get reads the value back.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_CloseAltimeterCount_set(
            GarXface4.RunData* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// Total ascent as a 32-bit float.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_TotalAscent_set(
            GarXface4.RunData* p0, 
            Single p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_RunData_DoubleDisplay_TrainingCenterDatabaseTime_get(
            GarXface4.RunData* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_RunData_DefaultActivityType_get(
            GarXface4.RunData* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_RunData_CloseAltimeterCount_get(
            GarXface4.RunData* p0);
    
    /// <summary>
    /// Duration on a RunData is UInt32, while LapData duration is Int32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_RunData_Duration_get(
            GarXface4.RunData* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_RunData_TotalAscent_get(
            GarXface4.RunData* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.RunData.SportTypes 
        GarXface4_RunData_Sport_get(
            GarXface4.RunData* p0);
    
    /// <summary>
    /// Max speed crosses as UInt32 on a RunData, unlike the Single speeds on LapData.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_MaxSpeed_set(
            GarXface4.RunData* p0, 
            System.UInt32 p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_MaxAltitude_set(
            GarXface4.RunData* p0, 
            Single p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_RunData_Calories_get(
            GarXface4.RunData* p0);
    
    /// <summary>
    /// Distance as Single, read from the RunData.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_RunData_Distance_get(
            GarXface4.RunData* p0);
    
    /// <summary>
    /// The first parameter is a Route pointer despite RunData in the name, so a RunData pointer
    /// doesn't type-check here. The level crosses as a 16-bit Int16.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_CXLevel_set(
            GarXface4.Route* p0, 
            Int16 p1);
    
    /// <summary>
    /// Reads the Int16 level back through the same Route pointer type.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Int16 
        GarXface4_RunData_CXLevel_get(
            GarXface4.Route* p0);
    
    /// <summary>
    /// Route name setter; the buffer rules from GarXface4_Course_Name_set apply.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Route_Name_set(
            GarXface4.Route* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_Route_Name_get(
            GarXface4.Route* p0);
    
    /// <summary>
    /// Two-argument Route_Copy; another overload further down takes a single Route pointer, and C#
    /// chooses between them by argument count.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Route* 
        GarXface4_Route_Copy(
            GarXface4.Route* p0, 
            GarXface4.Route* p1);
    
    /// <summary>
    /// Inserts a LapData at a UInt32 position; the Get and Back calls for this list follow it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.LapData* 
        GarXface4_LapDataList_Insert(
            GarXface4.LapDataList* p0, 
            System.UInt32 p1, 
            GarXface4.LapData* p2);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.LapData* 
        GarXface4_LapDataList_Get(
            GarXface4.LapDataList* p0, 
            System.UInt32 p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.LapData* 
        GarXface4_LapDataList_Back(
            GarXface4.LapDataList* p0, 
            GarXface4.LapData* p1);
    
    /// <summary>
    /// Latitude as a signed 32-bit integer, not a floating-point degree value like
    /// GarXface4_Position_LatitudeInDegrees_get.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_SemicirclePosition_Latitude_get(
            GarXface4.SemicirclePosition* p0);
    
    /// <summary>
    /// Longitude as a signed 32-bit integer, matching the latitude getter above.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_SemicirclePosition_Longitude_get(
            GarXface4.SemicirclePosition* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_SemicirclePosition_Latitude_set(
            GarXface4.SemicirclePosition* p0, 
            System.Int32 p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_SemicirclePosition_Longitude_set(
            GarXface4.SemicirclePosition* p0, 
            System.Int32 p1);
    
    /// <summary>
    /// Takes two Waypoint pointers and returns one; creation and destruction are the separate
    /// GarXface4_Waypoint_Create and Destroy entry points further down.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Waypoint* 
        GarXface4_Waypoint_Copy(
            GarXface4.Waypoint* p0, 
            GarXface4.Waypoint* p1);
    
    /// <summary>
    /// Bits cross as a 16-bit Int16, so a value with the top bit set reads as negative: 0x8000
    /// arrives as -32768.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Waypoint_CategoryBits_set(
            GarXface4.Waypoint* p0, 
            Int16 p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Int16 
        GarXface4_Waypoint_CategoryBits_get(
            GarXface4.Waypoint* p0);
    
    /// <summary>
    /// Id as a raw SByte pointer; the buffer rules from GarXface4_Course_Name_set hold for every
    /// SByte setter on Waypoint.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Waypoint_Id_set(
            GarXface4.Waypoint* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_Waypoint_Id_get(
            GarXface4.Waypoint* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Waypoint_Comment_set(
            GarXface4.Waypoint* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_Waypoint_Comment_get(
            GarXface4.Waypoint* p0);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Waypoint_Log_set(
            GarXface4.Waypoint* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_Waypoint_Log_get(
            GarXface4.Waypoint* p0);
    
    /// <summary>
    /// Waypoint time crosses as a character pointer, not as a number like CoursePoint time.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Waypoint_Time_set(
            GarXface4.Waypoint* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_Waypoint_Time_get(
            GarXface4.Waypoint* p0);
    
    /// <summary>
    /// Name setter for a Waypoint.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Waypoint_Name_set(
            GarXface4.Waypoint* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Waypoint_Facility_set(
            GarXface4.Waypoint* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_Waypoint_Facility_get(
            GarXface4.Waypoint* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Waypoint_CityName_set(
            GarXface4.Waypoint* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_Waypoint_CityName_get(
            GarXface4.Waypoint* p0);
    
    /// <summary>
    /// Type, Class and Color all cross as Int16, with the same sign behavior as CategoryBits.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Waypoint_Type_set(
            GarXface4.Waypoint* p0, 
            Int16 p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Int16 
        GarXface4_Waypoint_Type_get(
            GarXface4.Waypoint* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Waypoint_Class_set(
            GarXface4.Waypoint* p0, 
            Int16 p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Int16 
        GarXface4_Waypoint_Class_get(
            GarXface4.Waypoint* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Waypoint_Color_set(
            GarXface4.Waypoint* p0, 
            Int16 p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Int16 
        GarXface4_Waypoint_Color_get(
            GarXface4.Waypoint* p0);
    
    /// <summary>
    /// Depth as a 32-bit float.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Waypoint_Depth_set(
            GarXface4.Waypoint* p0, 
            Single p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_Waypoint_Depth_get(
            GarXface4.Waypoint* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Waypoint_State_set(
            GarXface4.Waypoint* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_Waypoint_State_get(
            GarXface4.Waypoint* p0);
    
    /// <summary>
    /// Address number as a signed Int32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Int32 
        GarXface4_Waypoint_AddressNumber_get(
            GarXface4.Waypoint* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Waypoint_AddressNumber_set(
            GarXface4.Waypoint* p0, 
            Int32 p1);
    
    /// <summary>
    /// Waypoint altitude as Single, matching the Trackpoint altitude type.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_Waypoint_Altitude_get(
            GarXface4.Waypoint* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Waypoint_Altitude_set(
            GarXface4.Waypoint* p0, 
            Single p1);
    
    /// <summary>
    /// One pointer in and one out; GarXface4_FitnessUserProfile_Destroy takes the same type.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.FitnessUserProfile* 
        GarXface4_FitnessUserProfile_Copy(
            GarXface4.FitnessUserProfile* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_FitnessUserProfile_Destroy(
            GarXface4.FitnessUserProfile* p0);
    
    /// <summary>
    /// Returns the Activity at a UInt32 index; GarXface4_FitnessUserProfile_ActivityCount_get gives
    /// the count to check it against.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.FitnessUserProfile.Activity* 
        GarXface4_FitnessUserProfile_GetActivity(
            GarXface4.FitnessUserProfile* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// Resting heart rate crosses as Single, while Weight, Height and BirthdayDays are UInt32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_FitnessUserProfile_RestingHeartRate_set(
            GarXface4.FitnessUserProfile* p0,
            Single p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_FitnessUserProfile_Weight_set(
            GarXface4.FitnessUserProfile* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// UInt32 day count; the getter below returns the same type.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_FitnessUserProfile_BirthdayDays_set(
            GarXface4.FitnessUserProfile* p0, 
            System.UInt32 p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_FitnessUserProfile_Height_set(
            GarXface4.FitnessUserProfile* p0, 
            System.UInt32 p1);
    /// <summary>
    /// Passes a GenderTypes enum value as its underlying integer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_FitnessUserProfile_Gender_set(
            GarXface4.FitnessUserProfile* p0,
            GarXface4.FitnessUserProfile.GenderTypes p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_FitnessUserProfile_RestingHeartRate_get(
            GarXface4.FitnessUserProfile* p0);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_FitnessUserProfile_BirthdayDays_get(
            GarXface4.FitnessUserProfile* p0);
    
    /// <summary>
    /// Activity count as UInt32, the bound for GetActivity's index.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_FitnessUserProfile_ActivityCount_get(
            GarXface4.FitnessUserProfile* p0);
    
    /// <summary>
    /// Speed zone count as UInt32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_FitnessUserProfile_SpeedZonesCount_get(
            GarXface4.FitnessUserProfile* p0);
    
    /// <summary>
    /// Takes two profile pointers and returns a profile pointer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.FitnessUserProfile* 
        GarXface4_FitnessUserProfile_Insert(
            GarXface4.FitnessUserProfile* p0, 
            GarXface4.FitnessUserProfile* p1);
    /// <summary>
    /// Copies an Activity; GarXface4_FitnessUserProfile_Activity_Destroy takes the same type.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.FitnessUserProfile.Activity* 
        GarXface4_FitnessUserProfile_Activity_Copy(
            GarXface4.FitnessUserProfile.Activity* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_FitnessUserProfile_Activity_Destroy(
            GarXface4.FitnessUserProfile.Activity* p0);
    
    /// <summary>
    /// Activity max heart rate as Single, unlike the UInt32 HeartRateZone bounds.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_FitnessUserProfile_Activity_MaxHeartRate_set(
            GarXface4.FitnessUserProfile.Activity* p0, 
            Single p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_FitnessUserProfile_Activity_LastMet_set(
            GarXface4.FitnessUserProfile.Activity* p0, 
            Single p1);
    
    /// <summary>
    /// Returns a SpeedZone by UInt32 index; the SpeedZone getters and setters further down take
    /// that pointer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.FitnessUserProfile.Activity.SpeedZone* 
        GarXface4_FitnessUserProfile_Activity_GetSpeedZone(
            GarXface4.FitnessUserProfile.Activity* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// Returns a HeartRateZone by UInt32 index, for the HeartRateZone accessors further down.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.FitnessUserProfile.Activity.HeartRateZone* 
        GarXface4_FitnessUserProfile_Activity_GetHeartRateZone(
            GarXface4.FitnessUserProfile.Activity* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// Returns a Single from the Activity.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_FitnessUserProfile_Activity_GetFto(
            GarXface4.FitnessUserProfile.Activity* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_FitnessUserProfile_Activity_MaxHeartRate_get(
            GarXface4.FitnessUserProfile.Activity* p0);
    
    /// <summary>
    /// SpeedZone copy; its Destroy counterpart is right after it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.FitnessUserProfile.Activity.SpeedZone* 
        GarXface4_FitnessUserProfile_Activity_SpeedZone_Copy(
            GarXface4.FitnessUserProfile.Activity.SpeedZone* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_FitnessUserProfile_Activity_SpeedZone_Destroy(
            GarXface4.FitnessUserProfile.Activity.SpeedZone* p0);
    /// <summary>
    /// Speed zone bounds are Single, while heart-rate zone bounds are UInt32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_FitnessUserProfile_Activity_SpeedZone_High_set(
            GarXface4.FitnessUserProfile.Activity.SpeedZone* p0,
            Single p1);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_FitnessUserProfile_Activity_SpeedZone_Low_set(
            GarXface4.FitnessUserProfile.Activity.SpeedZone* p0,
            Single p1);
    
    /// <summary>
    /// Zone name setter; the buffer rules from GarXface4_Course_Name_set apply.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_FitnessUserProfile_Activity_SpeedZone_Name_set(
            GarXface4.FitnessUserProfile.Activity.SpeedZone* p0,
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_FitnessUserProfile_Activity_SpeedZone_High_get(
            GarXface4.FitnessUserProfile.Activity.SpeedZone* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_FitnessUserProfile_Activity_SpeedZone_Low_get(
            GarXface4.FitnessUserProfile.Activity.SpeedZone* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_FitnessUserProfile_Activity_SpeedZone_Name_get(
            GarXface4.FitnessUserProfile.Activity.SpeedZone* p0);
    
    /// <summary>
    /// HeartRateZone copy, one pointer in and one out.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.FitnessUserProfile.Activity.HeartRateZone* 
        GarXface4_FitnessUserProfile_Activity_HeartRateZone_Copy(
            GarXface4.FitnessUserProfile.Activity.HeartRateZone* p0);
    
    /// <summary>
    /// Upper bound as UInt32, with Low_set right after it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_FitnessUserProfile_Activity_HeartRateZone_High_set(
            GarXface4.FitnessUserProfile.Activity.HeartRateZone* p0, 
            System.UInt32 p1);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_FitnessUserProfile_Activity_HeartRateZone_Low_set(
            GarXface4.FitnessUserProfile.Activity.HeartRateZone* p0,
            System.UInt32 p1);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_FitnessUserProfile_Activity_HeartRateZone_High_get(
            GarXface4.FitnessUserProfile.Activity.HeartRateZone* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_FitnessUserProfile_Activity_HeartRateZone_Low_get(
            GarXface4.FitnessUserProfile.Activity.HeartRateZone* p0);
    /// <summary>
    /// Product description as a raw SByte pointer, read from the ProductData that
    /// GarXface4_Gps_Device_get returns.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_ProductData_ProductDescription_get(
            GarXface4.ProductData* p0);

    /// <summary>
    /// Product id as a signed Int32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Int32 
        GarXface4_ProductData_ProductID_get(
            GarXface4.ProductData* p0);

    /// <summary>
    /// Software version as Single.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_ProductData_SoftwareVersion_get(
            GarXface4.ProductData* p0);
    /// <summary>
    /// Returns the ProtocolCapabilities pointer of a ProductData.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.ProtocolCapabilities* 
        GarXface4_ProductData_Protocol_get(
            GarXface4.ProductData* p0);
    
    /// <summary>
    /// Color crosses as one Byte, so only values 0 to 255 fit.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_TrackLog_Color_set(
            GarXface4.TrackLog* p0, 
            System.Byte p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Byte 
        GarXface4_TrackLog_Color_get(
            GarXface4.TrackLog* p0);
    
    /// <summary>
    /// A setter that also returns a one-byte bool; both the argument and the result are marshaled
    /// as U1.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe System.Boolean 
        GarXface4_TrackLog_Active_set(
            GarXface4.TrackLog* p0, 
            [MarshalAs(UnmanagedType.U1)] System.Boolean p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe System.Boolean 
        GarXface4_TrackLog_Active_get(
            GarXface4.TrackLog* p0);
    
    /// <summary>
    /// Label setter; same buffer rules as the other SByte setters.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_TrackLog_Label_set(
            GarXface4.TrackLog* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_TrackLog_Label_get(
            GarXface4.TrackLog* p0);
    
    /// <summary>
    /// Returns the TrackLog's TrackpointList, the pointer GarXface4_TrackpointList_Get and Insert
    /// take.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.TrackpointList* 
        GarXface4_TrackLog_Trackpoints_get(
            GarXface4.TrackLog* p0);
    
    /// <summary>
    /// Two TrackLog pointers in and one out, like the Trackpoint call of the same name pattern.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.TrackLog* 
        GarXface4_TrackLog_operator_n2d_(
            GarXface4.TrackLog* p0, 
            GarXface4.TrackLog* p1);
    
    /// <summary>
    /// One-byte bool result from the PVTdata that GarXface4_Gps_PVTvalues_get returns.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe System.Boolean 
        GarXface4_PVTdata_FixValuesAreValid_get(
            GarXface4.PVTdata* p0);
    
    /// <summary>
    /// Altitude in meters as Single.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_PVTdata_AltitudeMeters_get(
            GarXface4.PVTdata* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_PVTdata_EpeMeters_get(
            GarXface4.PVTdata* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_PVTdata_EveMsec_get(
            GarXface4.PVTdata* p0);
    /// <summary>
    /// FixTypes enum result; its members must match the native numbering.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.PVTdata.FixTypes 
        GarXface4_PVTdata_FixType_get(
            GarXface4.PVTdata* p0);
    
    /// <summary>
    /// GPS week as Int32; the time-of-week getter below is also Int32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Int32 
        GarXface4_PVTdata_GpsWeek_get(
            GarXface4.PVTdata* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Int32 
        GarXface4_PVTdata_GpsTowSec_get(
            GarXface4.PVTdata* p0);
    
    /// <summary>
    /// Latitude in radians as a 64-bit Double.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Double 
        GarXface4_PVTdata_LatitudeRadians_get(
            GarXface4.PVTdata* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_PVTdata_LongitudeRadians_get(
            GarXface4.PVTdata* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_PVTdata_PdopValue_get(
            GarXface4.PVTdata* p0);
    
    /// <summary>
    /// East, north and up components each cross as a 32-bit float.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_PVTdata_WgsEast_get(
            GarXface4.PVTdata* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_PVTdata_WgsNorthMps_get(
            GarXface4.PVTdata* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_PVTdata_WgsUp_get(
            GarXface4.PVTdata* p0);
    
    /// <summary>
    /// TrackpointList version of the Back call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Trackpoint* 
        GarXface4_TrackpointList_Back(
            GarXface4.TrackpointList* p0, 
            GarXface4.Trackpoint* p1);
    
    /// <summary>
    /// Inserts a Trackpoint at a UInt32 position.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Trackpoint* 
        GarXface4_TrackpointList_Insert(
            GarXface4.TrackpointList* p0, 
            System.UInt32 p1, 
            GarXface4.Trackpoint* p2);
    
    /// <summary>
    /// Indexed Trackpoint read; the Trackpoint accessors above take the pointer it returns.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Trackpoint* 
        GarXface4_TrackpointList_Get(
            GarXface4.TrackpointList* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// WaypointCategory copy, with a matching Destroy right after it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.WaypointCategory* 
        GarXface4_WaypointCategory_Copy(
            GarXface4.WaypointCategory* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_WaypointCategory_Destroy(
            GarXface4.WaypointCategory* p0);
    
    /// <summary>
    /// Category name as a raw SByte pointer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_WaypointCategory_Name_get(
            GarXface4.WaypointCategory* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_WaypointCategory_Name_set(
            GarXface4.WaypointCategory* p0, 
            SByte* p1);
    
    /// <summary>
    /// Takes a FlightBookRecord pointer despite RunData in the name; the id crosses as Int32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_FlightBook_WaypointId_set(
            GarXface4.FlightBookRecord* p0, 
            System.Int32 p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_RunData_FlightBook_WaypointId_get(
            GarXface4.FlightBookRecord* p0);
    
    /// <summary>
    /// Takes an Int32, not a character pointer, although the name speaks of a name.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_FlightBook_PilotName_set(
            GarXface4.FlightBookRecord* p0, 
            System.Int32 p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_RunData_FlightBook_PilotName_get(
            GarXface4.FlightBookRecord* p0);
    
    /// <summary>
    /// Minutes as UInt32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_FlightBook_HobbsMinutes_set(
            GarXface4.FlightBookRecord* p0, 
            System.UInt32 p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_RunData_FlightBook_HobbsMinutes_get(
            GarXface4.FlightBookRecord* p0);
    
    /// <summary>
    /// Odometer as UInt32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_FlightBook_Odometer_set(
            GarXface4.FlightBookRecord* p0, 
            System.UInt32 p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_RunData_FlightBook_Odometer_get(
            GarXface4.FlightBookRecord* p0);
    
    /// <summary>
    /// Take-off speed as Single; landing speed below has the same type.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_FlightBook_TakeOffSpeed_set(
            GarXface4.FlightBookRecord* p0, 
            Single p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_RunData_FlightBook_TakeOffSpeed_get(
            GarXface4.FlightBookRecord* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_FlightBook_LandingSpeed_set(
            GarXface4.FlightBookRecord* p0, 
            Single p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_RunData_FlightBook_LandingSpeed_get(
            GarXface4.FlightBookRecord* p0);
    
    /// <summary>
    /// Crosses as Single.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_FlightBook_DayFlight_set(
            GarXface4.FlightBookRecord* p0, 
            Single p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_RunData_FlightBook_DayFlight_get(
            GarXface4.FlightBookRecord* p0);
    
    /// <summary>
    /// One-byte bool flag on a flight book record.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_FlightBook_IFR_set(
            GarXface4.FlightBookRecord* p0, 
            [MarshalAs(UnmanagedType.U1)] System.Boolean p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe System.Boolean 
        GarXface4_RunData_FlightBook_IFR_get(
            GarXface4.FlightBookRecord* p0);
    
    /// <summary>
    /// Departure as a raw SByte pointer; the buffer rules from GarXface4_Course_Name_set apply.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_FlightBook_Departure_set(
            GarXface4.FlightBookRecord* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_RunData_FlightBook_Departure_get(
            GarXface4.FlightBookRecord* p0);
    
    /// <summary>
    /// Destination text setter, same shape as Departure.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_FlightBook_Destination_set(
            GarXface4.FlightBookRecord* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_RunData_FlightBook_Destination_get(
            GarXface4.FlightBookRecord* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_FlightBook_Comment_set(
            GarXface4.FlightBookRecord* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_RunData_FlightBook_Comment_get(
            GarXface4.FlightBookRecord* p0);
    
    /// <summary>
    /// Engine time counter crosses as a character pointer, not a number.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_FlightBook_EngineTimeCounter_set(
            GarXface4.FlightBookRecord* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_RunData_FlightBook_EngineTimeCounter_get(
            GarXface4.FlightBookRecord* p0);
    
    /// <summary>
    /// Flight counter also crosses as a character pointer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_FlightBook_FlightCounter_set(
            GarXface4.FlightBookRecord* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_RunData_FlightBook_FlightCounter_get(
            GarXface4.FlightBookRecord* p0);
    
    /// <summary>
    /// Returns a SemicirclePosition pointer that the SemicirclePosition getters and setters take.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.SemicirclePosition* 
        GarXface4_RunData_FlightBook_Location_get(
            GarXface4.FlightBookRecord* p0);
    
    /// <summary>
    /// Destination position, same type as Location_get.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.SemicirclePosition* 
        GarXface4_RunData_FlightBook_DestinationLocation_get(
            GarXface4.FlightBookRecord* p0);
    
    /// <summary>
    /// Two FlightBookRecord pointers in and one out.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.FlightBookRecord* 
        GarXface4_RunData_FlightBook_operator_n2d_(
            GarXface4.FlightBookRecord* p0, 
            GarXface4.FlightBookRecord* p1);
    
    /// <summary>
    /// Takes a Location pointer and returns its SemicirclePosition.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.SemicirclePosition* 
        GarXface4_RunData_LocationClass_GetLocation(
            GarXface4.Location* p0);
    
    /// <summary>
    /// Altitude on a Location as Single.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_RunData_LocationClass_Altitude_get(
            GarXface4.Location* p0);
    
    /// <summary>
    /// Elevation as Single, separate from Altitude.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_RunData_LocationClass_Elevation_get(
            GarXface4.Location* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_LocationClass_Altitude_set(
            GarXface4.Location* p0, 
            Single p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_LocationClass_Elevation_set(
            GarXface4.Location* p0, 
            Single p1);
    
    /// <summary>
    /// Timestamp as a signed Int32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Int32 
        GarXface4_RunData_LocationClass_Timestamp_get(
            GarXface4.Location* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_LocationClass_Timestamp_set(
            GarXface4.Location* p0, 
            Int32 p1);
    /// <summary>
    /// Registers the exception in flight in caller-supplied storage sized by
    /// __CxxQueryExceptionSize; __CxxUnregisterExceptionObject is the matching undo.
    /// </summary>
    [DllImport("vcruntime140.dll", EntryPoint = "__CxxRegisterExceptionObject", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Int32
        __CxxRegisterExceptionObject(
            void* p0, 
            void* p1);

    /// <summary>
    /// FlightBookRecord copy; the Destroy that takes the same type follows it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.FlightBookRecord* 
        GarXface4_RunData_FlightBook_Copy(
            GarXface4.FlightBookRecord* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_FlightBook_Destroy(
            GarXface4.FlightBookRecord* p0);
    
    /// <summary>
    /// Takes the device pointer that GarXface4_GpsComPortDevice_Create returns.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_GpsComPortDevice_Destroy(
            GarXface4.GpsComPortDevice* p0);
    
    /// <summary>
    /// Copies a Gps object; GarXface4_Gps_Destroy takes the same pointer type.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Gps* 
        GarXface4_Gps_Copy(
            GarXface4.Gps* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Gps_Destroy(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// Takes a GpsDevice pointer, while the Create calls further down return GpsComPortDevice and
    /// GpsUsbDevice pointers, so C# needs an explicit pointer cast to pass them here. Returns an
    /// Int32 status.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_Open(
            GarXface4.Gps* p0, 
            GarXface4.GpsDevice* p1);
    
    /// <summary>
    /// Closes through the Gps pointer alone and returns an Int32 status.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_Close(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// Transfer calls take the Gps and a ProgressNotifier pointer and return an Int32 status; the
    /// ProgressNotifier setters near the end of the list configure that object.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_ReadCourses(
            GarXface4.Gps* p0, 
            GarXface4.ProgressNotifier* p1);
    
    /// <summary>
    /// Same Gps-plus-notifier shape as ReadCourses.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_SendWaypoints(
            GarXface4.Gps* p0, 
            GarXface4.ProgressNotifier* p1);
    /// <summary>
    /// Waypoint read with a progress notifier.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_ReadWayPts(
            GarXface4.Gps* p0, 
            GarXface4.ProgressNotifier* p1);
    
    /// <summary>
    /// Route read with a progress notifier.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_ReadRoutes(
            GarXface4.Gps* p0, 
            GarXface4.ProgressNotifier* p1);
    
    /// <summary>
    /// Route send with a progress notifier.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_SendRoutes(
            GarXface4.Gps* p0, 
            GarXface4.ProgressNotifier* p1);
    
    /// <summary>
    /// Track log read with a progress notifier.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_ReadTrackLog(
            GarXface4.Gps* p0, 
            GarXface4.ProgressNotifier* p1);
    /// <summary>
    /// Track log send with a progress notifier.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_SendTrackLog(
            GarXface4.Gps* p0, 
            GarXface4.ProgressNotifier* p1);
    
    /// <summary>
    /// Workout read with a progress notifier.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_ReadWorkouts(
            GarXface4.Gps* p0, 
            GarXface4.ProgressNotifier* p1);
    
    /// <summary>
    /// Takes only the Gps pointer and returns an Int32 status.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_CancelTransfer(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// Takes only the Gps pointer, with no progress notifier.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_ReadPVT(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// Returns an Int32 from the Gps.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_ProtocolVer(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// Lap read with a progress notifier.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_ReadLaps(
            GarXface4.Gps* p0, 
            GarXface4.ProgressNotifier* p1);
    
    /// <summary>
    /// Lap write with a progress notifier.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_WriteLaps(
            GarXface4.Gps* p0, 
            GarXface4.ProgressNotifier* p1);
    
    /// <summary>
    /// Takes no notifier, unlike ReadLaps.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_ReadCourseLaps(
            GarXface4.Gps* p0);
    /// <summary>
    /// Takes no notifier, like ReadCourseLaps.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_WriteCourseLaps(
            GarXface4.Gps* p0);
    
    /// <summary>
    /// Reads course limits with a notifier; the CourseLimits getters above take the limits object.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_ReadCourseLimits(
            GarXface4.Gps* p0, 
            GarXface4.ProgressNotifier* p1);
    
    /// <summary>
    /// Course track log read with a progress notifier.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_ReadCourseTrackLog(
            GarXface4.Gps* p0, 
            GarXface4.ProgressNotifier* p1);
    
    /// <summary>
    /// Course track log write with a progress notifier.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_WriteCourseTrackLog(
            GarXface4.Gps* p0, 
            GarXface4.ProgressNotifier* p1);
    
    /// <summary>
    /// Course write with a progress notifier.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.Int32 
        GarXface4_Gps_WriteCourses(
            GarXface4.Gps* p0, 
            GarXface4.ProgressNotifier* p1);
    
    /// <summary>
    /// Takes the pointer that GarXface4_GpsUsbDevice_Create returns.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_GpsUsbDevice_Destroy(
            GarXface4.GpsUsbDevice* p0);
    /// <summary>
    /// One notifier pointer in, one out; the Destroy below takes the same type.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.ProgressNotifier* 
        GarXface4_ProgressNotifier_Copy(
            GarXface4.ProgressNotifier* p0);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_ProgressNotifier_Destroy(
            GarXface4.ProgressNotifier* p0);
    
    /// <summary>
    /// Total as Int32; ProgressIncrement_set below takes the same type.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_ProgressNotifier_TotalData_set(
            GarXface4.ProgressNotifier* p0, 
            System.Int32 p1);
    /// <summary>
    /// Step size as Int32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_ProgressNotifier_ProgressIncrement_set(
            GarXface4.ProgressNotifier* p0, 
            System.Int32 p1);
    /// <summary>
    /// One-byte bool switch on the notifier.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_ProgressNotifier_IsCancelEnabled_set(
            GarXface4.ProgressNotifier* p0, 
            [MarshalAs(UnmanagedType.U1)] System.Boolean p1);
    /// <summary>
    /// Takes only the notifier and returns nothing.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_ProgressNotifier_ResetProgress(
            GarXface4.ProgressNotifier* p0);
    /// <summary>
    /// Takes only the notifier and returns nothing, like ResetProgress.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_ProgressNotifier_IncrementProgress(
            GarXface4.ProgressNotifier* p0);
    /// <summary>
    /// Returns a pointer of the same type as its first argument. The SByte pointer carries the
    /// device name, with the usual buffer rules, and the one-byte bool is a flag.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.GpsComPortDevice* 
        GarXface4_GpsComPortDevice_Create(
            GarXface4.GpsComPortDevice* p0, 
            SByte* p1, 
            [MarshalAs(UnmanagedType.U1)] System.Boolean p2);
    
    /// <summary>
    /// USB counterpart with the same parameter shape as the COM-port Create call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.GpsUsbDevice* 
        GarXface4_GpsUsbDevice_Create(
            GarXface4.GpsUsbDevice* p0, 
            SByte* p1, 
            [MarshalAs(UnmanagedType.U1)] System.Boolean p2); 
    
    /// <summary>
    /// LapData copy, with its Destroy right after it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.LapData* 
        GarXface4_LapData_Copy(
            GarXface4.LapData* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_LapData_Destroy(
            GarXface4.LapData* p0); 
    
    /// <summary>
    /// Takes a MsgLoggerDevice pointer, the type named by the LansaRioMessageLogger types.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        MsgLoggerDevice_Destroy(
            LansaRioMessageLogger.MsgLoggerDevice* p0);
    
    /// <summary>
    /// Same pointer, name and one-byte-bool shape as the device Create calls; it returns a
    /// MsgLoggerFileDevice pointer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe LansaRioMessageLogger.MsgLoggerFileDevice* 
        MsgLoggerFileDevice_Create(
            LansaRioMessageLogger.MsgLoggerFileDevice* p0, 
            SByte* p1, 
            [MarshalAs(UnmanagedType.U1)] System.Boolean p2);
    
    /// <summary>
    /// Single-argument overload of GarXface4_Route_Copy.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Route* 
        GarXface4_Route_Copy(
            GarXface4.Route* p0);
    /// <summary>
    /// Single-argument overload of GarXface4_Route_Destroy that takes a typed Route pointer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Route_Destroy(
            GarXface4.Route* p0);
    /// <summary>
    /// RunData copy, with its Destroy right after it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.RunData* 
        GarXface4_RunData_Copy(
            GarXface4.RunData* p0); 
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_RunData_Destroy(
            GarXface4.RunData* p0);
    
    /// <summary>
    /// TrackLog copy from a single pointer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.TrackLog* 
        GarXface4_TrackLog_Copy(
            GarXface4.TrackLog* p0);
    
    /// <summary>
    /// Trackpoint copy; its Destroy is the next entry point.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Trackpoint* 
        GarXface4_Trackpoint_Copy(
            GarXface4.Trackpoint* p0);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Trackpoint_Destroy(
            GarXface4.Trackpoint* p0); 
    /// <summary>
    /// Device name as a raw SByte pointer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_UsbDeviceName_DeviceName_get(
            GarXface4.UsbDeviceName* p0);
    
    /// <summary>
    /// Returns a pointer of the same type as its argument.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.UsbDeviceNameList* 
        GarXface4_UsbDeviceNameList_Create(
            GarXface4.UsbDeviceNameList* p0);
    
    /// <summary>
    /// Clears a UsbDeviceNameList without taking an index.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_UsbDeviceNameList_Clear(
            GarXface4.UsbDeviceNameList* p0);
    
    /// <summary>
    /// Indexed UsbDeviceName read, which feeds GarXface4_UsbDeviceName_DeviceName_get.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.UsbDeviceName* 
        GarXface4_UsbDeviceNameList_Get(
            GarXface4.UsbDeviceNameList* p0, 
            System.UInt32 p1);
    /// <summary>
    /// Takes the same list pointer type as Create and Clear.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_UsbDeviceNameList_Destroy(
            GarXface4.UsbDeviceNameList* p0);
    /// <summary>
    /// No pointers in this signature, so it is declared without unsafe. The four-argument overload
    /// and the one-argument overload below share a name, and C# picks between them by argument
    /// count.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern System.UInt32 
        garminusb_calc_chksum(
            System.UInt32 p0, 
            System.Double p1, 
            System.UInt32 p2, 
            [MarshalAs(UnmanagedType.U1)] System.Boolean p3);
    /// <summary>
    /// One-argument overload of garminusb_calc_chksum.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern System.UInt32 
        garminusb_calc_chksum(
            System.UInt32 p0);
    /// <summary>
    /// Plain value in and out; no pointer, so no unsafe modifier.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern System.UInt32 
        GarXface4_WordToDword(
            System.UInt32 p0);
    /// <summary>
    /// ucrtbase's _mktime64 turns the local broken-down time in the tm into 64-bit seconds since
    /// 1970, normalizing out-of-range fields in place: a tm_min of 75 becomes 15 with tm_hour one
    /// higher. It returns -1 when the time can't be represented.
    /// </summary>
    [DllImport("ucrtbase.dll", EntryPoint = "_mktime64", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Int64 
        _mktime64(
            tm* p0);

    /// <summary>
    /// ucrtbase's _localtime64_s takes the destination tm first and the time value pointer second,
    /// fills the tm as local time, and returns 0 on success or an errno value on failure.
    /// </summary>
    [DllImport("ucrtbase.dll", EntryPoint = "_localtime64_s", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Int32
        _localtime64_s(
            tm* p0, 
            Int64* p1);
    
    /// <summary>
    /// Two Double values in and a Double out, with no pointers.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern System.Double 
        GarXface4_HigherWord(
            System.Double p0, 
            System.Double p1);
    
    /// <summary>
    /// Three Double arguments and a Double result.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern System.Double 
        GarXface4_AddHigherWord(
            System.Double p0, 
            System.Double p1, 
            System.Double p2);
    
    /// <summary>
    /// Returns a pointer of the same type as its argument.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Waypoint* 
        GarXface4_Waypoint_Create(
            GarXface4.Waypoint* p0);
    
    /// <summary>
    /// Takes a Waypoint pointer and returns nothing.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Waypoint_Destroy(
            GarXface4.Waypoint* p0); 
    
    /// <summary>
    /// First of three overloads with this name, which differ by argument count and types.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern System.Int32 
        GarXface4_Dword(
            System.Int32 p0, 
            System.UInt32 p1, 
            System.Double p2);
    
    /// <summary>
    /// Two-argument overload.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern System.Int32 
        GarXface4_Dword(
            System.Int32 p0, 
            System.Double p1);
    
    /// <summary>
    /// One-argument overload taking a Double.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern System.Int32 
        GarXface4_Dword(
            System.Double p0);
    
    /// <summary>
    /// Int32 in, Double out.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern System.Double 
        GarXface4_Word(
            System.Int32 p0);
    
    /// <summary>
    /// Double in, Double out, like UpperWord below.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern System.Double 
        GarXface4_LowerWord(
            System.Double p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern System.Double 
        GarXface4_UpperWord(
            System.Double p0);
    
    /// <summary>
    /// Returns a pointer of the same type as its argument, like the Waypoint Create call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Workout* 
        GarXface4_Workout_Create(
            GarXface4.Workout* p0);
    
    /// <summary>
    /// Two Workout pointers in and one out.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Workout* 
        GarXface4_Workout_Copy(
            GarXface4.Workout* p0, 
            GarXface4.Workout* p1);
    
    /// <summary>
    /// Workout name setter with the usual SByte buffer rules.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Workout_Name_set(
            GarXface4.Workout* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_Workout_Name_get(
            GarXface4.Workout* p0);
    
    /// <summary>
    /// Section count as UInt32; the getter below returns the same type.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Workout_SectionCount_set(
            GarXface4.Workout* p0, 
            System.UInt32 p1);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_Workout_SectionCount_get(
            GarXface4.Workout* p0);
    
    /// <summary>
    /// Workout sport crosses as the Workout.SportTypes enum, a type separate from
    /// RunData.SportTypes.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Workout_Sport_set(
            GarXface4.Workout* p0, 
            GarXface4.Workout.SportTypes p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Workout.SportTypes 
        GarXface4_Workout_Sport_get(
            GarXface4.Workout* p0);
    
    /// <summary>
    /// Returns the Step at a UInt32 index; the Step accessors below take that pointer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Workout.Step* 
        GarXface4_Workout_GetStep(
            GarXface4.Workout* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// Returns a pointer of the same type as its argument.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Workout.Step* 
        GarXface4_Workout_Step_Create(
            GarXface4.Workout.Step* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Workout.Step* 
        GarXface4_Workout_Step_Copy(
            GarXface4.Workout.Step* p0, 
            GarXface4.Workout.Step* p1);
    
    /// <summary>
    /// Notes text setter for a Step.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Workout_Step_Notes_set(
            GarXface4.Workout.Step* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_Workout_Step_Notes_get(
            GarXface4.Workout.Step* p0);
    
    /// <summary>
    /// Heart minimum as Single.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Workout_Step_HeartMin_set(
            GarXface4.Workout.Step* p0, 
            Single p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Workout_Step_SpeedMin_set(
            GarXface4.Workout.Step* p0, 
            Single p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_Workout_Step_HeartMin_get(
            GarXface4.Workout.Step* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Single 
        GarXface4_Workout_Step_SpeedMin_get(
            GarXface4.Workout.Step* p0);
    
    /// <summary>
    /// Power minimum as UInt32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Workout_Step_PowerMin_set(
            GarXface4.Workout.Step* p0, 
            System.UInt32 p1);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_Workout_Step_PowerMin_get(
            GarXface4.Workout.Step* p0);
    
    /// <summary>
    /// Step intensity crosses as Workout.Step.IntensityTypes.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Workout_Step_Intensity_set(
            GarXface4.Workout.Step* p0, 
            GarXface4.Workout.Step.IntensityTypes p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Workout.Step.IntensityTypes 
        GarXface4_Workout_Step_Intensity_get(
            GarXface4.Workout.Step* p0);
    
    /// <summary>
    /// Duration kind crosses as Workout.Step.DurationTypes.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Workout_Step_DurationType_set(
            GarXface4.Workout.Step* p0, 
            GarXface4.Workout.Step.DurationTypes p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Workout.Step.DurationTypes 
        GarXface4_Workout_Step_DurationType_get(
            GarXface4.Workout.Step* p0);
    
    /// <summary>
    /// Speed maximum crosses as UInt32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Workout_Step_SpeedMax_set(
            GarXface4.Workout.Step* p0, 
            System.UInt32 p1);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_Workout_Step_SpeedMax_get(
            GarXface4.Workout.Step* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_Workout_Step_PowerMax_set(
            GarXface4.Workout.Step* p0, 
            System.UInt32 p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_Workout_Step_PowerMax_get(
            GarXface4.Workout.Step* p0);
    
    /// <summary>
    /// One WorkoutLimits pointer in and out.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.WorkoutLimits* 
        GarXface4_WorkoutLimits_operator_n2d_(
            GarXface4.WorkoutLimits* p0);
    
    /// <summary>
    /// Max name length as UInt32; the setter further down takes the same type.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_WorkoutLimits_MaxCustomNameLength_get(
            GarXface4.WorkoutLimits* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_WorkoutLimits_MaxValidSteps_get(
            GarXface4.WorkoutLimits* p0);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_WorkoutLimits_MaxValidOccurances_get(
            GarXface4.WorkoutLimits* p0);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_WorkoutLimits_MaxCustomNameLength_set(
            GarXface4.WorkoutLimits* p0, 
            System.UInt32 p1);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_WorkoutLimits_MaxValidSteps_set(
            GarXface4.WorkoutLimits* p0, 
            System.UInt32 p1);
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_WorkoutLimits_MaxValidOccurances_set(
            GarXface4.WorkoutLimits* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// Takes two WorkoutLimits pointers, unlike GarXface4_CourseLimits_CopyFrom, which takes one.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.WorkoutLimits* 
        GarXface4_WorkoutLimits_CopyFrom(
            GarXface4.WorkoutLimits* p0, 
            GarXface4.WorkoutLimits* p1);
    
    /// <summary>
    /// Returns a pointer of the same type as its argument.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.WorkoutOccurance* 
        GarXface4_WorkoutOccurance_Create(
            GarXface4.WorkoutOccurance* p0);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.WorkoutOccurance* 
        GarXface4_WorkoutOccurance_Copy(
            GarXface4.WorkoutOccurance* p0, 
            GarXface4.WorkoutOccurance* p1);
    
    /// <summary>
    /// Custom name setter with the usual SByte buffer rules.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_WorkoutOccurance_CustomName_set(
            GarXface4.WorkoutOccurance* p0, 
            SByte* p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe SByte* 
        GarXface4_WorkoutOccurance_CustomName_get(
            GarXface4.WorkoutOccurance* p0);
    /// <summary>
    /// Repeat count as UInt32.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void 
        GarXface4_WorkoutOccurance_RepeatCount_set(
            GarXface4.WorkoutOccurance* p0, 
            System.UInt32 p1);
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe System.UInt32 
        GarXface4_WorkoutOccurance_RepeatCount_get(
            GarXface4.WorkoutOccurance* p0);
    
    /// <summary>
    /// WorkoutOccuranceList version of the Back call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.WorkoutOccurance* 
        GarXface4_WorkoutOccuranceList_Back(
            GarXface4.WorkoutOccuranceList* p0, 
            GarXface4.WorkoutOccurance* p1);
    
    /// <summary>
    /// Inserts a WorkoutOccurance at a UInt32 position.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.WorkoutOccurance* 
        GarXface4_WorkoutOccuranceList_Insert(
            GarXface4.WorkoutOccuranceList* p0, 
            System.UInt32 p1, 
            GarXface4.WorkoutOccurance* p2);
    
    /// <summary>
    /// Indexed WorkoutOccurance read.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.WorkoutOccurance* 
        GarXface4_WorkoutOccuranceList_Get(
            GarXface4.WorkoutOccuranceList* p0, 
            System.UInt32 p1);
    
    /// <summary>
    /// WorkoutList version of the Back call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Workout* 
        GarXface4_WorkoutList_Back(
            GarXface4.WorkoutList* p0, 
            GarXface4.Workout* p1);
    
    /// <summary>
    /// Inserts a Workout at a UInt32 position.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Workout* 
        GarXface4_WorkoutList_Insert(
            GarXface4.WorkoutList* p0, 
            System.UInt32 p1, 
            GarXface4.Workout* p2);
    
    /// <summary>
    /// Takes a UInt32 index and returns a Workout pointer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe GarXface4.Workout* 
        GarXface4_WorkoutList_Erase(
            GarXface4.WorkoutList* p0, 
            System.UInt32 p1);
    /// <summary>
    /// No arguments; returns an untyped pointer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _getFiberPtrId();
    /// <summary>
    /// ucrtbase's _cexit runs the registered exit handlers and CRT cleanup but returns to the
    /// caller instead of ending the process; _UninitializeDefaultDomain relies on that to tear down
    /// native state and keep going.
    /// </summary>
    [DllImport("ucrtbase.dll", EntryPoint = "_cexit", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void
        _cexit();
    /// <summary>
    /// KERNEL32's Sleep takes milliseconds as UInt32 and uses StdCall, the convention KERNEL32
    /// exports are built with, unlike the Cdecl CRT imports around it.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "Sleep", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void
        Sleep(
            UInt32 p0);
    /// <summary>
    /// ucrtbase's abort ends the process abnormally and does not return.
    /// </summary>
    [DllImport("ucrtbase.dll", EntryPoint = "abort", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void
        abort();

    /// <summary>
    /// Sets up the stack-protection cookie that checked native functions compare on return; it has
    /// to run before any such function starts.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void 
        __security_init_cookie();
    /// <summary>
    /// ucrtbase's terminate calls the current terminate handler, which by default aborts the
    /// process.
    /// </summary>
    [DllImport("ucrtbase.dll", EntryPoint = "terminate", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void
        terminate();
    
    /// <summary>
    /// vcruntime's filter that takes the exception record and context pointers while C++ frames are
    /// being unwound.
    /// </summary>
    [DllImport("vcruntime140.dll", EntryPoint = "__FrameUnwindFilter", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe Int32
        __FrameUnwindFilter(
            _EXCEPTION_POINTERS* p0);

    /// <summary>
    /// Maps a GarXface4 error code to a GarXface.Exceptions type and throws it; it never returns
    /// normally, so callers must invoke it only after detecting a failure. For example, 0x303
    /// throws GarXface.Exceptions.IndexOutOfRange, which is not System.IndexOutOfRangeException, so
    /// catch blocks must name the GarXface type.
    /// </summary>
    internal static void HandleGxExceptions(int errCode)
    {
        // Matches exact values only; there are no ranges or fallthrough between cases.
        switch (errCode)
        {
            // 0x300 is 768 decimal, the lowest code with its own exception.
            case 0x300:
                throw new GarXface.Exceptions.DeviceOpenError();
            case 0x301:
                throw new GarXface.Exceptions.CheckSumError();
            case 0x302:
                throw new GarXface.Exceptions.UnexpectedProtocolValue();
            case 0x303:
                throw new GarXface.Exceptions.IndexOutOfRange();
            // After 0x304 the next case is 0x306, so 0x305 reaches the generic GxException at the
            // end.
            case 0x304:
                throw new GarXface.Exceptions.DeviceIOError();
            case 0x306:
                throw new GarXface.Exceptions.DeviceNotOpen();
            case 0x307:
                throw new GarXface.Exceptions.ProtocolCapabilitiesNotSet();
            case 0x308:
                throw new GarXface.Exceptions.DeviceNotResponding();
            case 0x309:
                throw new GarXface.Exceptions.InvalidProtocolCapability();
            // 0x310 is 784 while 0x309 is 777, so codes 778 to 783 (0x30A to 0x30F) match no case
            // and also end in the generic GxException.
            case 0x310:
                throw new GarXface.Exceptions.UnsupportedDataType();
        }
        // Reached for every unlisted code, including 0, so even a success value passed in here
        // raises an exception.
        throw new GarXface.Exceptions.GxException();
    }

    /// <summary>
    /// Reads the 8-byte slot at root as a GCHandle and returns its target as a Gps. A null target
    /// gives null, a target of another type throws InvalidCastException, and a slot zeroed by
    /// FreeGpsRoot makes the handle conversion throw InvalidOperationException.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe GarXface.Gps GetGpsRoot(GcRootGps* root)
    {
        // The explicit (GCHandle) conversion from IntPtr calls GCHandle.FromIntPtr; reading
        // through long* assumes the slot holds all 64 bits of the handle.
        GCHandle handle = (GCHandle)new IntPtr(*(long*)root);
        return (GarXface.Gps)handle.Target;
    }

    /// <summary>
    /// Replaces the target in place without allocating a new handle, so any native code holding the
    /// slot address sees the new Gps at once. Returns root so the call can be chained. AllocGpsRoot
    /// must have run first.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe GcRootGps* SetGpsRoot(GcRootGps* root, GarXface.Gps value)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)root);
        handle.Target = value;
        return root;
    }

    /// <summary>
    /// Frees the handle so the Gps it pointed to can be collected, then zeroes the slot. A later
    /// Get or Free on the same slot then fails in FromIntPtr instead of using a freed handle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeGpsRoot(GcRootGps* root)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)root);
        handle.Free();
        *(long*)root = 0L;
    }

    /// <summary>
    /// Creates a Normal GCHandle with a null target and stores its value in the slot; SetGpsRoot
    /// fills in the object later. Any value already in the slot is overwritten without being freed,
    /// so call this once per slot and pair it with FreeGpsRoot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe GcRootGps* AllocGpsRoot(GcRootGps* root)
    {
        // GCHandle.Alloc(null) yields a Normal handle, which keeps whatever target it later holds
        // alive until Free.
        IntPtr handle = (IntPtr)GCHandle.Alloc(null);
        *(long*)root = handle.ToInt64();
        return root;
    }

    /// <summary>
    /// Keeps both failures: innerException is the one that stopped the load, nestedException the
    /// one thrown while cleaning up after it. Cleanup calls this from its catch block.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(System.Exception innerException, System.Exception nestedException)
    {
        throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    /// <summary>
    /// Wraps a message alone in ModuleLoadException.
    /// </summary>
    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new ModuleLoadException(errorMessage);
    }

    /// <summary>
    /// Message-plus-cause form; InitializeLanguageSupport passes the current string-root message
    /// and the caught exception.
    /// </summary>
    internal static void ThrowModuleLoadException(string errorMessage, System.Exception innerException)
    {
        throw new ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Adds the handler to the shared ModuleUninitializer; InitializeUninitializer registers
    /// DomainUnload through it.
    /// </summary>
    internal static void RegisterModuleUninitializer(EventHandler handler)
    {
        ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Compares the stored reason as unsigned: 2 or 3 give true, 0 or 1 give false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        return __scrt_native_dllmain_reason > 1u;
    }

    /// <summary>
    /// Ignores cookie, passes a boxed int.MaxValue to GC.KeepAlive, which has no lasting effect,
    /// and returns 0. Its void*-to-int shape matches _UninitializeDefaultDomain.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe int DoNothing(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// The &amp;&amp; binds tighter than ||, so this is (HasPerProcess and not yet initialized per
    /// process) or (HasNative and not yet initialized natively and native startup state still
    /// uninitialized). For example, per-process already done, native present, native flag false and
    /// state uninitialized gives true through the second branch.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsInitialization()
    {
        return HasPerProcess() && !DefaultDomain_InitializedPerProcess
            || HasNative() && !DefaultDomain_InitializedNative && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized;
    }

    /// <summary>
    /// True once DefaultDomain_Entered is set, meaning teardown of the default domain has something
    /// to undo.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsUninitialization()
    {
        return DefaultDomain_Entered;
    }

    /// <summary>
    /// The Init methods below each reset exactly one CurrentDomain field to its starting value.
    /// This one clears the flag DomainUnload checks first.
    /// </summary>
    internal static void InitInitialized()
    {
        CurrentDomain_Initialized = 0;
    }

    /// <summary>
    /// Reopens the one-shot guard in DomainUnload by writing 0.
    /// </summary>
    internal static void InitUninitialized()
    {
        CurrentDomain_Uninitialized = 0;
    }

    /// <summary>
    /// Marks this domain as not the default one until other code says otherwise.
    /// </summary>
    internal static void InitIsDefaultDomain()
    {
        CurrentDomain_IsDefaultDomain = false;
    }

    /// <summary>
    /// Resets vtable progress to Progress.NotStarted.
    /// </summary>
    internal static void InitInitializedVtables()
    {
        CurrentDomain_InitializedVtables = Progress.NotStarted;
    }

    /// <summary>
    /// Resets native progress to Progress.NotStarted.
    /// </summary>
    internal static void InitInitializedNative()
    {
        CurrentDomain_InitializedNative = Progress.NotStarted;
    }

    /// <summary>
    /// Resets per-process progress to Progress.NotStarted.
    /// </summary>
    internal static void InitInitializedPerProcess()
    {
        CurrentDomain_InitializedPerProcess = Progress.NotStarted;
    }

    /// <summary>
    /// Resets per-domain progress to Progress.NotStarted.
    /// </summary>
    internal static void InitInitializedPerAppDomain()
    {
        CurrentDomain_InitializedPerAppDomain = Progress.NotStarted;
    }

    /// <summary>
    /// Sets the load-error message before calling DefaultDomain_Initialize, so if that call throws,
    /// the catch in InitializeLanguageSupport reports this default-domain text rather than the
    /// generic one. The cast treats the start of the LanguageSupport block as its string root,
    /// which ConstructLanguageSupport must have allocated.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe void InitializeDefaultAppDomain(LanguageSupport* support)
    {
        SetStringRoot((GcRootString*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        DefaultDomain_Initialize();
    }

    /// <summary>
    /// Updates the message first, then registers DomainUnload, so a failure during registration is
    /// reported with the unload-events text.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void InitializeUninitializer(LanguageSupport* support)
    {
        SetStringRoot((GcRootString*)support, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new EventHandler(DomainUnload));
    }

    /// <summary>
    /// Runs the per-domain exit callbacks; DomainUnload and Cleanup call it before deciding whether
    /// the default domain must go too.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static void UninitializeAppDomain()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Tears down process-wide state when the last domain leaves. Exit callbacks run first, then
    /// the per-process flag is cleared; native state is reset only if a class constructor started
    /// it. Cookie is ignored and the result is 0.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static unsafe int _UninitializeDefaultDomain(void* cookie)
    {
        // The exit callbacks run while the flags still show the module as initialized, so they can
        // rely on that state.
        _exit_callback();
        DefaultDomain_InitializedPerProcess = false;
        // Only native startup begun from a class constructor is undone here; otherwise _cexit is
        // skipped.
        if (DefaultDomain_InitializedNativeFromCCTOR)
        {
            // _cexit runs the CRT's exit handlers without ending the process.
            _cexit();
            // Putting the state back to uninitialized lets the native branch of
            // NeedsInitialization report true again if the module is brought up later.
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            DefaultDomain_InitializedNativeFromCCTOR = false;
        }
        DefaultDomain_InitializedNative = false;
        return 0;
    }

    /// <summary>
    /// Unload-event handler. PrePrepareMethod and the ReliabilityContract let the runtime prepare
    /// it ahead of time, so it can run during unload without compiling code at that point.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    internal static void DomainUnload(object source, EventArgs arguments)
    {
        // Both tests must pass: the domain finished initializing, and this call is the first to
        // swap the guard from 0 to 1. A second unload event sees 1 and returns.
        if (CurrentDomain_Initialized != 0 && Interlocked.Exchange(ref CurrentDomain_Uninitialized, 1) == 0)
        {
            // With two domains loaded the count goes 2 to 1 on the first unload, which runs only
            // the per-domain callbacks; the second goes 1 to 0 and also tears down the default
            // domain.
            bool lastDomain = Interlocked.Decrement(ref AllDomains_Count) == 0;
            UninitializeAppDomain();
            if (lastDomain)
            {
                UninitializeDefaultDomain();
            }
        }
    }

    /// <summary>
    /// Undoes the domain count and teardown after a failed load. Any exception thrown while doing
    /// so is rethrown wrapped together with the original load failure, so neither is lost.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void Cleanup(LanguageSupport* support, System.Exception innerException)
    {
        try
        {
            // Same decrement-and-check as DomainUnload, without its guard, since this path runs
            // only when InitializeLanguageSupport actually counted the domain.
            bool lastDomain = Interlocked.Decrement(ref AllDomains_Count) == 0;
            UninitializeAppDomain();
            if (lastDomain)
            {
                UninitializeDefaultDomain();
            }
        }
        catch (System.Exception nestedException)
        {
            // Passes both the load failure and the cleanup failure on in one exception.
            ThrowNestedModuleLoadException(innerException, nestedException);
        }
    }

    /// <summary>
    /// Allocates the string-root handle at the start of the support block; this must come before
    /// any SetStringRoot or GetStringRoot on it, and DestroyLanguageSupport frees it.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static unsafe LanguageSupport* ConstructLanguageSupport(LanguageSupport* support)
    {
        AllocStringRoot((GcRootString*)support);
        return support;
    }

    /// <summary>
    /// Releases the handle ConstructLanguageSupport created; the block must not be used for
    /// messages afterwards.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static unsafe void DestroyLanguageSupport(LanguageSupport* support)
    {
        FreeStringRoot((GcRootString*)support);
    }

    /// <summary>
    /// Loads the module for the current domain. It sets a default error message, counts the domain
    /// inside a region the runtime won't interrupt, and runs _Initialize. On failure it undoes the
    /// count if one was added and throws ModuleLoadException with whatever message the last stage
    /// left in the string root.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void InitializeLanguageSupport(LanguageSupport* support)
    {
        // Records whether the count increment happened, so the catch block undoes only what was
        // done.
        bool countAdded = false;
        // Prepares the constrained regions of the following try block before it starts.
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // Generic message, replaced by later stages such as InitializeDefaultAppDomain when
            // they begin.
            SetStringRoot((GcRootString*)support, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            // The empty try with work in finally is deliberate: code in a finally block of a
            // constrained region is not interrupted by a thread abort, so the increment and the
            // flag are set together or not at all.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref AllDomains_Count);
                countAdded = true;
            }
            // Runs the actual initialization; any exception it throws lands in the catch below.
            _Initialize(support);
        }
        catch (System.Exception ex)
        {
            // Without this check, a failure before the increment would decrement a count that was
            // never raised.
            if (countAdded)
            {
                Cleanup(support, ex);
            }
            // GetStringRoot returns the message most recently set, so the exception names the
            // stage that failed, for example the default-appdomain text from
            // InitializeDefaultAppDomain.
            ThrowModuleLoadException(GetStringRoot((GcRootString*)support), ex);
        }
    }

    /// <summary>
    /// String-root version of GetGpsRoot: the same 8-byte slot layout, cast to string instead of
    /// Gps.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe string GetStringRoot(GcRootString* root)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)root);
        return (string)handle.Target;
    }

    /// <summary>
    /// Changes the stored message without reallocating the handle; the initialization stages call
    /// it as they begin so the current text always matches the stage in progress.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe GcRootString* SetStringRoot(GcRootString* root, string value)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)root);
        handle.Target = value;
        return root;
    }

    /// <summary>
    /// Frees the message handle and zeroes the slot; DestroyLanguageSupport routes through here.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeStringRoot(GcRootString* root)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(long*)root);
        handle.Free();
        *(long*)root = 0L;
    }

    /// <summary>
    /// Same allocation pattern as AllocGpsRoot: a Normal handle starting with a null target, its
    /// value written into the first 8 bytes at root.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe GcRootString* AllocStringRoot(GcRootString* root)
    {
        IntPtr handle = (IntPtr)GCHandle.Alloc(null);
        *(long*)root = handle.ToInt64();
        return root;
    }

    /// <summary>
    /// Returns the lock handle boxed as a GCHandle, or null when no handle is stored; the ValueType
    /// return type is what allows the null.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe ValueType GetLockHandle()
    {
        if (_lock_handle != null)
        {
            // FromIntPtr rebuilds the GCHandle from the stored raw pointer.
            return GCHandle.FromIntPtr(new IntPtr(_lock_handle));
        }
        return null;
    }

    /// <summary>
    /// Clears the raw handle first, then passes the new object to SetLockHandle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void SetLock(object value)
    {
        _lock_handle = null;
        SetLockHandle(value);
    }

    /// <summary>
    /// True when GetLock returns a non-null object.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLockCreated()
    {
        return GetLock() != null;
    }

    /// <summary>
    /// Creates the lock object on first use and resets the count to 0 at that moment, then counts
    /// this reference. Two calls in a row give a count of 2 and a single lock object.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void AddLockReference()
    {
        if (!IsLockCreated())
        {
            SetLock(new object());
            _lock_ref_count = 0;
        }
        _lock_ref_count = _lock_ref_count + 1;
    }

    /// <summary>
    /// Calls must balance AddLockReference: with a count of 2, the first release leaves 1 and the
    /// lock stays; the second reaches 0 and destroys it.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void ReleaseLockReference()
    {
        _lock_ref_count = _lock_ref_count - 1;
        if (_lock_ref_count == 0)
        {
            DestroyLock();
        }
    }

    /// <summary>
    /// Adds a reference and reports whether a lock now exists; both _initatexit methods check this
    /// result before setting up their tables.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AllocGlobalLock()
    {
        AddLockReference();
        return IsLockCreated();
    }

    /// <summary>
    /// Releases one reference taken by AllocGlobalLock.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void DeallocGlobalLock()
    {
        ReleaseLockReference();
    }

    /// <summary>
    /// Sets up the process-wide exit table under the global lock and returns 1, or 0 when no lock
    /// is available, in which case the table is left as it was.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        int result = 0;
        if (AllocGlobalLock())
        {
            // Marshal.AllocHGlobal throws OutOfMemoryException rather than returning zero, so no
            // null check follows.
            IntPtr table = Marshal.AllocHGlobal(256);
            // Stored in encoded form; readers must call DecodePointer before using it as an
            // address.
            __onexitbegin_m = (delegate*<void>*)EncodePointer(table.ToPointer());
            // End equals begin, which marks the table as empty; the encoded value is copied as is,
            // not encoded again.
            __onexitend_m = __onexitbegin_m;
            // Capacity in entries for the 256-byte block; with 8-byte pointers that gives 32
            // slots.
            __exit_list_size = 32UL;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Per-domain version of _initatexit_m, filling the __onexit*_app_domain fields and
    /// __exit_list_size_app_domain.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe int _initatexit_app_domain()
    {
        if (AllocGlobalLock())
        {
            IntPtr table = Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(table.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32UL;
        }
        // Returns 1 whether or not the lock was obtained and the table set up, unlike
        // _initatexit_m, which returns 0 in that case.
        return 1;
    }

    /// <summary>
    /// Uses ThisModule's type to reach this module's handle, which ResolveMethod needs to look up
    /// metadata tokens.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static ModuleHandle GetModuleHandle()
    {
        return typeof(ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// The pointer argument carries a metadata token rather than an address. It is resolved against
    /// this module to a method handle, and the method's entry point comes back as a callable
    /// pointer.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveMethod(delegate*<void*> methodToken)
    {
        ModuleHandle module = GetModuleHandle();
        // The cast through nint to int keeps the low 32 bits, where a metadata token lives; a
        // token from another module would resolve to the wrong method or fail.
        RuntimeMethodHandle method = module.ResolveMethodHandle((int)(nint)methodToken);
        // GetFunctionPointer returns the method's entry point, which can be called through the
        // returned function pointer.
        IntPtr pointer = method.GetFunctionPointer();
        return (delegate*<void*>)pointer.ToPointer();
    }
}
