using UnityEngine;

//模块退出（关闭三维界面时发送）
public struct OnModuleQuit
{
}

/// <summary>
/// Swaps the shader of every part; a null shader asks each part to bring back its own.
/// </summary>
public struct OnChangeMat
{
    public Shader shader;
}

//拖拽模式开关变化
public struct OnBody3DDragChanged
{
}

/// <summary>
/// A part's toggle changed: isOn true selects obj, false lets it go.
/// </summary>
public struct OnBody3DSelected
{
    public bool isOn;
    public GameObject obj;
}

//单选/多选切换，isGroup为多选
public struct OnBody3DGroupTypeChanged
{
    public bool isGroup;
}

//锁定屏幕，锁定时相机不动
public struct OnLock
{
    public bool isLock;
}

//截图开始，需要隐藏的界面在此隐藏
public struct BeginScreenShot
{
}

//截图结束
public struct EndScreenShot
{
}

public struct OnLoadingShow
{
}

public struct OnLoadingHide
{
}
