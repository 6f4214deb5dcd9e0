// Stand-in for Windows' Comdlg32 dialogs and the WebGL browser plugin: the project's DllImports of
// "Comdlg32.dll" and "__Internal" load libdialogs.so (stubs/native/dialogs.c) from the app's folder.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;

namespace UnityEngine
{
    public static class NativeDialogs
    {
        const string Library = "libdialogs.so";

#pragma warning disable CA2255 // the stand-in player hooks the loader as soon as it is loaded
        [ModuleInitializer]
        internal static void Hook()
        {
            AssemblyLoadContext.Default.ResolvingUnmanagedDll += Resolve;
            Engine.Resetting += () => SetAnswer(null);
        }

        static IntPtr Resolve(Assembly assembly, string name) =>
            name == "Comdlg32.dll" || name == "__Internal" || name == Library
                ? NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, Library)) : IntPtr.Zero;

        [DllImport(Library)]
        static extern void SetDialogAnswer([MarshalAs(UnmanagedType.LPUTF8Str)] string path);

        /// <summary>The path the next save/open dialog (or browser download) answers with; null cancels.</summary>
        public static void SetAnswer(string path) => SetDialogAnswer(path);
    }
}
