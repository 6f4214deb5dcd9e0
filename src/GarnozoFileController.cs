using System.Runtime.InteropServices;
using UnityEngine;

public class GarnozoFileController
{
    /// <summary>
    /// Opens the save dialog for one extension (".png" or "docx", the dot is optional). Returns the
    /// chosen path, or null when the dialog was cancelled.
    /// </summary>
    public static string SaveProject(string ext)
    {
        string e = ext.TrimStart('.');
        SaveFileDlg dlg = new SaveFileDlg();
        dlg.structSize = Marshal.SizeOf(dlg);
        dlg.filter = e + "文件(*." + e + ")\0*." + e + "\0";//文件类型筛选
        dlg.file = new string(new char[256]);//路径缓冲区
        dlg.maxFile = dlg.file.Length;
        dlg.fileTitle = new string(new char[64]);
        dlg.maxFileTitle = dlg.fileTitle.Length;
        dlg.initialDir = Application.dataPath;//默认路径
        dlg.title = "保存文件";
        dlg.defExt = e;//没写后缀时自动补上
        // OFN_EXPLORER | OFN_PATHMUSTEXIST | OFN_OVERWRITEPROMPT | OFN_NOCHANGEDIR
        dlg.flags = 0x00080000 | 0x00000800 | 0x00000002 | 0x00000008;
        if (SaveFileDialog.GetSaveFileName(dlg))
        {
            return dlg.file;
        }
        return null;
    }
}
