/*
 * Declares minimal COM interop views of the MSHTML document and window interfaces, matched to the
 * native ones by their interface GUIDs and dispatch IDs, so that a hosted HTML document's
 * parentWindow can be reached and script run in it. Warning 0108 is disabled because IHTMLWindow2
 * redeclares item, which hides the inherited member.
 */
#pragma warning disable 0108
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("626FC520-A41E-11CF-A731-00A0C9082637")]
    [TypeIdentifier]
    public interface IHTMLDocument
    {
    }

    [ComImport]
    [Guid("332C4425-26CB-11D0-B483-00C04FD90119")]
    [TypeIdentifier]
    public interface IHTMLDocument2 : IHTMLDocument
    {
        [DispId(1034)]
        IHTMLWindow2 parentWindow
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1034)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [ComImport]
    [DefaultMember("item")]
    [Guid("332C4426-26CB-11D0-B483-00C04FD90119")]
    [TypeIdentifier]
    public interface IHTMLFramesCollection2
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object item([In] [MarshalAs(UnmanagedType.Struct)] ref object pvarIndex);
    }

    /// <summary>
    /// Extends the frames collection, so a window can also be indexed through item.
    /// </summary>
    [ComImport]
    [DefaultMember("item")]
    [Guid("332C4427-26CB-11D0-B483-00C04FD90119")]
    [TypeIdentifier]
    public interface IHTMLWindow2 : IHTMLFramesCollection2
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object item([In] [MarshalAs(UnmanagedType.Struct)] ref object pvarIndex);

        /// <summary>
        /// Runs the code string in the window's script engine; both strings are marshalled as BSTRs
        /// and language defaults to JScript.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1165)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object execScript([In] [MarshalAs(UnmanagedType.BStr)] string code, [In] [MarshalAs(UnmanagedType.BStr)] string language = "JScript");
    }
}
