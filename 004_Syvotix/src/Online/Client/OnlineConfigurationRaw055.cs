/*
 * Cuts out the raw text of each JSON object found under a "configuration" key, in document order,
 * without parsing it. Callers compare that text character by character with the canonical text a
 * deserializer returns. Malformed or oversized input yields an empty array, never a partial one.
 */
using System;
using System.Collections.Generic;

namespace Syvotix.Online.Client
{
    public static class OnlineConfigurationRaw055
    {
        public static string[] Extract(string json)
        {
            if (json == null || json.Length > 524288) return Array.Empty<string>();
            List<string> result = new List<string>();
            for (int i = 0; i < json.Length; i++)
            {
                if (json[i] != '"') continue;
                int start = i; i++; bool escape=false;
                // A backslash skips the next character, so an escaped quote does not end the
                // string.
                for (; i < json.Length; i++) { if (escape) escape=false; else if (json[i]=='\\') escape=true; else if (json[i]=='"') break; }
                if (i >= json.Length) return Array.Empty<string>();
                string key = json.Substring(start,i-start+1); int after=i+1; while(after<json.Length && char.IsWhiteSpace(json[after])) after++;
                // The key is matched as its raw quoted token, and the object ends where brace
                // depth returns to zero, ignoring braces inside strings. Scanning resumes after
                // that brace, so nested configuration keys are not collected. A 129th object
                // empties the result.
                if (key=="\"configuration\"" && after<json.Length && json[after]==':') { after++; while(after<json.Length && char.IsWhiteSpace(json[after])) after++; if(after>=json.Length||json[after]!='{') return Array.Empty<string>(); int depth=0; int j=after; bool text=false; escape=false; for(;j<json.Length;j++){char c=json[j]; if(text){if(escape)escape=false;else if(c=='\\')escape=true;else if(c=='"')text=false;continue;} if(c=='"')text=true;else if(c=='{')depth++;else if(c=='}'&&--depth==0)break;} if(j>=json.Length || result.Count>=128) return Array.Empty<string>(); result.Add(json.Substring(after,j-after+1)); i=j; }
            }
            return result.ToArray();
        }
    }
}
