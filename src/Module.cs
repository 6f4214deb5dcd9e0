using XMLTool.Body3D;

namespace XMLTool
{
    /// <summary>
    /// One module of App.xml: its name, description, the mode it belongs to and its body tree.
    /// </summary>
    public class Module
    {
        public string ModuleName;
        public string Descript;//模块说明
        public Global.AppType AppType;//学习、考核或通用
        public Body body;
    }
}
