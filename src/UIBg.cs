/*
 * Keeps one persistent background Image and changes its look on "BgChange" string events: White
 * and Black clear the sprite and tint it, while Grey and Gradient show sprites[0] and sprites[1]
 * untinted.
 */
using System.Collections.Generic;
using QFramework;
using UnityEngine;
using UnityEngine.UI;

public class UIBg : MonoBehaviour
{
    public static UIBg instance;
    public List<Sprite> sprites;
    public Image bg;
    private void Awake()
    {
        // The most recently awoken instance overwrites the static reference and survives scene
        // loads.
        instance = this;
        DontDestroyOnLoad(gameObject);
     
        StringEventSystem.Global.Register<string>("BgChange", OnBgChange).UnRegisterWhenGameObjectDestroyed(this);
    }

    private void OnBgChange(string value)
    {
       // Any other value leaves the background unchanged.
       switch(value)
           
        {
            case "White":
                bg.sprite = null;
                bg.color = Color.white;
                break;
            case "Black":
                bg.sprite = null;
                bg.color = Color.black;
                break;
            case "Grey":
                bg.sprite = sprites[0];
                bg.color = Color.white;
                break;
            case "Gradient":
                bg.sprite = sprites[1];
                bg.color = Color.white;
                break;
        }
    }
}
