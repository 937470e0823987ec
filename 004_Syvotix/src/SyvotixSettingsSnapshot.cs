/*
 * Checks a settings payload in a fixed order and stops at the first failure, reporting one message
 * through error and writing nothing. The checks run in this order: sections and language, volumes,
 * display and screen shake, touch, each device by kind, the gamepad count, then preferences.
 * ValidKeyboard and ValidPad check each device's 12 binding strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem;

namespace Syvotix {
    public static partial class SyvotixSettingsSnapshot {
        /// <summary>
        /// The shape rules an imported (or exported) settings payload must meet before anything is
        /// written: every section present, values in the ranges the stored preferences accept, and
        /// device bindings in the same form TryApply parses (12 per device, no repeats).
        /// </summary>
        public static bool Validate(SyvotixSettingsPayload p,out string error) {
            error=null;
            // A null payload or any null section fails here first, so the later lines can
            // dereference every section.
            if(p==null||p.audio==null||p.graphics==null||p.gameplay==null||p.controls==null||p.preferences==null)return Invalid(out error,"Settings sections are missing");
            if(p.language!="ru"&&p.language!="en")return Invalid(out error,"Unsupported language: "+p.language);
            var a=p.audio;
            if(!new[]{a.master,a.music,a.effects,a.voices,a.commentator}.All(Unit))return Invalid(out error,"Volume outside 0..1");
            if(!SyvotixDisplaySettings.ValidSize(p.graphics.width,p.graphics.height)||!SyvotixDisplaySettings.ValidMode(p.graphics.screenMode))return Invalid(out error,"Unsupported display size or mode");
            if(!Unit(p.gameplay.screenShake))return Invalid(out error,"Screen shake outside 0..1");
            var c=p.controls;
            // touchMode must be 0, 1 or 2.
            if(c.touchMode<0||c.touchMode>2||!ValidTouchControls(c))return Invalid(out error,"Invalid touch controls");
            // Null entries are rejected before the loop, so d.deviceKey below cannot throw.
            if(c.devices==null||c.devices.Any(d=>d==null))return Invalid(out error,"Device list is missing");
            var keys=new HashSet<string>(StringComparer.Ordinal);
            foreach(var d in c.devices){
                // Keys are compared ordinally and are case-sensitive, so "Pad1" and "pad1" count
                // as different devices.
                if(string.IsNullOrEmpty(d.deviceKey)||!keys.Add(d.deviceKey)||d.bindings==null)return Invalid(out error,"Duplicate or unnamed device");
                // deviceKey must equal kind, and keys are unique, so there is at most one kb1 and
                // one kb2.
                if(d.kind=="kb1"||d.kind=="kb2"){if(d.deviceKey!=d.kind||d.preset<0||d.preset>1||!ValidKeyboard(d.bindings))return Invalid(out error,"Invalid keyboard bindings: "+d.deviceKey);}
                else if(d.kind=="gamepad"){if(d.ordinal<0||d.ordinal>=16||!MvpDeviceProfiles.ValidKey(d.deviceKey,d.fingerprint,d.serialHash,d.ordinal)||!ValidPad(d.bindings))return Invalid(out error,"Invalid gamepad bindings: "+d.deviceKey);}
                else if(d.kind!="touch")return Invalid(out error,"Unknown device kind: "+d.kind);
            }
            // This counts gamepads separately from the 0..15 ordinal check; ordinals themselves
            // are not checked for uniqueness.
            if(c.devices.Count(d=>d.kind=="gamepad")>16)return Invalid(out error,"Too many gamepads");
            var pr=p.preferences;
            if(pr.saveSlot<0||pr.saveSlot>2||!Enum.IsDefined(typeof(PartyCameraMode),pr.cameraMode))return Invalid(out error,"Invalid save slot or camera mode");
            if(pr.localParty==null||!pr.localParty.Valid()||!LobbyCharacterPreferences.ValidChoices(pr.campaignChoices))return Invalid(out error,"Invalid party or character preferences");
            return true;
        }
        static bool Invalid(out string error,string message){error=message;return false;}
        /// <summary>
        /// Each of the 12 slots is "key:&lt;Key name&gt;" (not None) or "mouse:0..2"; no key or
        /// mouse button twice.
        /// </summary>
        static bool ValidKeyboard(string[] bindings){
            if(bindings.Length!=12)return false;
            var seen=new HashSet<string>(StringComparer.Ordinal);
            foreach(var b in bindings){
                // Duplicates are whole-string matches, so "mouse:0" twice fails.
                if(b==null||!seen.Add(b))return false;
                // Enum.TryParse also accepts numeric strings, so "key:5" would parse as the value
                // 5. A leading digit or '-' is therefore refused, and case must match exactly.
                if(b.StartsWith("key:",StringComparison.Ordinal)){var name=b.Substring(4);if(name.Length==0||char.IsDigit(name[0])||name[0]=='-'||!Enum.TryParse(name,false,out Key key)||!Enum.IsDefined(typeof(Key),key)||key==Key.None)return false;}
                else if(b!="mouse:0"&&b!="mouse:1"&&b!="mouse:2")return false;
            }
            return true;
        }
        /// <summary>
        /// Each of the 12 slots is "pad:&lt;control name&gt;"; Select stays reserved.
        /// </summary>
        static bool ValidPad(string[] bindings){
            if(bindings.Length!=12)return false;
            var seen=new HashSet<MvpPadControl>();
            foreach(var b in bindings){
                if(b==null||!b.StartsWith("pad:",StringComparison.Ordinal))return false;
                var name=b.Substring(4);
                // Duplicates are caught after parsing, by enum value rather than by text.
                if(name.Length==0||char.IsDigit(name[0])||name[0]=='-'||!Enum.TryParse(name,false,out MvpPadControl control)||!Enum.IsDefined(typeof(MvpPadControl),control)||control==MvpPadControl.Select||!seen.Add(control))return false;
            }
            return true;
        }
    }
}
