/*
 * Validates campaign save payloads held as JSON text and either classifies them into a wire-format
 * label or checks legacy saves, runtime checkpoints and headers. Each entry point builds one or
 * more Scan instances, a strict single-pass JSON validator that records scalar values under dotted
 * paths up to four members deep. Callers then query those paths with typed getters. Embedded
 * mission snapshots are base64 gzip blobs that CheckMission bounds, decompresses, hashes and scans
 * again as JSON. The Try methods turn validation exceptions into a false result with a message,
 * while the Require methods let them propagate.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace Syvotix.Progression
{
	public static class CampaignSaveFormatSuccessor060
	{
		/// <summary>
		/// Parsing happens before the campaign name is checked, so a null or oversized payload
		/// fails with the byte-bound message even when the campaign is also unknown.
		/// </summary>
		public static bool TryGetWireFormat (string campaign, string payloadJson, out string wireFormat, out string error)
		{
			wireFormat = null; error = null;
			try {
				var p = new Scan(payloadJson, false);
				p.Read();
				bool heroes = campaign == "heroes";
				if (!heroes && campaign != "invaders") throw new InvalidDataException("Unknown save namespace");
				int schema = p.Int(heroes ? "schemaVersion" : "SchemaVersion");
				int mode = p.Int(heroes ? "run.mode" : "State.Campaign.mode");
				if (mode < 0 || mode > 1) throw new InvalidDataException("Save life mode");
				// A save counts as fresh when it uses the newest schema for its campaign and mode:
				// heroes 6, invaders mode 0 schema 2, invaders mode 1 schema 3. For example,
				// invaders mode 1 with schema 2 is an older iron save.
				bool fresh = heroes ? schema == 6 : (mode == 0 ? schema == 2 : schema == 3);
				if (heroes && schema != 5 && schema != 6) throw new InvalidDataException("Unsupported save schema");
				if (!heroes && (mode == 0 ? schema != 1 && schema != 2 : schema != 2 && schema != 3)) throw new InvalidDataException("Unsupported save schema");
				// Fresh saves must also carry content and catalog bindings (and, for invaders, a
				// runtime version), so their root member set is larger; any extra or missing root
				// member is rejected.
				p.ExactRoot(heroes ? (fresh ? new[]{"schemaVersion","kind","run","contentVersion","portalCatalogSha256"} : new[]{"schemaVersion","kind","run"}) : (fresh ? new[]{"SchemaVersion","Kind","State","RuntimeJson","RuntimeVersion","ContentVersion","PortalCatalogSha256"} : new[]{"SchemaVersion","Kind","State","RuntimeJson"}));
				if (p.String(heroes ? "kind" : "Kind") != (heroes ? "run" : "conquest-campaign")) throw new InvalidDataException("Save kind mismatch");
				if (fresh) {
					// The content version must be "sha256:" followed by 64 lowercase hex digits
					// (71 characters), and the catalog hash must be the bare 64 digits.
					if (!Content(p.String(heroes ? "contentVersion" : "ContentVersion")) || !Hex(p.String(heroes ? "portalCatalogSha256" : "PortalCatalogSha256"))) throw new InvalidDataException("Missing successor content/catalog binding");
				} else {
					// The first scan is non-legacy, so older saves are parsed a second time in
					// legacy mode only to apply the portal member-name and CatalogId rejections.
					new Scan(payloadJson, true, true).Read();
				}
				CheckMission(p, heroes ? "run" : "State.Campaign", fresh);
				if (!heroes) {
					if (fresh && p.Int("RuntimeVersion") != 2) throw new InvalidDataException("Conquest runtime version");
					// A null or empty RuntimeJson is allowed and skipped; otherwise the nested
					// runtime and its entry checkpoints are validated with the same freshness.
					string inner; if (p.OptionalString("RuntimeJson", out inner) && inner.Length>0) CheckRuntime(inner,!fresh,true,0);
				}
				// The label encodes campaign, mode and schema, e.g. heroes schema 5 gives
				// "heroes-run-v5" and invaders mode 0 schema 2 gives "invaders-conquest-v2".
				wireFormat = heroes ? (fresh ? "heroes-run-v6":"heroes-run-v5") : (mode==0 ? (fresh ? "invaders-conquest-v2":"invaders-conquest-v1") : (fresh ? "invaders-iron-v3":"invaders-iron-v2"));
				return true;
			} catch(Exception ex) when (ex is ArgumentException || ex is InvalidDataException || ex is IOException || ex is FormatException || ex is OverflowException) { error = ex.Message; return false; }
		}
		public static bool TryValidateRawFormat (string campaign, string wireFormat, string payloadJson, out string error)
		{
			string actual; if (!TryGetWireFormat(campaign,payloadJson,out actual,out error)) return false;
			// A payload that parses correctly still fails when its detected format differs from
			// the one it was declared under.
			if (actual!=wireFormat) { error = "Immutable body/format mismatch"; return false; }
			return true;
		}
		/// <summary>
		/// Structural validation with portal member names and CatalogId values rejected, and with
		/// no scalar values retained.
		/// </summary>
		public static void RequireLegacyNoPortal (string json) { new Scan(json,true,true,false).Read(); }
		/// <summary>
		/// With member-name rejection off, only the CatalogId value check of legacy mode still
		/// applies.
		/// </summary>
		public static void RequireNoPortalIdentifiers (string json) { new Scan(json,true,false,false).Read(); }
		/// <summary>
		/// Only schemas 1 through 5 are accepted, and a mission snapshot is allowed only from
		/// schema 5; a missing hasMissionSnapshot member means no snapshot.
		/// </summary>
		public static void RequireLegacyLocalHeroes(string json){ var p=new Scan(json,true); p.Read(); p.ExactRoot(new[]{"schemaVersion","kind","run"}); int s=p.Int("schemaVersion"); if(s<1||s>5||p.String("kind")!="run")throw new InvalidDataException("Unsupported legacy local hero save"); bool has; if(p.OptionalBool("run.hasMissionSnapshot",out has)&&has){ if(s<5)throw new InvalidDataException("Historical hero schema cannot contain full mission"); CheckMission(p,"run",false);} }
		/// <summary>
		/// The schema is tied to the mode: mode 0 needs schema 1 and mode 1 needs schema 2,
		/// matching the older invaders formats accepted by TryGetWireFormat.
		/// </summary>
		public static void RequireLegacyLocalConquest(string json){ var p=new Scan(json,true); p.Read(); p.ExactRoot(new[]{"SchemaVersion","Kind","State","RuntimeJson"}); int m=p.Int("State.Campaign.mode"); if(m<0||m>1||p.Int("SchemaVersion")!=(m==1?2:1)||p.String("Kind")!="conquest-campaign")throw new InvalidDataException("Unsupported legacy local conquest save"); bool has; if(p.OptionalBool("State.Campaign.hasMissionSnapshot",out has)&&has)CheckMission(p,"State.Campaign",false); string inner; if(p.OptionalString("RuntimeJson",out inner)&&inner.Length>0)CheckRuntime(inner,true,true,0); }
		public static void RequireLegacyConquestRuntime(string json){ CheckRuntime(json,true,true,0); }
		/// <summary>
		/// Succeeds even when kind is absent or null, leaving kind null; only schemaVersion must be
		/// an integer.
		/// </summary>
		public static bool TryReadLowerVersionHeader(string json, out int schema, out string kind) { schema=0; kind=null; if(json==null) return false; try { var p=new Scan(json,false); p.Read(); schema=p.Int("schemaVersion"); p.OptionalString("kind",out kind); return true; } catch(Exception ex) when(ex is ArgumentException || ex is InvalidDataException || ex is IOException || ex is FormatException || ex is OverflowException) { return false; } }
		/// <summary>
		/// The run id must be exactly 32 hex digits with no separators (Guid format "N"); runId
		/// keeps the read string even when that check fails.
		/// </summary>
		public static bool TryReadExactRunId(string campaign,string json,out string runId){runId=null; if(campaign!="heroes"&&campaign!="invaders")return false; try{var p=new Scan(json,false);p.Read();runId=p.String(campaign=="heroes"?"run.campaignRunId":"State.Campaign.campaignRunId");Guid g;return Guid.TryParseExact(runId,"N",out g);}catch(Exception ex) when(ex is ArgumentException || ex is InvalidDataException || ex is IOException || ex is FormatException || ex is OverflowException){return false;}}
		/// <summary>
		/// Unlike Int, the raw number text must be exactly "0" or "1", so "-0", "1.0" or "1e0" are
		/// refused.
		/// </summary>
		public static bool TryReadExactLifeMode(string campaign,string json,out int mode){mode=-1; if(campaign!="heroes"&&campaign!="invaders")return false; try{var p=new Scan(json,false);p.Read();mode=p.ExactLifeMode(campaign=="heroes"?"run.mode":"State.Campaign.mode");return true;}catch(Exception ex) when(ex is ArgumentException || ex is InvalidDataException || ex is IOException || ex is FormatException || ex is OverflowException){mode=-1;return false;}}
		/// <summary>
		/// Version 1 runtimes are scanned in legacy mode and version 2 in strict mode, and the
		/// inner Version member must repeat the requested number.
		/// </summary>
		public static void RequireHeroRuntimeVersion(string json, int version) { if(version!=1&&version!=2)throw new InvalidDataException("Unsupported hero runtime version"); var p=new Scan(json,version==1); p.Read(); if(p.Int("Version")!=version)throw new InvalidDataException("Hero inner runtime version mismatch"); }
		/// <summary>
		/// Bounds are checked before any allocation: base64 of at most 2 MiB of gzip is
		/// ceil(2097152/3)*4 = 2796204 characters. The base64 round trip rejects whitespace and
		/// other non-canonical encodings. Decompression must yield exactly RawBytes bytes with
		/// nothing after them, and the lowercase SHA-256 hex of those bytes must equal Sha256. The
		/// bytes must then be strict UTF-8 JSON whose Version matches the envelope's.
		/// </summary>
		private static void CheckMission(Scan p,string path,bool fresh){bool has=p.Bool(path+".hasMissionSnapshot"); if(!has)return; string q=path+".missionSnapshot."; if(p.Int(q+"Version")!=(fresh?2:1))throw new InvalidDataException("Mission envelope version mismatch"); int raw=p.Int(q+"RawBytes"); if(raw<1||raw>24*1024*1024)throw new InvalidDataException("Mission raw bound"); string hash=p.String(q+"Sha256"); string data=p.String(q+"Data"); if(!Hex(hash)||data.Length>2796204)throw new InvalidDataException("Mission envelope bound"); byte[] gz=Convert.FromBase64String(data); if(gz.Length>2*1024*1024||Convert.ToBase64String(gz)!=data)throw new InvalidDataException("Noncanonical mission base64"); byte[] raw0=new byte[raw]; using(var input=new MemoryStream(gz))using(var g=new GZipStream(input,CompressionMode.Decompress)){int at=0,n;while(at<raw&&(n=g.Read(raw0,at,raw-at))>0)at+=n;if(at!=raw||g.ReadByte()!=-1)throw new InvalidDataException("Mission decoded size mismatch");} using(var sha=SHA256.Create()) if(BitConverter.ToString(sha.ComputeHash(raw0)).Replace("-","").ToLowerInvariant()!=hash)throw new InvalidDataException("Mission byte hash mismatch"); var inner=new Scan(new UTF8Encoding(false,true).GetString(raw0),!fresh); inner.Read(); if(inner.Int("Version")!=(fresh?2:1))throw new InvalidDataException("Mission inner version mismatch"); }
		/// <summary>
		/// Depth allows the outer runtime plus one nested EntryRuntimeJson; a third level throws.
		/// In strict mode every entry state must declare hasMissionSnapshot, while legacy mode
		/// checks the mission only when that flag is present and true.
		/// </summary>
		private static void CheckRuntime(string json,bool legacy,bool conquest,int depth){if(depth>1)throw new InvalidDataException("Recursive entry checkpoint"); var p=new Scan(json,legacy); p.Read(); string entry; if(p.OptionalString("EntryStateJson",out entry)&&entry.Length>0){var e=new Scan(entry,legacy); e.Read(); bool has; if(!legacy||(e.OptionalBool("Campaign.hasMissionSnapshot",out has)&&has))CheckMission(e,"Campaign",!legacy);} string runtime; if(p.OptionalString("EntryRuntimeJson",out runtime)&&runtime.Length>0)CheckRuntime(runtime,legacy,conquest,depth+1);}
		/// <summary>
		/// Only lowercase digits are accepted, so uppercase hashes never match what CheckMission
		/// computes.
		/// </summary>
		private static bool Hex(string s) { if (s==null||s.Length!=64) return false; foreach(char c in s) { if(!((c>='0'&&c<='9')||(c>='a'&&c<='f'))) return false; } return true; }
		private static bool Content(string s) { return s!=null && s.StartsWith("sha256:",StringComparison.Ordinal) && Hex(s.Substring(7)); }
		/// <summary>
		/// The parser walks the text once with a cursor, keeping the current member path and the
		/// member names seen at each depth. Every failure goes through Bad or throws
		/// InvalidDataException.
		/// </summary>
		private sealed class Scan {
			private readonly string text; private readonly bool legacy,forbidMember,captureMetadata; private int at, nodes; private HashSet<string> root;
			private readonly List<string> path=new List<string>();
			/// <summary>
			/// One reusable name set per nesting depth (0 to 48). A set is cleared when the next
			/// object at that depth starts, and only the root uses slot 0, so it survives for
			/// ExactRoot.
			/// </summary>
			private readonly HashSet<string>[] objectNames=new HashSet<string>[49];
			private readonly List<string> memberNames=new List<string>();
			/// <summary>
			/// Maps a dotted path to its JSON kind ('s', 'd', 'b', 'n') and its raw text. The text
			/// is null where metadata is not captured, such as under arrays.
			/// </summary>
			private readonly Dictionary<string,Tuple<char,string>> selected=new Dictionary<string,Tuple<char,string>>();
			/// <summary>
			/// The 64 MiB limit is measured in strict UTF-8 bytes, so text with unpaired surrogates
			/// throws here before parsing.
			/// </summary>
			public Scan(string text,bool legacy,bool forbidMember=true,bool captureMetadata=true){if(text==null||new UTF8Encoding(false,true).GetByteCount(text)>64*1024*1024)throw new InvalidDataException("Save JSON byte bound");this.text=text;this.legacy=legacy;this.forbidMember=forbidMember;this.captureMetadata=captureMetadata;}
			private void Bad(){throw new InvalidDataException("Malformed, duplicate, oversized or incompatible save JSON");}
			private void White(){while(at<text.Length&&(text[at]==' '||text[at]=='\n'||text[at]=='\r'||text[at]=='\t'))at++;}
			private bool Take(char c){White(); if(at<text.Length&&text[at]==c){at++;return true;}return false;}
			private void Need(char c){if(!Take(c))Bad();}
			/// <summary>
			/// Exactly one root object is allowed, followed only by whitespace.
			/// </summary>
			public void Read(){root=Object(0);White();if(at!=text.Length)Bad();}
			public void ExactRoot(string[] names){if(!root.SetEquals(names))Bad();}
			private Tuple<char,string> Get(string name,char kind){ Tuple<char,string> v; if(!selected.TryGetValue(name,out v)||v.Item1!=kind)throw new InvalidDataException("Missing/wrong typed save member: "+name); return v; }
			public int ExactLifeMode(string name){string s=Get(name,'d').Item2; if(s!="0"&&s!="1")throw new InvalidDataException("Exact life mode integer required"); return s=="0"?0:1;}
			/// <summary>
			/// Integer parsing without decimal or exponent styles turns valid JSON numbers such as
			/// "2.0" or "2e0" into a format error.
			/// </summary>
			public int Int(string name){int v;if(!int.TryParse(Get(name,'d').Item2,NumberStyles.AllowLeadingSign,CultureInfo.InvariantCulture,out v))throw new InvalidDataException("Integral save field required: "+name);return v;}
			public bool Bool(string name){return Get(name,'b').Item2=="true";}
			public bool OptionalBool(string name,out bool value){value=false;Tuple<char,string> v;if(!selected.TryGetValue(name,out v))return false;if(v.Item1!='b')Bad();value=v.Item2=="true";return true;}
			public string String(string name){return Get(name,'s').Item2;}
			/// <summary>
			/// Absent and JSON null both report false; any other non-string kind is malformed.
			/// </summary>
			public bool OptionalString(string name,out string value){value=null;Tuple<char,string> v;if(!selected.TryGetValue(name,out v))return false;if(v.Item1=='n')return false;if(v.Item1!='s')Bad();value=v.Item2;return true;}
			private HashSet<string> Object(int depth){
				Need('{');
				var names=objectNames[depth];
				if(names==null) objectNames[depth]=names=new HashSet<string>(StringComparer.Ordinal); else names.Clear();
				if(Take('}'))return names;
				// Names may not contain '.' or '*' because those characters build the path keys,
				// so "run.mode" can only come from nested members. A repeated name in the same
				// object fails the Add.
				do{string name=Text(true,true);if(name.Length>256||name.IndexOf('.')>=0||name.IndexOf('*')>=0||!names.Add(name)||(legacy&&forbidMember&&(name.Equals("PortalAction",StringComparison.OrdinalIgnoreCase)||name.Equals("PortalAmbient060",StringComparison.OrdinalIgnoreCase))))Bad();Need(':');path.Add(name);Value(depth+1,name);path.RemoveAt(path.Count-1);}while(Take(','));Need('}');
				return names;
			}
			/// <summary>
			/// Values are captured only up to four members deep and never below an array, whose
			/// path step is "*".
			/// </summary>
			private bool SelectMetadata { get { return captureMetadata && path.Count<=4 && path.IndexOf("*")<0; } }
			/// <summary>
			/// Looks for an existing key whose dot-separated parts equal the current path and
			/// reuses that string; otherwise it joins the path, giving the same text either way.
			/// </summary>
			private string MetadataKey(){foreach(string key in selected.Keys){int o=0;bool suffix=true;for(int i=0;i<path.Count;i++){string part=path[i];if(o+part.Length>key.Length||string.CompareOrdinal(key,o,part,0,part.Length)!=0){suffix=false;break;}o+=part.Length;if(i+1<path.Count){if(o>=key.Length||key[o++]!='.'){suffix=false;break;}}}if(suffix&&o==key.Length)return key;}return string.Join(".",path);}
			/// <summary>
			/// Paths under arrays are stored too, with null text, and later elements overwrite
			/// earlier ones. A new key beyond 256 distinct keys is rejected.
			/// </summary>
			private void Remember(char k,string raw){ if(path.Count<=4){string key=MetadataKey();if(selected.Count>=256&&!selected.ContainsKey(key))Bad();selected[key]=new Tuple<char,string>(k,SelectMetadata?raw:null);} }
			/// <summary>
			/// Each value counts toward a four-million node limit, and depth beyond 48 fails before
			/// objectNames could be indexed past its 49 slots.
			/// </summary>
			private void Value(int depth,string member){if(depth>48||++nodes>4000000)Bad();White();if(at>=text.Length)Bad();char c=text[at];if(c=='{'){Object(depth);return;}if(c=='['){at++;path.Add("*");if(!Take(']')){do Value(depth+1,member);while(Take(','));Need(']');}path.RemoveAt(path.Count-1);return;}
				// CatalogId strings are always decoded in legacy mode so the two listed
				// identifiers can be refused even where their text would otherwise be dropped.
				if(c=='"'){string s=Text(SelectMetadata || (legacy && member.Equals("CatalogId",StringComparison.OrdinalIgnoreCase)),false); if(legacy&&member.Equals("CatalogId",StringComparison.OrdinalIgnoreCase)&&(s=="PM060_ORCHESTRANT"||s=="PM060_INTERCOM_HOUND")) Bad(); Remember('s',s); return;}if(c=='t'){Literal("true");Remember('b',"true");return;}if(c=='f'){Literal("false");Remember('b',"false");return;}if(c=='n'){Literal("null");Remember('n',null);return;}
				int start=at; if(c=='-')at++; if(at>=text.Length)Bad();
				// A leading zero ends the integer part, so "01" leaves '1' unread and the
				// enclosing object or array then fails.
				if(text[at]=='0') at++; else if(text[at]>='1'&&text[at]<='9') Digits(); else Bad();
				if(at<text.Length&&text[at]=='.'){at++;int t=at;Digits();if(t==at)Bad();}
				if(at<text.Length&&(text[at]=='e'||text[at]=='E')){at++;if(at<text.Length&&(text[at]=='+'||text[at]=='-'))at++;int t=at;Digits();if(t==at)Bad();}
				// Number text is limited to 128 characters.
				int n=at-start; if(n>128)Bad();
				// Values that overflow double, such as 1e400, become infinity and are rejected.
				double ignored; if(!double.TryParse(text.AsSpan(start,n),NumberStyles.Float,CultureInfo.InvariantCulture,out ignored)||double.IsNaN(ignored)||double.IsInfinity(ignored))Bad();
				Remember('d',SelectMetadata?text.Substring(start,n):null);
			}
			private void Digits(){while(at<text.Length&&text[at]>='0'&&text[at]<='9')at++;}
			private void Literal(string s){if(at+s.Length>text.Length||string.CompareOrdinal(text,at,s,0,s.Length)!=0)Bad();at+=s.Length;}
			private string Text(bool retain=true,bool memberName=false){Need('"');
				// Fast path for names without escapes or control characters before the next quote:
				// the name is taken as is and matched against up to 256 cached strings to avoid
				// copies. Other names fall through to the full decoder.
				if(memberName){ int start=at; int end=text.IndexOf('"',start); if(end>=start){ bool simple=true; for(int i=start;i<end;i++){ if(text[i]=='\\'||text[i]<' '){simple=false;break;} } if(simple){ int length=end-start; if(length>256)Bad(); at=end+1; foreach(string cachedName in memberNames){ if(cachedName.Length==length&&string.CompareOrdinal(text,start,cachedName,0,length)==0)return cachedName; } string name=text.Substring(start,length); if(memberNames.Count<256)memberNames.Add(name); return name; } } }
				// Escapes are decoded one char at a time. A high surrogate must be followed
				// directly by a low one, and a lone low surrogate fails. With retain false, the
				// string is only validated and null is returned.
				var b=retain?new StringBuilder():null;bool high=false;while(at<text.Length){char c=text[at++];if(c=='"'){if(high)Bad();string s=b==null?null:b.ToString();if(s!=null)new UTF8Encoding(false,true).GetByteCount(s);return s;}if(c<' ')Bad();if(c=='\\'){if(at>=text.Length)Bad();char e=text[at++];switch(e){case '"':case '/':case '\\':c=e;break;case 'b':c='\b';break;case 'f':c='\f';break;case 'n':c='\n';break;case 'r':c='\r';break;case 't':c='\t';break;case 'u':ushort code;if(at+4>text.Length||!ushort.TryParse(text.Substring(at,4),NumberStyles.HexNumber,CultureInfo.InvariantCulture,out code)){Bad();break;}c=(char)code;at+=4;break;default:Bad();break;}}if(high){if(!char.IsLowSurrogate(c))Bad();high=false;}else if(char.IsHighSurrogate(c))high=true;else if(char.IsLowSurrogate(c))Bad();b?.Append(c);}Bad();return null;
			}
		}
	}
}
