/*
 * Gathers app-wide state: one settings object, the event name for highlight toggling, the current
 * module and 3D part, the run mode, and the Data folder paths. Each path is built once from a Data
 * folder beside Application.dataPath, and the directory paths end in a slash so file names can be
 * appended directly.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;
using QFramework;
using XMLTool;

public class Global : Singleton<Global>
{
    public static APPSetting appSetting { get; } = new APPSetting();

    /// <summary>
    /// Event key that DeviceItem subscribes to for turning highlight triggers on and off.
    /// </summary>
    public static string HighLightTrigger = "HighLightTrigger";

    public AppData appData;

    public Module curModule;
    public XMLTool.Body3D.Body cur3DPart;

    private Global()
    {
    }
    
    public enum AppType
    {
        /// <summary>
        /// Each value is a separate bit, so values can be combined bitwise.
        /// </summary>
        UnKnow=0x01,
        Study=0x02,
        Exam=0x04,
        All=0x8
    }
    
    //平台运行状态
    public static AppType appType = AppType.UnKnow;
    
    //数据表路径
    public static string dataPath = Application.dataPath + "/../Data";
    public static string deviceIconsPath = dataPath + "/DeviceIcons/";
    public static string audioPath = dataPath + "/Audio/";
    
    /// <summary>
    /// Unlike the folder paths around it, this and reportDemoPath point at single files.
    /// </summary>
    public static string appXmlPath = dataPath + "/App.xml"; //APP配置文件

    public static string imagePath = dataPath + "/Image/";
    public static string videoPath = dataPath + "/Video/";
    public static string xmlPath = dataPath + "/Xml/";

    //成绩测验
    public static string reportPath = dataPath + "/Report/";
    public static string reportDemoPath = reportPath + "Demo.docx";
    public static Dictionary<string, XElement> moduleDict = new Dictionary<string, XElement>();
    
    

}
