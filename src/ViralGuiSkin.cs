/*
 * Awake publishes the inspector skin as the static globalSkin for other OnGUI code to use. Its own
 * OnGUI applies that skin, then calls DoGUI by name on each object in the static GUIHolders list.
 */
using System;
using UnityEngine;

[Serializable]
public class ViralGuiSkin : MonoBehaviour
{
    public GUISkin Globalskin;
    public static GUISkin globalSkin;
    public static UnityScript.Lang.Array GUIHolders  = new UnityScript.Lang.Array();
    
    public virtual void Awake()
    {
        globalSkin = Globalskin;
    }
    
    public virtual void OnGUI()
    {
        GUI.skin = globalSkin;
        foreach (MonoBehaviour gui in GUIHolders)
        {
            UnityScript.Lang.UnityRuntimeServices.Invoke(gui, "DoGUI", new object[0], typeof(MonoBehaviour));
        }
    }
    
    public virtual void Main()
    {
    }
}
