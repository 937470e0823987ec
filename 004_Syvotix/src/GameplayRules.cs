/*
 * Holds friendly-interaction rule toggles, bot-test and subtitle flags, and persists them in
 * PlayerPrefs as JSON tagged with version 1.
 */
using UnityEngine;
namespace Syvotix { [System.Serializable] public sealed class MvpGameplayRules {
 public const string PreferenceKey="Syvotix.GameplayRules.v1"; public int Version=1; public bool FriendlyPush; public bool FriendlyFire; public bool FriendlyBlastImpulse; public bool AllowBotOnlyTests=true; public bool Subtitles=true;
 /// <summary>
 /// Version is not copied; the clone keeps the field default of 1.
 /// </summary>
 public MvpGameplayRules Clone(){return new MvpGameplayRules(){FriendlyPush=FriendlyPush,FriendlyFire=FriendlyFire,FriendlyBlastImpulse=FriendlyBlastImpulse,AllowBotOnlyTests=AllowBotOnlyTests,Subtitles=Subtitles};}
 /// <summary>
 /// Overwrites a fresh default instance, so fields missing from the stored JSON keep their
 /// defaults. Any other version, or malformed JSON, yields the defaults.
 /// </summary>
 public static MvpGameplayRules Load(){try{string raw=PlayerPrefs.GetString(PreferenceKey,"");if(string.IsNullOrEmpty(raw))return new MvpGameplayRules();MvpGameplayRules value=new MvpGameplayRules();JsonUtility.FromJsonOverwrite(raw,value);return value!=null&&value.Version==1?value:new MvpGameplayRules();}catch(System.ArgumentException){return new MvpGameplayRules();}}
 /// <summary>
 /// Refuses to replace data saved with a newer version. Like JSON or storage errors, this returns
 /// false.
 /// </summary>
 public bool Save(){string previous=PlayerPrefs.GetString(PreferenceKey,"");try{if(!string.IsNullOrEmpty(previous)){MvpGameplayRules saved=JsonUtility.FromJson<MvpGameplayRules>(previous);if(saved!=null&&saved.Version>1)return false;}PlayerPrefs.SetString(PreferenceKey,JsonUtility.ToJson(this));PlayerPrefs.Save();return true;}catch(System.ArgumentException){return false;}catch(PlayerPrefsException){return false;}}
}}
