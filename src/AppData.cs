using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using XMLTool.Body3D;

namespace XMLTool
{
    /// <summary>
    /// Everything App.xml holds: its modules, in document order.
    /// </summary>
    public class AppData
    {
        public List<Module> modules = new List<Module>();

        /// <summary>
        /// Reads App.xml: one Module per &lt;Module&gt; with its &lt;Body&gt; tree. Each module's
        /// element is also kept in Global.moduleDict under its ModuleName.
        /// </summary>
        public static AppData Load(string path)
        {
            AppData data = new AppData();
            foreach (var element in XDocument.Load(path).Root.Elements("Module"))
            {
                Module module = new Module();
                Fill(module, element);
                var bodyElement = element.Element("Body");
                if (bodyElement != null)
                {
                    module.body = Body.Load(bodyElement, null);
                }
                data.modules.Add(module);
                Global.moduleDict[module.ModuleName] = element;
            }
            return data;
        }

        /// <summary>
        /// Each attribute sets the public field of the same name (string, bool, enum or number);
        /// attributes with no such field are skipped.
        /// </summary>
        public static void Fill(object target, XElement element)
        {
            foreach (var attribute in element.Attributes())
            {
                var field = target.GetType().GetField(attribute.Name.LocalName);
                if (field == null) continue;
                Type type = field.FieldType;
                string value = attribute.Value;
                object result;
                if (type == typeof(string)) result = value;
                else if (type == typeof(bool)) result = bool.Parse(value.Trim());
                else if (type.IsEnum) result = Enum.Parse(type, value.Trim(), true);
                else result = Convert.ChangeType(value.Trim(), type, CultureInfo.InvariantCulture);
                field.SetValue(target, result);
            }
        }
    }
}
