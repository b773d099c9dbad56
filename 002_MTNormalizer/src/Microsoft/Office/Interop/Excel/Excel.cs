/*
 * Late-bound Excel automation interfaces for building a pivot table and formatting cell text.
 * PivotCaches.Add yields a PivotCache, and its CreatePivotTable yields a PivotTable. That table's
 * PivotFields gives fields, which are placed through Orientation and Position, while
 * Characters.Font exposes Bold and ColorIndex. Every interface is IDispatch-based, so each call is
 * routed by its DispId rather than by member order. Only the members declared here can be called
 * through these types.
 */
#pragma warning disable 1591,1573,1587
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid and TypeIdentifier pair ties this interface to the Excel interface with the same
    /// identity, so instances can be exchanged with other code that uses Excel types.
    /// </summary>
    [Guid("0002441C-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    [ComImport()]
    public interface PivotCache
    {
        /// <summary>
        /// TableDestination is required; the other arguments are optional VARIANTs, which callers
        /// omit by passing Type.Missing so that Excel applies its defaults.
        /// </summary>
        [DispId(1836)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Interop.Excel.PivotTable CreatePivotTable(
            [MarshalAs(UnmanagedType.Struct), In] object TableDestination, 
            [MarshalAs(UnmanagedType.Struct), Optional, In] object TableName, 
            [MarshalAs(UnmanagedType.Struct), Optional, In] object ReadData, 
            [MarshalAs(UnmanagedType.Struct), Optional, In] object DefaultVersion);
    }

    [DefaultMember("_Default")]
    [Guid("00020874-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    [ComImport()]
    public interface PivotField
    {
        /// <summary>
        /// DispId 0 is the default member, so reading the object's value through late binding
        /// returns this name string.
        /// </summary>
        [DispId(0)]
        string _Default
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(0)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(0)]
            [param: MarshalAs(UnmanagedType.BStr), In]
            set;
        }

        /// <summary>
        /// Orientation decides which pivot area the field lands in; the field is only reachable
        /// after the table exists, through PivotTable.PivotFields.
        /// </summary>
        [DispId(134)]
        Microsoft.Office.Interop.Excel.XlPivotFieldOrientation Orientation
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(134)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(134)]
            [param: In]
            set;
        }

        /// <summary>
        /// Position crosses as a VARIANT, so it reads back as a boxed value that must be cast
        /// before it is compared.
        /// </summary>
        [DispId(133)]
        object Position
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(133)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(133)]
            [param: MarshalAs(UnmanagedType.Struct), In]
            set;
        }
    }

    [DefaultMember("_Default")]
    [Guid("0002441D-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    [ComImport()]
    public interface PivotCaches
    {
        /// <summary>
        /// SourceData is an optional VARIANT whose expected content depends on SourceType; the
        /// returned cache is the starting point for CreatePivotTable.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(181)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Interop.Excel.PivotCache Add(
            [In] Microsoft.Office.Interop.Excel.XlPivotTableSourceType SourceType, 
            [MarshalAs(UnmanagedType.Struct), Optional, In] object SourceData);
    }

    [Guid("00020878-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    [ComImport()]
    public interface Characters
    {
        /// <summary>
        /// Font is read-only here; formatting part of a cell's text means getting this Font and
        /// setting its properties.
        /// </summary>
        [DispId(146)]
        Microsoft.Office.Interop.Excel.Font Font
        {
            [DispId(146)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [Guid("0002084D-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    [ComImport()]
    public interface Font
    {
        /// <summary>
        /// Bold is typed as object because it crosses as a VARIANT; assign a bool, and cast the
        /// value when reading it.
        /// </summary>
        [DispId(96)]
        object Bold
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(96)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(96)]
            [param: MarshalAs(UnmanagedType.Struct), In]
            set;
        }

        /// <summary>
        /// ColorIndex selects a colour from the workbook palette by index, not by RGB value.
        /// </summary>
        [DispId(97)]
        object ColorIndex
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(97)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [DispId(97)]
            [param: MarshalAs(UnmanagedType.Struct), In]
            set;
        }
    }

    [DefaultMember("_Default")]
    [Guid("00020872-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    [ComImport()]
    public interface PivotTable
    {
        [DispId(0)]
        string _Default
        {
            [DispId(0)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(0)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Returns a bare IDispatch, so the caller must cast the result, for example to PivotField
        /// when an Index is given.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(718)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object PivotFields(
            [MarshalAs(UnmanagedType.Struct), Optional, In] object Index);
    }
}
#pragma warning restore 1591,1573,1587
