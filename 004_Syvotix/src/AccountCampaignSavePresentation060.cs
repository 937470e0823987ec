/*
 * Produces English and Russian text for account campaign saves and gates an ordinary-save
 * capability read. AccountCampaignSavePresentation060 caches map summaries parsed from save
 * payloads, one per version, and formats state, campaign and slot labels.
 * AccountSaveCapabilityGate060 keeps one pending ReadTicket at a time. It accepts a server
 * response only if that response validates against the ticket's owner, epoch and content within 15
 * seconds, and it then reports whether the accepted selection is still current. Each Revoke bumps
 * a generation that invalidates outstanding tickets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Syvotix{
sealed class AccountCampaignSavePresentation060{
 [Serializable] class Heroes{public Syvotix.Progression.MvpRunState run;}
 [Serializable] class Invaders{public Syvotix.Progression.ConquestRunState State;}
 /// <summary>
 /// Captured is -1 for heroes saves, and Summary reads that as having no capture count.
 /// </summary>
 readonly Dictionary<string,(int Map,int Captured)> summaries=new();
 static string Key(Syvotix.Progression.CampaignSaveVersion version)=>version.Key.StorageKey+"/"+version.Revision+"/"+version.Sha256;
 internal void RememberTyped(Syvotix.Progression.CampaignSaveVersion version,Func<Syvotix.Progression.CampaignSaveVersion,bool> typed){
  // Each version is parsed at most once, and only after the typed check passes. Once there are 128
  // entries, new versions are not added, so their Summary keeps saying details are being checked.
  if(version==null||summaries.ContainsKey(Key(version))||summaries.Count>=128||typed==null||!typed(version))return;
  if(version.Key.Campaign=="heroes"){var value=JsonUtility.FromJson<Heroes>(version.Payload);if(value?.run!=null)summaries.Add(Key(version),(value.run.LevelIndex,-1));}
  else {var value=JsonUtility.FromJson<Invaders>(version.Payload);if(value?.State!=null)summaries.Add(Key(version),(value.State.CurrentMap,value.State.CapturedMaps.Count));}
 }
 internal string Summary(Syvotix.Progression.CampaignSaveVersion version,bool russian){
  if(!summaries.TryGetValue(Key(version),out var detail))return russian?"Сведения о карте ещё проверяются":"Map details are being checked";
  // Map indices are zero-based in the payload. An invaders entry with CurrentMap 4 and 12 captured
  // prints "Map 5 · captured 12 of 69", while a heroes entry with LevelIndex 4 prints only "Map
  // 5".
  var map=(russian?"Карта ":"Map ")+(detail.Map+1);
  return detail.Captured>=0?map+" · "+(russian?"захвачено ":"captured ")+detail.Captured+(russian?" из 69":" of 69"):map;
 }
 /// <summary>
 /// Any campaign id other than heroes is labelled Invaders.
 /// </summary>
 internal static string Campaign(string campaign,bool russian)=>campaign=="heroes"?(russian?"Герои":"Heroes"):(russian?"Захватчики":"Invaders");
 /// <summary>
 /// States without their own arm, such as Failed, fall through to the last message.
 /// </summary>
 internal static string State(AccountSaveUiState060 state,bool russian)=>state switch{
  AccountSaveUiState060.Preparing=>russian?"Готовим сохранения аккаунта":"Preparing account saves",
  AccountSaveUiState060.Ready=>russian?"Выберите действие со слотом":"Choose an action for a slot",
  AccountSaveUiState060.Reading=>russian?"Обновляем список сохранений":"Refreshing the save list",
  AccountSaveUiState060.ReadOnly=>russian?"Список доступен. Надёжная запись на этом устройстве сейчас недоступна":"The list is available. Reliable saving is currently unavailable on this device",
  AccountSaveUiState060.Offline=>russian?"Нет связи. Сохранённые копии доступны":"No connection. Cached copies remain available",
  AccountSaveUiState060.SessionLost=>russian?"Войдите снова, чтобы открыть сохранения аккаунта":"Sign in again to open account saves",
  AccountSaveUiState060.Queued=>russian?"Сохранение ожидает отправки":"The save is waiting to be sent",
  AccountSaveUiState060.NativeWaiting=>russian?"Подключите сохранённых участников и подтвердите готовность":"Join the saved party and confirm readiness",
  AccountSaveUiState060.NativeRestored=>russian?"Выбранная кампания восстановлена":"The selected campaign has been restored",
  AccountSaveUiState060.Choosing=>russian?"Проверяем выбранную версию. Обе копии сохраняются":"Checking the selected version. Both copies are retained",
  AccountSaveUiState060.OwnerChosenRemote=>russian?"Выбрана серверная копия. Исходная местная версия сохранена":"The server copy was selected. The original local version is retained",
  AccountSaveUiState060.OwnerChosenLocal=>russian?"Выбрана местная копия. Отправьте её, когда будете готовы":"The local copy was selected. Send it when you are ready",
  _=>russian?"Действие не завершено. Сохранённые копии остаются доступны":"The action did not finish. Retained copies remain available"};
 internal static string Slot(Syvotix.Progression.CampaignAccountJournalState state,bool ownerChosen,bool russian){
  // A pending local save takes precedence. It counts as a conflict only when some remote has a
  // higher revision and a different state, so a newer remote with an equal state still shows as
  // waiting.
  if(state.Pending!=null){foreach(var remote in state.Remotes)if(remote.Revision>state.Pending.State.Revision&&!remote.SameState(state.Pending.State))return russian?"конфликт: выберите копию":"conflict: choose a copy";return russian?"ожидает отправки":"waiting to send";}
  // Labels are tested in order, so ownerChosen matters only when there is no pending save, and a
  // receipt outranks the remote count.
  if(ownerChosen)return russian?"выбор сохранён":"choice retained";
  if(state.Receipt!=null)return russian?"сохранено":"saved";
  if(state.Remotes.Length==0)return russian?"пустой слот":"empty slot";
  return russian?"серверная копия":"server copy";
 }}
internal readonly struct AccountSaveCapabilityIdentity060{
 internal readonly Guid Owner;
 internal readonly long Epoch;
 internal readonly bool Registered;
 internal AccountSaveCapabilityIdentity060(Guid owner,long epoch,bool registered){Owner=owner;Epoch=epoch;Registered=registered;}
}
internal sealed class AccountSaveCapabilityGate060{
 internal sealed class ReadTicket{
  internal readonly Guid Owner;
  internal readonly long Epoch,Generation,Started,Deadline;
  internal readonly string Content;
  internal ReadTicket(Guid owner,long epoch,long generation,long started,long deadline,string content){
   Owner=owner;Epoch=epoch;Generation=generation;Started=started;Deadline=deadline;Content=content;
  }
 }
 readonly Func<AccountSaveCapabilityIdentity060> identity;
 readonly IReviewedOrdinarySaveRegistry060 dependency;
 /// <summary>
 /// Every Revoke increments this value. A ticket remembers the value it was issued under and stops
 /// counting once it moves.
 /// </summary>
 long generation;
 ReadTicket pending,accepted;
 object selection;
 internal AccountSaveCapabilityGate060(
  Func<AccountSaveCapabilityIdentity060> current,
  IReviewedOrdinarySaveRegistry060 reviewed=null)
 {identity=current;dependency=reviewed;}
 internal void Revoke()
 {
  if(generation==long.MaxValue)throw new InvalidOperationException("Capability generation exhausted");
  generation++;pending=null;accepted=null;selection=null;
 }
 bool IdentityMatches(ReadTicket t)
 {
  try{var present=identity();return present.Registered&&present.Owner==t.Owner&&present.Epoch==t.Epoch;}
  catch{return false;}
 }
 internal ReadTicket Begin(string packagedContent,long monotonicMilliseconds)
 {
  // Begin revokes first, so starting a new read always discards any pending or accepted one.
  Revoke();var start=generation;
  // The time bound keeps monotonicMilliseconds+15000 from overflowing. Content must be exactly
  // "sha256:" followed by 64 lowercase hex digits, 71 characters in all.
  if(identity==null||dependency==null||monotonicMilliseconds<0||
   monotonicMilliseconds>long.MaxValue-15000||packagedContent==null||
   packagedContent.Length!=71||
   !packagedContent.StartsWith("sha256:",StringComparison.Ordinal))return null;
  for(int index=7;index<71;index++)
   if((packagedContent[index]<'0'||packagedContent[index]>'9')&&
    (packagedContent[index]<'a'||packagedContent[index]>'f'))return null;
  AccountSaveCapabilityIdentity060 present;
  try{present=identity();}catch{return null;}
  // The identity callback may itself call Revoke, so the generation is compared with start before
  // the ticket is issued.
  if(start!=generation||!present.Registered||present.Owner==Guid.Empty||present.Epoch<=0)return null;
  // A read started at 1000 ms gets a deadline of 16000, so a Complete at 16001 is refused.
  var ticket=new ReadTicket(present.Owner,present.Epoch,start,monotonicMilliseconds,
   monotonicMilliseconds+15000,packagedContent);
  pending=ticket;return ticket;
 }
 internal bool Complete(ReadTicket ticket,byte[] originalResponse,long monotonicMilliseconds)
 {
  if(ticket==null||!ReferenceEquals(pending,ticket)||ticket.Generation!=generation||
   dependency==null||originalResponse==null||
   monotonicMilliseconds<ticket.Started||monotonicMilliseconds>ticket.Deadline)return false;
  var original=generation;object selected=null;bool accepted;
  try
  {
   int maximum=dependency.MaximumResponseBytes;
   // Responses are limited to the registry's maximum, and that maximum must itself lie between 1
   // and 65536 bytes.
   if(maximum<1||maximum>65536||originalResponse.Length<1||originalResponse.Length>maximum)
    return false;
   // The validator receives a clone, so nothing it does to the array reaches the caller's buffer.
   var copy=(byte[])originalResponse.Clone();
   // Identity is checked before and after validation, so a change of owner or epoch during the
   // registry calls rejects the response.
   accepted=IdentityMatches(ticket)&&dependency.TryValidateExact(copy,ticket.Owner,ticket.Epoch,
    ticket.Content,out selected)&&selected!=null&&dependency.IsCurrent(selected)&&
    IdentityMatches(ticket);
  }
  catch{accepted=false;}
  if(!accepted||original!=generation||!ReferenceEquals(pending,ticket)||
   ticket.Generation!=generation)return false;
  pending=null;this.accepted=ticket;this.selection=selected;
  return true;
 }
 internal bool Current
 {get{
  var read=accepted;var value=selection;var before=generation;
  if(read==null||value==null||dependency==null)return false;
  bool current;
  try{current=IdentityMatches(read)&&dependency.IsCurrent(value)&&IdentityMatches(read);}
  catch{current=false;}
  // stable is false when a Revoke or Complete ran during the checks; the result is then false,
  // with no further revoke. A selection that has simply stopped being current, with nothing else
  // changed, revokes the gate.
  var stable=before==generation&&ReferenceEquals(accepted,read)&&ReferenceEquals(selection,value)&&
   read.Generation==generation;
  if(!current&&stable)Revoke();
  return current&&stable;
 }}
}
}
