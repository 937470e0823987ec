/*
 * Serializable root of saved settings: a language code defaulting to ru and five section objects,
 * each created non-null by default.
 */
using System;
using UnityEngine;
namespace Syvotix
{
[Serializable]
public sealed class SyvotixSettingsPayload
{
    public string language="ru";
    public SettingsAudio audio=new SettingsAudio();
    public SettingsGraphics graphics=new SettingsGraphics();
    public SettingsGameplay gameplay=new SettingsGameplay();
    public SettingsControls controls=new SettingsControls();
    public SettingsPreferences preferences=new SettingsPreferences();
}

}
