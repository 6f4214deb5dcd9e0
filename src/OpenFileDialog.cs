using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// The field layout comes from GarnozoFileDlog and is passed to Comdlg32 in declaration order.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class OpenFileDlg : GarnozoFileDlog
{
   
}

public class OpenFileDialog
{
    /// <summary>
    /// Windows only. Fills ofd in place and returns false when the user cancels.
    /// </summary>
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool GetOpenFileName([In, Out] OpenFileDlg ofd);
}
