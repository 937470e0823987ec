/*
 * Holds a validated snapshot of a party for a room request: the room configuration, one to four
 * participants with distinct local slots 0–3, an optional progression import and a checked
 * requirements hash.
 */
using System;using System.Collections.Generic;using System.Threading.Tasks;using Syvotix.Contracts060;using Syvotix.Progression;

namespace Syvotix.Client060
{
 public sealed class RoomPartyCapture060
 {
  public readonly RoomroomConfiguration060 Configuration;public readonly IReadOnlyList<RoomParticipantIntent060> Participants;public readonly ProfileImportOwnerProfile060 ProgressionImport;public readonly string RequirementsHash;
  /// <summary>
  /// Participants are copied into a new read-only list, so later changes to the caller's list have
  /// no effect. A null participant or a repeated slot throws invalid_request. progressionImport is
  /// not checked and may be null. RequirementsHash stores the value returned by
  /// ContractDomains060.Sha256.
  /// </summary>
  public RoomPartyCapture060(RoomroomConfiguration060 configuration,IReadOnlyList<RoomParticipantIntent060> participants,ProfileImportOwnerProfile060 progressionImport,string requirementsHash){Configuration=configuration??throw new ArgumentNullException("configuration");if(participants==null||participants.Count<1||participants.Count>4)throw new ContractException060("invalid_request");var copy=new List<RoomParticipantIntent060>();var slots=new HashSet<int>();foreach(var participant in participants){if(participant==null||!slots.Add(participant.Node.AsObject()["localSlot"].AsInt32(0,3)))throw new ContractException060("invalid_request");copy.Add(participant);}Participants=copy.AsReadOnly();ProgressionImport=progressionImport;RequirementsHash=ContractDomains060.Sha256(requirementsHash);}
 }
}
