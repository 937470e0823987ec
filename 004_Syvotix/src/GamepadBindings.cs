/*
 * Stores one gamepad control per input action for each device profile, kept in PlayerPrefs as
 * versioned JSON, and reads live pad state through those bindings. Reads go through Ensure, which
 * takes the profile's array from the cache or from Load. Reset and TryRebind write through Save
 * first and only then replace the array and its cache entry. Runtime queries switch EditingProfile
 * to the pad's profile key and then restore it, so the profile being edited is left unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
namespace Syvotix { public static class MvpGamepadBindings {
 /// <summary>
 /// controls is indexed by the integer value of MvpInputAction, and null means it is not yet
 /// resolved. cache keeps one array per profile name, so switching back to a profile does not
 /// reread PlayerPrefs.
 /// </summary>
 public const string LegacyPreferenceKey="Syvotix.Controls.Gamepad.v1"; static MvpPadControl[] controls; static string editingProfile="default"; static readonly Dictionary<string,MvpPadControl[]> cache=new Dictionary<string,MvpPadControl[]>();
 /// <summary>
 /// Holds the default control for each action, in action order. There are twelve entries, and Load
 /// rejects saved arrays of any other length.
 /// </summary>
 static readonly MvpPadControl[] Defaults={MvpPadControl.LeftStickLeft,MvpPadControl.LeftStickRight,MvpPadControl.South,MvpPadControl.West,MvpPadControl.North,MvpPadControl.RightShoulder,MvpPadControl.East,MvpPadControl.Start,MvpPadControl.RightTrigger,MvpPadControl.LeftShoulder,MvpPadControl.RightStickUp,MvpPadControl.LeftTrigger};
 [System.Serializable] sealed class Saved { public int version=1; public int[] controls; }
 /// <summary>
 /// Changing the profile clears the array, so the next Ensure resolves the new profile. Assigning
 /// the same name keeps the array.
 /// </summary>
 public static string EditingProfile { get { return editingProfile; } set { if (editingProfile!=value) { editingProfile=value; controls=null; } } }
 /// <summary>
 /// The default profile keeps the legacy key, so older saves still apply. Any other profile gets
 /// its own key, for example "Syvotix.Controls.Pad.xbox".
 /// </summary>
 public static string PreferenceKey { get { return editingProfile=="default"?LegacyPreferenceKey:"Syvotix.Controls.Pad."+editingProfile; } }
 public static void Invalidate(){cache.Clear();controls=null;}
 /// <summary>
 /// Starts from the defaults and keeps them unless the stored JSON passes every check: version 1,
 /// one entry per action, each entry a defined control other than Select, and no duplicates. If the
 /// profile key is absent, the legacy key's value is read instead. Malformed JSON throws
 /// ArgumentException, which also leaves the defaults in place.
 /// </summary>
 public static void Load(){controls=(MvpPadControl[])Defaults.Clone(); try { string s=PlayerPrefs.GetString(PreferenceKey,PlayerPrefs.GetString(LegacyPreferenceKey,"")); if(string.IsNullOrEmpty(s))return; Saved saved=JsonUtility.FromJson<Saved>(s); if(saved==null||saved.version!=1||saved.controls==null||saved.controls.Length!=Defaults.Length||saved.controls.Any(c=>!System.Enum.IsDefined(typeof(MvpPadControl),c)||c==(int)MvpPadControl.Select)||saved.controls.Distinct().Count()!=saved.controls.Length)return; controls=saved.controls.Select(c=>(MvpPadControl)c).ToArray(); } catch(System.ArgumentException){} }
 static void Ensure(){if(controls==null&&!cache.TryGetValue(editingProfile,out controls)){Load();cache[editingProfile]=controls;}}
 /// <summary>
 /// Memory changes only after the write succeeds, so a failed save leaves the current bindings in
 /// use.
 /// </summary>
 public static bool Reset(){var next=(MvpPadControl[])Defaults.Clone();if(!Save(next))return false;controls=next;cache[editingProfile]=next;return true;}
 /// <summary>
 /// Refuses to overwrite data saved with a newer version. JSON and storage errors return false
 /// instead of throwing.
 /// </summary>
 static bool Save(MvpPadControl[] next){ try { string existing=PlayerPrefs.GetString(PreferenceKey,""); if(!string.IsNullOrEmpty(existing)){Saved saved=JsonUtility.FromJson<Saved>(existing);if(saved!=null&&saved.version>1)return false;} PlayerPrefs.SetString(PreferenceKey,JsonUtility.ToJson(new Saved{controls=next.Select(c=>(int)c).ToArray()})); PlayerPrefs.Save(); SyvotixSettingsSnapshot.NotifyLocalCommit(); return true; } catch(System.ArgumentException){ return false; } catch(PlayerPrefsException){ return false; } }
 public static MvpPadControl Binding(MvpInputAction action){Ensure();if((int)action<0||(int)action>=controls.Length)throw new System.ArgumentOutOfRangeException("action");return controls[(int)action];}
 /// <summary>
 /// Rebinding an action to the control it already has passes the conflict check. A control held by
 /// another action is refused with a message naming that action; the two bindings are not swapped.
 /// </summary>
 public static bool TryRebind(MvpInputAction action,MvpPadControl binding,out string error){Ensure();error="";if((int)action<0||(int)action>=controls.Length||!System.Enum.IsDefined(typeof(MvpPadControl),binding)){error="Invalid gamepad binding";return false;} if(binding==MvpPadControl.Select){error="Select / Share: cancel or leave squad";return false;} int existing=System.Array.IndexOf(controls,binding);if(existing>=0&&existing!=(int)action){error=Label(binding)+" → "+MvpKeyboardBindings.ActionLabel((MvpInputAction)existing);return false;}var next=(MvpPadControl[])controls.Clone();next[(int)action]=binding;if(!Save(next)){error="Could not save this gamepad profile";return false;}controls=next;cache[editingProfile]=next;return true;}
 /// <summary>
 /// Returns null for a null pad or an unmapped value, which Held, Pressed and Strength read as not
 /// pressed.
 /// </summary>
 public static ButtonControl Control(Gamepad pad,MvpPadControl binding){return pad==null?null:binding switch{MvpPadControl.LeftStickLeft=>pad.leftStick.left,MvpPadControl.LeftStickRight=>pad.leftStick.right,MvpPadControl.LeftStickUp=>pad.leftStick.up,MvpPadControl.LeftStickDown=>pad.leftStick.down,MvpPadControl.RightStickLeft=>pad.rightStick.left,MvpPadControl.RightStickRight=>pad.rightStick.right,MvpPadControl.RightStickUp=>pad.rightStick.up,MvpPadControl.RightStickDown=>pad.rightStick.down,MvpPadControl.South=>pad.buttonSouth,MvpPadControl.East=>pad.buttonEast,MvpPadControl.West=>pad.buttonWest,MvpPadControl.North=>pad.buttonNorth,MvpPadControl.LeftShoulder=>pad.leftShoulder,MvpPadControl.RightShoulder=>pad.rightShoulder,MvpPadControl.LeftTrigger=>pad.leftTrigger,MvpPadControl.RightTrigger=>pad.rightTrigger,MvpPadControl.Start=>pad.startButton,MvpPadControl.Select=>pad.selectButton,MvpPadControl.LeftStickPress=>pad.leftStickButton,MvpPadControl.RightStickPress=>pad.rightStickButton,MvpPadControl.DpadLeft=>pad.dpad.left,MvpPadControl.DpadRight=>pad.dpad.right,MvpPadControl.DpadUp=>pad.dpad.up,MvpPadControl.DpadDown=>pad.dpad.down,_=>null};}
 /// <summary>
 /// The finally block restores the profile even if Binding throws. Both profile switches clear
 /// controls, so the restored profile is read back from the cache.
 /// </summary>
 static MvpPadControl RuntimeBinding(Gamepad pad,MvpInputAction action){string saved=EditingProfile;try{EditingProfile=MvpDeviceProfiles.KeyFor(pad);return Binding(action);}finally{EditingProfile=saved;}}
 public static bool Held(Gamepad pad,MvpInputAction action){return Control(pad,RuntimeBinding(pad,action))?.isPressed??false;}
 public static bool Pressed(Gamepad pad,MvpInputAction action){return Control(pad,RuntimeBinding(pad,action))?.wasPressedThisFrame??false;}
 /// <summary>
 /// Readings at or below 0.15 count as zero: a trigger at 0.1 gives 0, and one at 0.6 gives 0.6.
 /// </summary>
 public static float Strength(Gamepad pad,MvpInputAction action){float v=Control(pad,RuntimeBinding(pad,action))?.ReadValue() ?? 0f;return v>.15f?v:0f;}
 public static bool DpadFallback(Gamepad pad){string saved=EditingProfile;try{EditingProfile=MvpDeviceProfiles.KeyFor(pad);return DpadMovementFallback;}finally{EditingProfile=saved;}}
 /// <summary>
 /// True only while Left and Right keep their left-stick defaults and no action uses D-pad left or
 /// D-pad right.
 /// </summary>
 public static bool DpadMovementFallback {get{Ensure();return Binding(MvpInputAction.Left)==MvpPadControl.LeftStickLeft&&Binding(MvpInputAction.Right)==MvpPadControl.LeftStickRight&&!controls.Contains(MvpPadControl.DpadLeft)&&!controls.Contains(MvpPadControl.DpadRight);}}
 /// <summary>
 /// Scans controls in enum order and returns the first one pressed this frame, so when two are
 /// pressed together the earlier one wins. If the result is false, the LeftStickLeft out value
 /// carries no meaning.
 /// </summary>
 public static bool TryCapture(Gamepad pad,out MvpPadControl binding){foreach(MvpPadControl candidate in (MvpPadControl[])System.Enum.GetValues(typeof(MvpPadControl))){if(candidate==MvpPadControl.Select)continue;if(Control(pad,candidate)?.wasPressedThisFrame??false){binding=candidate;return true;}}binding=MvpPadControl.LeftStickLeft;return false;}
 public static string Label(MvpPadControl control){return control switch{MvpPadControl.LeftStickLeft=>"LS ←",MvpPadControl.LeftStickRight=>"LS →",MvpPadControl.LeftStickUp=>"LS ↑",MvpPadControl.LeftStickDown=>"LS ↓",MvpPadControl.RightStickLeft=>"RS ←",MvpPadControl.RightStickRight=>"RS →",MvpPadControl.RightStickUp=>"RS ↑",MvpPadControl.RightStickDown=>"RS ↓",MvpPadControl.South=>"A / Cross",MvpPadControl.East=>"B / Circle",MvpPadControl.West=>"X / Square",MvpPadControl.North=>"Y / Triangle",MvpPadControl.LeftShoulder=>"LB / L1",MvpPadControl.RightShoulder=>"RB / R1",MvpPadControl.LeftTrigger=>"LT / L2",MvpPadControl.RightTrigger=>"RT / R2",MvpPadControl.Start=>"Start / Options",MvpPadControl.Select=>"Select / Share",MvpPadControl.LeftStickPress=>"L3",MvpPadControl.RightStickPress=>"R3",MvpPadControl.DpadLeft=>"D-pad ←",MvpPadControl.DpadRight=>"D-pad →",MvpPadControl.DpadUp=>"D-pad ↑",MvpPadControl.DpadDown=>"D-pad ↓",_=>""};} }
}
