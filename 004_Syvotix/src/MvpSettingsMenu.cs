/*
 * Converts between the game's scattered local settings and one serializable payload: PlayerPrefs
 * keys, save-store files, and live keyboard, gamepad and touch binding state. Capture first
 * rejects damaged stored preferences, then reads each source into a SyvotixSettingsPayload and
 * validates it before returning it. TryApply validates a payload and writes the two save-store
 * files, then each PlayerPrefs key, recording an undo action per key. On any exception it replays
 * those actions in reverse and restores the files. The static importing flag covers the whole
 * apply, so NotifyLocalCommit raises Changed only for commits made outside an import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syvotix.Audio;
using Syvotix.Campaign;
using Syvotix.Progression;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Syvotix {
    /// <summary>
    /// Capture and TryApply map bus indexes 0 to 4 to master, music, effects, voices and
    /// commentator, so the field order here is not the bus order.
    /// </summary>
    [Serializable] public sealed class SettingsAudio { public bool masterMuted,musicMuted,effectsMuted,commentatorMuted,voicesMuted; public float master=.8f,music=1,effects=1,commentator=1,voices=1; }
    /// <summary>
    /// screenMode holds a FullScreenMode value as an int.
    /// </summary>
    [Serializable] public sealed class SettingsGraphics { public int width=1280,height=720,screenMode=1; }
    /// <summary>
    /// The first five flags travel inside MvpGameplayRules, while assistance, vibration and
    /// screenShake are stored under their own PlayerPrefs keys.
    /// </summary>
    [Serializable] public sealed class SettingsGameplay { public bool friendlyPush,friendlyFire,friendlyBlastImpulse,subtitles=true,allowBotOnlyTests=true,assistance=true,vibration=true; public float screenShake=.75f; }
    [Serializable] public sealed class SettingsControls {
        public int touchMode; public bool forceTouch;
        /// <summary>
        /// Versions 0 and 1 are legacy layouts whose stick areas must be empty; version 2 carries
        /// moveStick and aimStick. Capture always writes 2.
        /// </summary>
        public int touchLayoutVersion;
        public SettingsArea moveStick,aimStick; public SettingsDevice[] devices=Array.Empty<SettingsDevice>(); public SettingsArea[] touchAreas=Array.Empty<SettingsArea>();
    }
    /// <summary>
    /// kind is "kb1", "kb2", "gamepad" or "touch"; bindings entries take the forms "key:&lt;Key
    /// name&gt;", "mouse:&lt;button&gt;" or "pad:&lt;control name&gt;", one per input action.
    /// </summary>
    [Serializable] public sealed class SettingsDevice { public string deviceKey, kind, fingerprint="", serialHash="", alias=""; public int ordinal, preset; public string[] bindings=Array.Empty<string>(); }
    [Serializable] public sealed class SettingsArea { public float x,y,width,height; public Rect Rect => new Rect(x,y,width,height); }
    /// <summary>
    /// Capture clamps saveSlot to 0..2; cameraMode is cast to PartyCameraMode when applied.
    /// </summary>
    [Serializable] public sealed class SettingsPreferences { public int saveSlot; public int cameraMode; public LocalPartyPreset localParty=new LocalPartyPreset(); public LobbyCharacterPreferences.Choice[] campaignChoices=Array.Empty<LobbyCharacterPreferences.Choice>(); }
    public static partial class SyvotixSettingsSnapshot {
        /// <summary>
        /// True only while TryApply is writing, so commits it triggers do not raise Changed.
        /// </summary>
        static bool importing;
        public static event Action Changed;
        public static void NotifyLocalCommit(){ if(!importing) Changed?.Invoke(); }
        /// <summary>
        /// Shape of the stored display record; version must be 1 for it to be accepted or captured.
        /// </summary>
        [Serializable] sealed class Display{public int width,height,mode,version=1;}
        /// <summary>
        /// An empty or missing value passes. A value over 65536 characters, a failed check, or an
        /// ArgumentException from parsing becomes an InvalidOperationException naming the key, and
        /// other exceptions from the check propagate unchanged.
        /// </summary>
        static void CheckStored(string key,Func<string,bool> valid){var raw=PlayerPrefs.GetString(key,"");if(string.IsNullOrEmpty(raw))return;try{if(raw.Length>65536||!valid(raw))throw new InvalidOperationException("Unsupported or damaged preference: "+key);}catch(ArgumentException x){throw new InvalidOperationException("Unsupported or damaged preference: "+key,x);}}
        /// <summary>
        /// Throws on the first stored preference that fails its check, which stops Capture before
        /// it reads anything.
        /// </summary>
        static void CheckStoredPreferences(){
            CheckStored("syvotix.display.settings.v1",raw=>{var d=JsonUtility.FromJson<Display>(raw);return d!=null&&d.version==1&&SyvotixDisplaySettings.ValidSize(d.width,d.height)&&SyvotixDisplaySettings.ValidMode(d.mode);});
            CheckStored("Syvotix.GameplayRules.v1",raw=>JsonUtility.FromJson<MvpGameplayRules>(raw)?.Version==1);
            // The expected array length depends on version: 1 gives 8, 2 gives 10, 3 gives 11, 4
            // gives 12, and mouse must match it. Each action needs exactly one binding, a nonzero
            // key or a mouse button 0..2, so key 0 with mouse -1 fails, and so does a nonzero key
            // with mouse 1. No key or mouse button may repeat an earlier entry.
            foreach(var key in new[]{"Syvotix.Controls.v1","Syvotix.Controls.Keyboard2.v1"})CheckStored(key,raw=>{var k=JsonUtility.FromJson<Keys>(raw);if(k==null||k.version<1||k.version>4||k.preset<0||k.preset>1||k.keys==null||k.mouse==null||k.keys.Length!=(k.version==1?8:k.version==2?10:k.version==3?11:12)||k.mouse.Length!=k.keys.Length)return false;for(int i=0;i<k.keys.Length;i++){if(!Enum.IsDefined(typeof(Key),k.keys[i])||k.mouse[i]<-1||k.mouse[i]>2||k.keys[i]==0==(k.mouse[i]<0))return false;for(int j=0;j<i;j++)if((k.keys[i]!=0&&k.keys[i]==k.keys[j])||(k.mouse[i]>=0&&k.mouse[i]==k.mouse[j]))return false;}return true;});
            CheckStored("Syvotix.Controls.TouchAreas.v1",raw=>MvpTouchLayout.TryDecodeLayout(raw,out _));
            // Accepts at most 16 aliases with ordinals 0..15 and distinct keys.
            CheckStored("Syvotix.Controls.PadAliases.v1",raw=>{var value=JsonUtility.FromJson<Aliases>(raw);return value!=null&&value.version==1&&value.aliases!=null&&value.aliases.Length<=16&&value.aliases.All(x=>x!=null&&x.ordinal>=0&&x.ordinal<16&&MvpDeviceProfiles.ValidKey(x.key,x.fingerprint,x.serialHash,x.ordinal))&&value.aliases.Select(x=>x.key).Distinct().Count()==value.aliases.Length;});
            // Checks the single legacy gamepad key and one key per known device profile; each
            // needs exactly 12 distinct defined controls, none of them Select.
            foreach(string key in new[]{"Syvotix.Controls.Gamepad.v1"}.Concat(MvpDeviceProfiles.All.Select(a=>"Syvotix.Controls.Pad."+a.key)))CheckStored(key,raw=>{var pad=JsonUtility.FromJson<Pad>(raw);return pad!=null&&pad.version==1&&pad.controls!=null&&pad.controls.Length==12&&pad.controls.All(c=>Enum.IsDefined(typeof(MvpPadControl),c)&&c!=(int)MvpPadControl.Select)&&pad.controls.Distinct().Count()==pad.controls.Length;});
        }
        /// <summary>
        /// version defaults to 4, so every record TryApply writes has 12 entries.
        /// </summary>
        [Serializable] sealed class Keys{public int preset,version=4;public int[] keys,mouse;}
        [Serializable] sealed class Pad{public int version=1;public int[] controls;}
        [Serializable] sealed class Aliases{public int version=1;public MvpDeviceProfiles.Alias[] aliases;}
        [Serializable] sealed class Areas{public int version=1;public Rect[] areas;}
        /// <summary>
        /// Builds a payload from the current local state, or throws InvalidOperationException when
        /// stored data is damaged, a save-store file cannot be written, or the result fails
        /// Validate.
        /// </summary>
        public static SyvotixSettingsPayload Capture() {
            CheckStoredPreferences();
            var backend=MvpSaveStore.Backend; var local=new LocalPartyPreferences(backend); var party=local.Load();
            if(!local.CanWrite) throw new InvalidOperationException("Local party preferences cannot be exported: "+local.Error);
            // When no party file exists yet, the four seats get fixed default profile ids, so the
            // export is the same each time for a fresh install.
            bool hadParty=!string.IsNullOrEmpty(backend.Read("local-party-preferences.v1.json"));
            if(!hadParty) for(int i=0;i<4;i++) party.Seats[i].ProfileId="default-local-seat-"+i;
            var preferences=new LobbyCharacterPreferences(backend); if(preferences.Error!=null) throw new InvalidOperationException("Local character preferences cannot be exported: "+preferences.Error);
            var p=new SyvotixSettingsPayload();
            // These screen-based values are a fallback, clamped to at least 320x240, with an
            // unsupported mode replaced by FullScreenWindow; a stored display record replaces
            // them.
            p.graphics=new SettingsGraphics{width=Mathf.Max(320,Screen.width),height=Mathf.Max(240,Screen.height),screenMode=SyvotixDisplaySettings.ValidMode((int)Screen.fullScreenMode)?(int)Screen.fullScreenMode:(int)FullScreenMode.FullScreenWindow};
            p.language=PlayerPrefs.GetString("ui.language","ru");
            var volumes=new float[5]; var mutes=new bool[5];
            // Each bus falls back to its default volume and to unmuted when no value is stored.
            for(int i=0;i<5;i++){var bus=(MvpAudioBus)i;volumes[i]=PlayerPrefs.GetFloat(AudioBusSettings.VolumeKey(bus),AudioBusSettings.DefaultVolume(bus));mutes[i]=PlayerPrefs.GetInt(AudioBusSettings.MuteKey(bus),0)!=0;}
            p.audio=new SettingsAudio{master=volumes[0],music=volumes[1],effects=volumes[2],voices=volumes[3],commentator=volumes[4],masterMuted=mutes[0],musicMuted=mutes[1],effectsMuted=mutes[2],voicesMuted=mutes[3],commentatorMuted=mutes[4]};
            // A display record that cannot be parsed is ignored and the screen-based values stay.
            try{var display=JsonUtility.FromJson<Display>(PlayerPrefs.GetString("syvotix.display.settings.v1",""));if(display!=null&&display.version==1)p.graphics=new SettingsGraphics{width=display.width,height=display.height,screenMode=display.mode};}catch(ArgumentException){}
            var game=MvpGameplayRules.Load();p.gameplay=new SettingsGameplay{subtitles=game.Subtitles,friendlyPush=game.FriendlyPush,friendlyFire=game.FriendlyFire,friendlyBlastImpulse=game.FriendlyBlastImpulse,allowBotOnlyTests=game.AllowBotOnlyTests,assistance=PlayerPrefs.GetInt("Syvotix.Assistance.v1",1)!=0,vibration=PlayerPrefs.GetInt("Syvotix.Vibration.v1",1)!=0,screenShake=PlayerPrefs.GetFloat("Syvotix.ScreenShake.v1",.75f)};
            p.controls.touchMode=(int)MvpInput.TouchMode; p.controls.forceTouch=MvpInput.ForceTouchControls;
            // Stick rectangles are always exported, so the payload is marked as version 2.
            var layout=MvpTouchLayout.CaptureLayout();p.controls.touchLayoutVersion=2;p.controls.moveStick=TouchArea(layout.moveStick);p.controls.aimStick=TouchArea(layout.aimStick);
            p.controls.touchAreas=layout.areas.Select(TouchArea).ToArray();
            // Keyboard bindings are read through the shared EditingRole, so it is switched per
            // role and restored in finally even if reading throws. An action with a mouse button
            // of 0 or more exports as "mouse:N", otherwise as "key:" plus the key name.
            MvpDeviceProfiles.ObserveConnected();var devices=new List<SettingsDevice>(); var originalKeys=MvpKeyboardBindings.EditingRole; try{foreach(LocalKeyboardRole r in new[]{LocalKeyboardRole.Primary,LocalKeyboardRole.Secondary}){MvpKeyboardBindings.EditingRole=r;devices.Add(new SettingsDevice{deviceKey=r==LocalKeyboardRole.Primary?"kb1":"kb2",kind=r==LocalKeyboardRole.Primary?"kb1":"kb2",alias=r.ToString(),preset=MvpKeyboardBindings.IsClassic?0:1,bindings=Enumerable.Range(0,12).Select(i=>MvpKeyboardBindings.GetMouseButton((MvpInputAction)i)<0?"key:"+MvpKeyboardBindings.GetKey((MvpInputAction)i):"mouse:"+MvpKeyboardBindings.GetMouseButton((MvpInputAction)i)).ToArray()});}}finally{MvpKeyboardBindings.EditingRole=originalKeys;}
            // The same pattern applies to gamepads: EditingProfile is switched to each profile's
            // key and restored afterwards, and each of the 12 actions becomes "pad:" plus its
            // control name.
            string originalProfile=MvpGamepadBindings.EditingProfile;try{foreach(var alias in MvpDeviceProfiles.All){MvpGamepadBindings.EditingProfile=alias.key;devices.Add(new SettingsDevice{deviceKey=alias.key,kind="gamepad",fingerprint=alias.fingerprint,serialHash=alias.serialHash,alias=alias.label,ordinal=alias.ordinal,bindings=Enumerable.Range(0,12).Select(i=>"pad:"+MvpGamepadBindings.Binding((MvpInputAction)i)).ToArray()});}}finally{MvpGamepadBindings.EditingProfile=originalProfile;}
            // The touch device entry carries no bindings; touch layout travels in the touchAreas
            // and stick fields instead.
            devices.Add(new SettingsDevice{deviceKey="touch",kind="touch",alias="Touch"}); p.controls.devices=devices.ToArray();
            p.preferences.saveSlot=Mathf.Clamp(PlayerPrefs.GetInt("ui.saveSlot",0),0,2); p.preferences.cameraMode=(int)PartyCameraPolicy.Selection; p.preferences.localParty=party; p.preferences.campaignChoices=preferences.Export();
            if(!Validate(p,out var invalid))throw new InvalidOperationException("Local settings cannot be exported: "+invalid);return p;
        }
        /// <summary>
        /// Copies a Rect into the serializable area form field by field.
        /// </summary>
        static SettingsArea TouchArea(Rect value)=>new SettingsArea{x=value.x,y=value.y,width=value.width,height=value.height};
        /// <summary>
        /// A null area counts as empty, the same as an all-zero one.
        /// </summary>
        static bool EmptyTouchArea(SettingsArea value)=>value==null||(value.x==0&&value.y==0&&value.width==0&&value.height==0);
        /// <summary>
        /// The area list must be complete and valid. Legacy versions 0 and 1 pass only with empty
        /// sticks, version 2 needs both sticks and a full layout check, and any other version
        /// fails.
        /// </summary>
        static bool ValidTouchControls(SettingsControls controls) {
            if(controls.touchAreas==null||controls.touchAreas.Any(a=>a==null)
               ||!MvpTouchLayout.Valid(controls.touchAreas.Select(a=>a.Rect).ToArray())) return false;
            if(controls.touchLayoutVersion==0||controls.touchLayoutVersion==1)
                return EmptyTouchArea(controls.moveStick)&&EmptyTouchArea(controls.aimStick);
            if(controls.touchLayoutVersion==2&&controls.moveStick!=null&&controls.aimStick!=null)
                return MvpTouchLayout.ValidateLayout(new MvpTouchLayoutState{version=2,
                    areas=controls.touchAreas.Select(a=>a.Rect).ToArray(),
                    moveStick=controls.moveStick.Rect,
                    aimStick=controls.aimStick.Rect});
            return false;
        }
        static MvpTouchLayoutState TouchLayout(SettingsControls controls) {
            // Layouts other than version 2 are rebuilt from the area list alone through
            // FromLegacy, discarding any stick fields.
            if(controls.touchLayoutVersion!=2)return MvpTouchLayout.FromLegacy(controls.touchAreas.Select(a=>a.Rect).ToArray());
            return new MvpTouchLayoutState{version=2,areas=controls.touchAreas.Select(a=>a.Rect).ToArray(),
                moveStick=controls.moveStick.Rect,aimStick=controls.aimStick.Rect};
        }
        /// <summary>
        /// True only for a finite value in the closed range 0 to 1.
        /// </summary>
        static bool Unit(float v)=>!float.IsNaN(v)&&!float.IsInfinity(v)&&v>=0&&v<=1;
        /// <summary>
        /// Returns false with an error message, never throwing for a failed apply. The payload is
        /// validated first, so the parsing below relies on that check.
        /// </summary>
        public static bool TryApply(SyvotixSettingsPayload p,out string error) {
            if(!Validate(p,out error))return false;
            // Keeps the previous file contents, null when absent, plus what this call writes, so
            // Restore can undo only its own writes.
            var backend=MvpSaveStore.Backend;string oldParty=backend.Read("local-party-preferences.v1.json"),oldChoices=backend.Read("lobby-character-preferences.v1.json");string appliedParty=null,appliedChoices=null;
            var local=new LocalPartyPreferences(backend);local.Load();var preferences=new LobbyCharacterPreferences(backend);
            // Stops before anything is written when either store reports an error.
            if(!local.CanWrite||preferences.Error!=null){error=local.Error??preferences.Error;return false;}
            // Undo actions are appended in write order. If a later step throws, the catch replays
            // them last to first, saves PlayerPrefs, restores both files and invalidates the
            // caches; a rollback failure is appended to the error text.
            var undo=new List<Action>();
            importing=true;try{
                if(!local.Save(p.preferences.localParty))throw new InvalidOperationException(local.Error??"Could not save party preferences");
                appliedParty=backend.Read("local-party-preferences.v1.json");
                if(!preferences.Import(p.preferences.campaignChoices))throw new InvalidOperationException(preferences.Error??"Could not save lobby choices");
                appliedChoices=backend.Read("lobby-character-preferences.v1.json");
                // Each helper records whether the key existed and its old value, then writes. Its
                // undo action restores or deletes the key only if it still holds the written
                // value, leaving a newer value alone.
                void S(string key,string value){bool had=PlayerPrefs.HasKey(key);string before=PlayerPrefs.GetString(key,"");undo.Add(()=>{if(PlayerPrefs.GetString(key,"")==value){if(had)PlayerPrefs.SetString(key,before);else PlayerPrefs.DeleteKey(key);}});PlayerPrefs.SetString(key,value);}
                // A missing int key reads as 0 for before, but had sends undo down the delete
                // branch instead.
                void I(string key,int value){bool had=PlayerPrefs.HasKey(key);int before=PlayerPrefs.GetInt(key);undo.Add(()=>{if(PlayerPrefs.GetInt(key)==value){if(had)PlayerPrefs.SetInt(key,before);else PlayerPrefs.DeleteKey(key);}});PlayerPrefs.SetInt(key,value);}
                void F(string key,float value){bool had=PlayerPrefs.HasKey(key);float before=PlayerPrefs.GetFloat(key);undo.Add(()=>{if(PlayerPrefs.GetFloat(key)==value){if(had)PlayerPrefs.SetFloat(key,before);else PlayerPrefs.DeleteKey(key);}});PlayerPrefs.SetFloat(key,value);}
                S("ui.language",p.language);
                var levels=new[]{p.audio.master,p.audio.music,p.audio.effects,p.audio.voices,p.audio.commentator};
                var mutes=new[]{p.audio.masterMuted,p.audio.musicMuted,p.audio.effectsMuted,p.audio.voicesMuted,p.audio.commentatorMuted};
                // Index order here matches Capture, so voices goes to bus 3 and commentator to bus
                // 4.
                for(int i=0;i<5;i++){F(AudioBusSettings.VolumeKey((MvpAudioBus)i),levels[i]);I(AudioBusSettings.MuteKey((MvpAudioBus)i),mutes[i]?1:0);}
                S("syvotix.display.settings.v1",JsonUtility.ToJson(new Display{width=p.graphics.width,height=p.graphics.height,mode=p.graphics.screenMode}));
                var rules=new MvpGameplayRules{Subtitles=p.gameplay.subtitles,FriendlyPush=p.gameplay.friendlyPush,FriendlyFire=p.gameplay.friendlyFire,FriendlyBlastImpulse=p.gameplay.friendlyBlastImpulse,AllowBotOnlyTests=p.gameplay.allowBotOnlyTests};
                S("Syvotix.GameplayRules.v1",JsonUtility.ToJson(rules));I("Syvotix.Assistance.v1",p.gameplay.assistance?1:0);
                I("Syvotix.Vibration.v1",p.gameplay.vibration?1:0);F("Syvotix.ScreenShake.v1",p.gameplay.screenShake);
                I("Syvotix.Controls.TouchMode.v1",p.controls.touchMode);I("Syvotix.Controls.ForceTouch.v1",p.controls.forceTouch?1:0);
                // Stored in the layout-state form, converting legacy payloads through TouchLayout.
                S("Syvotix.Controls.TouchAreas.v1",JsonUtility.ToJson(TouchLayout(p.controls)));
                I("ui.saveSlot",p.preferences.saveSlot);I("Syvotix.Camera.Mode.v1",p.preferences.cameraMode);PartyCameraPolicy.SetSelection((PartyCameraMode)p.preferences.cameraMode);
                foreach(var d in p.controls.devices){
                    // Mouse entries start at -1 and keys at 0, so each action ends with exactly
                    // one of the two set.
                    if(d.kind=="kb1"||d.kind=="kb2"){var keys=new int[12];var mouse=Enumerable.Repeat(-1,12).ToArray();
                        // Anything not prefixed "key:" is read as "mouse:" and parsed after its
                        // six-character prefix; a parse failure throws and triggers the rollback.
                        for(int i=0;i<12;i++){var b=d.bindings[i];if(b.StartsWith("key:",StringComparison.Ordinal))keys[i]=(int)Enum.Parse(typeof(Key),b.Substring(4));else mouse[i]=int.Parse(b.Substring(6));}
                        S(d.kind=="kb1"?"Syvotix.Controls.v1":"Syvotix.Controls.Keyboard2.v1",JsonUtility.ToJson(new Keys{preset=d.preset,keys=keys,mouse=mouse}));
                    }else if(d.kind=="gamepad")S("Syvotix.Controls.Pad."+d.deviceKey,JsonUtility.ToJson(new Pad{controls=d.bindings.Select(b=>(int)Enum.Parse(typeof(MvpPadControl),b.Substring(4))).ToArray()}));
                }
                // The alias list is rebuilt from the gamepad devices alone, replacing any stored
                // aliases.
                S("Syvotix.Controls.PadAliases.v1",JsonUtility.ToJson(new Aliases{aliases=p.controls.devices.Where(d=>d.kind=="gamepad").Select(d=>new MvpDeviceProfiles.Alias{key=d.deviceKey,fingerprint=d.fingerprint,serialHash=d.serialHash,label=d.alias,ordinal=d.ordinal}).ToArray()}));
                // Caches are invalidated only after PlayerPrefs.Save, so they reload from the
                // committed values.
                PlayerPrefs.Save();MvpKeyboardBindings.Invalidate();MvpDeviceProfiles.Invalidate();MvpTouchLayout.Invalidate();error="";return true;
            }catch(Exception e){error=e.Message;try{for(int u=undo.Count-1;u>=0;u--)undo[u]();PlayerPrefs.Save();Restore("lobby-character-preferences.v1.json",oldChoices,appliedChoices);Restore("local-party-preferences.v1.json",oldParty,appliedParty);MvpKeyboardBindings.Invalidate();MvpDeviceProfiles.Invalidate();MvpTouchLayout.Invalidate();}catch(Exception rollback){error+="; rollback: "+rollback.Message;}return false;}
            finally{importing=false;}
            // A file is put back only if it still holds exactly what this call wrote; an original
            // of null means the file did not exist, so it is deleted.
            void Restore(string key,string original,string written){if(written!=null&&backend.Read(key)==written){if(original==null)backend.Delete(key);else backend.Write(key,original);}}
        }
    }
}
