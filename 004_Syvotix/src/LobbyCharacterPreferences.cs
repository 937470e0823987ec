/*
 * Remembers, per save, which character each lobby or campaign seat last picked, stored as one JSON
 * document through the save backend. The constructor loads and checks that document. On any
 * failure the in-memory list stays empty, the raw text stays in committed, and writing is turned
 * off so the text is never replaced. Remember changes one entry and Import replaces the whole
 * list. Both first re-read the key and refuse if the stored text no longer equals committed.
 */
using System; using System.Collections.Generic; using System.Linq; using Syvotix.Progression; using UnityEngine;
namespace Syvotix{
// Per-save memory of the most recent lobby/campaign character choice. Entries are keyed by
// context, input kind, device identity and profile ordinal. A damaged or future-schema file is
// preserved and locally non-writable so it cannot be silently replaced.
public sealed class LobbyCharacterPreferences
{
 public const string Key="lobby-character-preferences.v1.json", Random="*";
 [Serializable]public sealed class Choice{public string Context,DeviceIdentity;public string CharacterId;public LocalDesiredInput Input;public int Ordinal;}
 [Serializable]sealed class File{public int schemaVersion=1;public string kind="lobby-character-preferences";public List<Choice>Choices=new List<Choice>();}
 readonly IMvpSaveBackend backend;readonly File file=new File();string committed;bool writable=true;
 public string Error{get;private set;}
 public LobbyCharacterPreferences(IMvpSaveBackend backend){
  this.backend=backend??throw new ArgumentNullException(nameof(backend));
  try{
   // A missing or empty value means nothing is remembered yet: the default empty file stays and
   // writing remains allowed.
   committed=backend.Read(Key);if(string.IsNullOrEmpty(committed))return;
   var f=JsonUtility.FromJson<File>(committed);
   // Every rejection is thrown so that the catch below marks the instance read-only; file keeps
   // its empty default, so lookups find nothing.
   if(f==null||f.schemaVersion!=1||f.kind!="lobby-character-preferences"||f.Choices==null||f.Choices.Count>96||f.Choices.Any(c=>!Valid(c))||f.Choices.GroupBy(c=>Identity(c.Context,c.Input,c.DeviceIdentity,c.Ordinal)).Any(g=>g.Count()!=1))throw new ArgumentException("Unsupported or damaged lobby character preferences");
   file=f;
  }catch(Exception e){writable=false;Error=e.Message;}
 }
 /// <summary>
 /// Non-gamepad inputs must have no device and ordinal 0, which allows one entry per context and
 /// input. A gamepad needs a device string of 1 to 512 characters and an ordinal from 0 to 3.
 /// </summary>
 public static bool Valid(Choice choice){return choice!=null&&ValidContext(choice.Context)&&choice.Ordinal>=0&&choice.Ordinal<4&&Enum.IsDefined(typeof(LocalDesiredInput),choice.Input)&&choice.Input!=LocalDesiredInput.None&&(choice.Input==LocalDesiredInput.Gamepad?!string.IsNullOrEmpty(choice.DeviceIdentity)&&choice.DeviceIdentity.Length<=512:string.IsNullOrEmpty(choice.DeviceIdentity)&&choice.Ordinal==0)&&ValidCharacter(choice.Context,choice.CharacterId);}
 /// <summary>
 /// An empty id or Random passes in every context. An invaders id must be in
 /// ConquestRunState.NativeIds. A local-N context also accepts ids that LocalCharacterUnlocks
 /// supports, which heroes does not.
 /// </summary>
 static bool ValidCharacter(string context,string id){return string.IsNullOrEmpty(id)||id==Random||(context=="invaders"?Enumerable.Contains(ConquestRunState.NativeIds,id):MvpRunState.SupportedHero(id)||context.StartsWith("local-",StringComparison.Ordinal)&&LocalCharacterUnlocks.Supported(id));}
 static bool ValidContext(string context){return context=="heroes"||context=="invaders"||Enumerable.Range(0,4).Any(i=>context=="local-"+i);}
 /// <summary>
 /// The four fields are joined with newlines. For example, local-1 with a gamepad, device pad and
 /// ordinal 2 gives local-1, the enum's number, pad and 2 on separate lines.
 /// </summary>
 static string Identity(string context,LocalDesiredInput input,string device,int ordinal){return context+"\n"+((int)input)+"\n"+device+"\n"+ordinal;}
 public Choice[] Export(){return file.Choices.Select(c=>new Choice{Context=c.Context,DeviceIdentity=c.DeviceIdentity,CharacterId=c.CharacterId,Input=c.Input,Ordinal=c.Ordinal}).ToArray();}
 public static bool ValidChoices(Choice[] choices){return choices!=null&&choices.Length<=96&&choices.All(Valid)&&choices.GroupBy(c=>Identity(c.Context,c.Input,c.DeviceIdentity,c.Ordinal)).All(g=>g.Count()==1);}
 public bool Import(Choice[] choices){
  if(!writable||!ValidChoices(choices))return false;
  // In-memory state and committed change only after Write returns without throwing.
  try{if(backend.Read(Key)!=committed){Error="Lobby choices changed in another client";return false;}var f=new File{Choices=choices.ToList()};var j=JsonUtility.ToJson(f,true);backend.Write(Key,j);committed=j;file.Choices=f.Choices;return true;}catch(Exception e){Error=e.Message;return false;}
 }
 public bool TryGet(string context,LocalDesiredInput input,string device,int ordinal,out string character){
  var c=file.Choices.FirstOrDefault(v=>Identity(v.Context,v.Input,v.DeviceIdentity,v.Ordinal)==Identity(context,input,device,ordinal));
  // Returns true whenever an entry exists, even one with an empty character, in which case
  // character comes back null.
  character=string.IsNullOrEmpty(c?.CharacterId)?null:c.CharacterId;return c!=null;
 }
 public bool Remember(string context,LocalDesiredInput input,string device,int ordinal,string character){
  Error=null;
  var candidate=new Choice{Context=context,Input=input,DeviceIdentity=device,Ordinal=ordinal,CharacterId=character};
  if(!writable||!Valid(candidate))return false;
  // An entry with the same identity is dropped first, so a repeat choice replaces the old one
  // rather than adding a duplicate. This also lets a full list of 96 entries still have one of
  // them updated.
  var f=new File{Choices=file.Choices.Where(c=>Identity(c.Context,c.Input,c.DeviceIdentity,c.Ordinal)!=Identity(context,input,device,ordinal)).ToList()};
  if(f.Choices.Count>=96){Error="Too many remembered input profiles";return false;}
  f.Choices.Add(candidate);
  // If Write throws but reading the key back yields exactly the new text, the write is taken as
  // done. Otherwise the exception reaches the outer catch and nothing in memory changes.
  try{if(backend.Read(Key)!=committed){Error="Lobby choices changed in another client";return false;}var j=JsonUtility.ToJson(f,true);try{backend.Write(Key,j);}catch{if(backend.Read(Key)!=j)throw;}committed=j;file.Choices=f.Choices;return true;}catch(Exception e){Error=e.Message;return false;}
 }
}
}
