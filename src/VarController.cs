using System.Collections.Generic;
using QFramework;
using UnityEngine;

/// <summary>
/// Stores named float values in a singleton dictionary. The dictionary is created at singleton init
/// and emptied whenever an OnModuleQuit event arrives, so values last for one module. Set adds or
/// overwrites a key; Get returns 0 for a key never set, so a missing key and a stored 0 look alike.
/// </summary>
public class VarController : MonoSingleton<VarController>
{
    public Dictionary<string, float> varDict;
    
    
    public override void OnSingletonInit()
    {
        base.OnSingletonInit();
        varDict = new Dictionary<string, float>();
        TypeEventSystem.Global.Register<OnModuleQuit>(OnQuit)
            .UnRegisterWhenGameObjectDestroyed(gameObject);
    }
    
    void OnQuit(OnModuleQuit quit)
    {
        this.varDict.Clear();
    }
    

    public void Set(string key, float value)
    {
        if (varDict.ContainsKey(key)) varDict[key] = value;
        else varDict.Add(key, value);
    }

    public float Get(string key)
    {
        if (varDict.ContainsKey(key)) return varDict[key];
        return 0;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (this.varDict != null)
        {
            this.varDict.Clear();
            this.varDict = null;
        }
    }
}
