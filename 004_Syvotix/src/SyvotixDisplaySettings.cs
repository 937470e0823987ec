/*
 * Chooses and stores the screen resolution and fullscreen mode on Windows player builds, and
 * toggles fullscreen on WebGL. Boot runs before the first scene loads: it starts from the current
 * resolution in FullScreenWindow mode and replaces it with the PlayerPrefs choice when that choice
 * is version 1, has a valid mode and still appears in CompatibleSizes. Apply checks the same
 * rules, sets the resolution and saves JSON in the shape Boot reads.
 */
using System;using System.Collections.Generic;using UnityEngine;
namespace Syvotix
{
public static class SyvotixDisplaySettings
{
    const string PreferenceKey="syvotix.display.settings.v1";
    [Serializable] sealed class Saved { public int version; public int width; public int height; public int mode; }
    public readonly struct Size
    {
        public readonly int Width;
        public readonly int Height;
        public Size(int width,int height){Width=width;Height=height;}
        public override string ToString()=>Width.ToString()+" × "+Height.ToString();
    }
    public static bool DesktopSupported => !Application.isEditor&&!Application.isBatchMode&&Application.platform==RuntimePlatform.WindowsPlayer;
    public static bool BrowserSupported => !Application.isEditor&&Application.platform==RuntimePlatform.WebGLPlayer;
    /// <summary>
    /// Accepts 320×240 up to 16384 on each side; anything outside that range is dropped from the
    /// size list.
    /// </summary>
    public static bool ValidSize(int width,int height)=>width>=320&&height>=240&&width<=16384&&height<=16384;
    public static bool ValidMode(int mode)=>mode==(int)FullScreenMode.Windowed||mode==(int)FullScreenMode.FullScreenWindow||mode==(int)FullScreenMode.ExclusiveFullScreen;
    /// <summary>Unique size/mode choices supported by this device and window, sorted ascending.</summary>
    public static Size[] CompatibleSizes()
    {
        var result=new List<Size>();
        void Add(int w,int h){if(!ValidSize(w,h)||result.Exists(s=>s.Width==w&&s.Height==h))return;result.Add(new Size(w,h));}
        foreach(var resolution in Screen.resolutions)Add(resolution.width,resolution.height);
        // The current resolution and window size are added too, in case Screen.resolutions omits
        // them; duplicates are skipped by Add.
        var current=Screen.currentResolution;Add(current.width,current.height);Add(Screen.width,Screen.height);
        // Orders by width, then height: 1920×1080, 1280×1024, 1280×720 become 1280×720, 1280×1024,
        // 1920×1080.
        result.Sort((a,b)=>a.Width==b.Width?a.Height.CompareTo(b.Height):a.Width.CompareTo(b.Width));
        return result.ToArray();
    }
    public static int Find(Size[] sizes,int width,int height){for(var i=0;i<sizes.Length;i++)if(sizes[i].Width==width&&sizes[i].Height==height)return i;return -1;}
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Boot()
    {
        if(!DesktopSupported)return;
        var sizes=CompatibleSizes();if(sizes.Length==0)return;
        var current=Screen.currentResolution;
        var index=Find(sizes,current.width,current.height);
        if(index<0)index=Find(sizes,Screen.width,Screen.height);
        // When neither current size is in the list, the widest entry, last after sorting, is used.
        if(index<0)index=sizes.Length-1;
        var size=sizes[index];var mode=FullScreenMode.FullScreenWindow;
        var json=PlayerPrefs.GetString(PreferenceKey,"");
        // An empty or over-long stored string is ignored, and the defaults stand.
        if(json.Length>0&&json.Length<=256)
        {
            try
            {
                var saved=JsonUtility.FromJson<Saved>(json);
                if(saved!=null&&saved.version==1&&ValidMode(saved.mode)&&Find(sizes,saved.width,saved.height)>=0){size=new Size(saved.width,saved.height);mode=(FullScreenMode)saved.mode;}
            }
            catch(ArgumentException){}
        }
        Screen.SetResolution(size.Width,size.Height,mode);
    }
    public static bool Apply(Size size,FullScreenMode mode)
    {
        // Returns false and changes nothing when not on a Windows player, when the mode is
        // unsupported or when the size is not currently listed.
        if(!DesktopSupported||!ValidMode((int)mode)||Find(CompatibleSizes(),size.Width,size.Height)<0)return false;
        Screen.SetResolution(size.Width,size.Height,mode);
        PlayerPrefs.SetString(PreferenceKey,JsonUtility.ToJson(new Saved{version=1,width=size.Width,height=size.Height,mode=(int)mode}));
        PlayerPrefs.Save();
        return true;
    }
    public static void ToggleBrowserFullscreenFromGesture(){if(BrowserSupported)Screen.fullScreen=!Screen.fullScreen;}
}
}
