using System.Collections.Generic;
using System.Xml.Linq;

namespace XMLTool.Body3D
{
    /// <summary>
    /// A part of the body tree. Path names its scene object; subBody holds the sub-parts by Name in
    /// document order, each with parent pointing back here.
    /// </summary>
    public class Body
    {
        public string Name;
        public string EnglishName;
        public string Path;
        public string Icon;
        public string Tip;
        public string Audio;
        public string FocusDistance;//双击聚焦的距离
        public bool isShow;
        public bool isBodyList;//子部位由加减按钮逐个显示
        public OrderedDictionary<string, Body> subBody = new OrderedDictionary<string, Body>();
        public Body parent;
        //没有<Toggle>的部位为null
        public BodyToggle toggle;

        public class BodyToggle
        {
            public ToggleColor color;
        }

        //开关颜色 "#RRGGBB"
        public class ToggleColor
        {
            public string isOn;
            public string isOff;
        }

        /// <summary>
        /// Builds the part from its element: attributes, &lt;Toggle&gt;&lt;Color/&gt;, then the child
        /// &lt;Body&gt; elements.
        /// </summary>
        public static Body Load(XElement element, Body parent)
        {
            Body body = new Body();
            body.parent = parent;
            AppData.Fill(body, element);
            var toggleElement = element.Element("Toggle");
            if (toggleElement != null)
            {
                body.toggle = new BodyToggle();
                var colorElement = toggleElement.Element("Color");
                if (colorElement != null)
                {
                    body.toggle.color = new ToggleColor();
                    AppData.Fill(body.toggle.color, colorElement);
                }
            }
            foreach (var subElement in element.Elements("Body"))
            {
                Body sub = Load(subElement, body);
                body.subBody[sub.Name] = sub;
            }
            return body;
        }
    }
}
