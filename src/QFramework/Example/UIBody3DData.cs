using XMLTool.Body3D;

namespace QFramework.Example
{
    /// <summary>
    /// Payload for the body viewer: body is the module's root part, whose subBody entries become
    /// the viewer's part toggles.
    /// </summary>
    public class UIBody3DData : UIPanelData
    {
        public Body body;
    }
}
