/*
 * Keeps a durable record of each bot action's exact body and outcome, so a replayed action id
 * under the same binding is recognised. Prepare returns the stored action when the bytes match,
 * throws when they differ, and otherwise creates and commits a new one. Record persists an outcome
 * before updating the in-memory copy. ConsumeEdge hashes an edge body and lets the store decide
 * whether that edge is consumed.
 */
using System;
using Syvotix.Contracts060;

namespace Syvotix.Bots060 {
public sealed class BotOriginalAction060 {
 public readonly BotStamp060 Binding;public readonly string ActionId,Fingerprint;
 private readonly byte[] body;
 public BotOutcome060? Outcome{get;private set;}
 public BotOriginalAction060(BotStamp060 binding,string id,byte[] exactBody){if(string.IsNullOrEmpty(id)||exactBody==null||exactBody.Length==0||exactBody.Length>16384)throw new ArgumentException("Missing bounded original action body");Binding=binding;ActionId=id;body=(byte[])exactBody.Clone();Fingerprint=ExactHash060.Sha256(body);}
 public byte[] CopyBody(){return (byte[])body.Clone();}public bool HasSameBody(byte[] candidate){return ExactHash060.EqualBytes(body,candidate);}
 public void Record(BotOutcome060 outcome){CheckRecordable(outcome);Outcome=outcome;}
 /// <summary>
 /// After a terminal outcome, any further outcome throws; a non-terminal outcome may be replaced.
 /// </summary>
 internal void CheckRecordable(BotOutcome060 outcome){if(outcome.ActionId!=ActionId)throw new InvalidOperationException("Outcome action mismatch");if(Outcome.HasValue&&Outcome.Value.Terminal)throw new InvalidOperationException("Original terminal outcome immutable");}
}
public sealed class BotOriginalActions060 {
 private readonly IBotDurableOriginalStore060 run; public BotOriginalActions060(IBotDurableOriginalStore060 durable){run=durable??throw new ArgumentNullException(nameof(durable));}
 public BotOriginalAction060 Prepare(BotStamp060 binding,string actionId,byte[] exactBody){BotOriginalAction060 prior;if(run.TryRead(binding,actionId,out prior)){if(!prior.HasSameBody(exactBody))throw new ContractException060("conflicting_replay");return prior;}var created=new BotOriginalAction060(binding,actionId,exactBody);run.CommitOriginal(created);return created;}
 /// <summary>
 /// Checks before the durable commit, so a rejected outcome is never persisted, and updates memory
 /// only once the commit returns.
 /// </summary>
 public void Record(BotOriginalAction060 original,BotOutcome060 outcome){original.CheckRecordable(outcome);run.CommitOutcome(original,outcome);original.Record(outcome);}
 /// <summary>
 /// Throws when the action was never prepared under this binding or when the edge body exceeds 4096
 /// bytes; an empty edge body is accepted.
 /// </summary>
 public bool ConsumeEdge(BotStamp060 binding,string actionId,string edgeId,byte[] exactEdgeBody){if(string.IsNullOrEmpty(edgeId)||exactEdgeBody==null||exactEdgeBody.Length>4096||!run.TryRead(binding,actionId,out _))throw new ContractException060("invalid_metadata");return run.TryConsumeEdge(binding,actionId,edgeId,ExactHash060.Sha256(exactEdgeBody));}
}
}
