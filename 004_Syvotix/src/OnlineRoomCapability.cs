/*
 * Holds a room preset's id, expected hash, canonical JSON and parsed configuration, and decides
 * whether that configuration may be used. Accept normalizes optional nulls first and then requires
 * every check to pass; rawConfiguration is not serialized, so it must be set before Accept or the
 * final comparison decides the result on its own.
 */
using System;using System.Linq;using UnityEngine;using Syvotix.Online;namespace Syvotix{[Serializable]public sealed class OnlineRoomCapability055{public string presetId,configurationHash,canonicalJson;public TrustedRoomConfigurationV2 configuration;[NonSerialized]public string rawConfiguration;
/// <summary>
/// A null mode skips the mode check. presetId must be 1 to 80 ASCII letters, digits, '-', '_' or
/// '.', so "a.b_1" passes and "a b" fails.
/// </summary>
public bool Accept(string content,string mode){if(configuration==null)return false;configuration.NormalizeExpectedOptionalNulls();if(!(!string.IsNullOrEmpty(presetId)&&presetId.Length<=80&&presetId.All(c=>(c>='A'&&c<='Z')||(c>='a'&&c<='z')||(c>='0'&&c<='9')||c=='-'||c=='_'||c=='.')&&configuration.RuntimeSupported(out _)&&configuration.contentVersion==content&&(mode==null||configuration.mode==mode)&&configuration.ConfigurationHash()==configurationHash&&configuration.Canonical()==canonicalJson))return false;return rawConfiguration==canonicalJson;}
/// <summary>
/// Only the campaign_invaders kind is limited, to map key R23.03; a null configuration gives false.
/// </summary>
public bool NewCampaignStartSupported{get{return configuration!=null&&(configuration.gameKind!="campaign_invaders"||configuration.mapKey=="R23.03");}}}}
