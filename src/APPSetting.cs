using QFramework;

/// <summary>
/// App-wide settings that listeners follow as they change.
/// </summary>
public class APPSetting
{
    //鼠标旋转速度
    public BindableProperty<float> MouseMoveSpeed { get; } = new BindableProperty<float>(0.05f);
}
