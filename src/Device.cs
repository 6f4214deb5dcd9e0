namespace XMLTool
{
    /// <summary>
    /// A device's setup: highlight colour, collider and tip text.
    /// </summary>
    public class Device
    {
        public string Name;
        public string HighColor;//高亮颜色 "#RRGGBB"
        public bool MeshCollider;
        public string BoxColliderSize;//"x,y,z"
        public string BoxColliderCenter;
        public string Tip;
    }
}
