/*
 * Checks JSON values against a subset of JSON Schema keywords, with schemas taken from named texts
 * supplied by FrozenHttpSchemas060.Text, parsed once and cached. Decode parses bytes and then
 * validates them. Validate splits a "file#/pointer" reference, finds the schema node and walks it
 * with Match. Match recurses through subschemas, sharing a depth and a work counter, and throws
 * invalid_metadata at the first rule a value breaks. Fits turns that throw into a bool for the
 * combinators allOf, oneOf, anyOf, not and if.
 */
using System;using System.Collections.Generic;using System.Globalization;using System.IO;using System.Text.RegularExpressions;using Syvotix.Contracts060;
namespace Syvotix.Client060{public static class FrozenSchema060{static readonly Dictionary<string,JsonValue060> documents=new Dictionary<string,JsonValue060>(StringComparer.Ordinal);static readonly object gate=new object();
/// <summary>
/// The third limit is half the byte limit but never below 1024. For example, 4000 gives 2000 and
/// 1500 gives 1024.
/// </summary>
public static JsonValue060 Decode(byte[] bytes,string reference,int byteLimit,int maximumDepth=16){JsonValue060 value=StrictJson060.Parse(bytes,new JsonLimits060(byteLimit,maximumDepth,Math.Max(1024,byteLimit/2),byteLimit,16384,512));Validate(value,reference);return value;}
/// <summary>
/// The work counter starts at zero on each call, so the 2,000,000-step budget in Match applies per
/// top-level validation.
/// </summary>
public static void Validate(JsonValue060 value,string reference) {int work=0;string file;Match(value,Resolve(reference,out file),file,0,ref work);}
/// <summary>
/// Under the lock, each name is parsed at most once and the same cached tree is returned to every
/// caller. The strict UTF-8 encoder throws on malformed UTF-16 in the schema text instead of
/// replacing it.
/// </summary>
static JsonValue060 Document(string name){lock(gate){JsonValue060 cached;if(documents.TryGetValue(name,out cached))return cached;string text=FrozenHttpSchemas060.Text(name);cached=StrictJson060.Parse(new System.Text.UTF8Encoding(false,true).GetBytes(text),new JsonLimits060(2097152,64,500000,2097152,100000,10000));documents.Add(name,cached);return cached;}}
/// <summary>
/// For example, "a.json#/defs/x~1y" gives file "a.json" and the path parts "defs" and "x/y". "~1"
/// is replaced before "~0". Empty parts are skipped, so "a.json#" resolves to the document root. An
/// empty file part throws.
/// </summary>
static JsonValue060 Resolve(string reference,out string file){int hash=reference.IndexOf('#');file=hash<0?reference:reference.Substring(0,hash);if(file.Length==0)throw new ContractException060("invalid_metadata");JsonValue060 current=Document(file);if(hash>=0&&hash+1<reference.Length)foreach(string part in reference.Substring(hash+1).Split('/'))if(part.Length>0)current=current.AsObject()[part.Replace("~1","/").Replace("~0","~")];return current;}
static ContractException060 Bad(){return new ContractException060("invalid_metadata");}
/// <summary>
/// Compares structurally. Numbers are compared by double value, so "1" and "1.0" are equal. Object
/// member order is ignored.
/// </summary>
static bool Same(JsonValue060 a,JsonValue060 b){if(a.Kind!=b.Kind)return false;switch(a.Kind){case JsonKind060.Null:return true;case JsonKind060.String:return a.AsString()==b.AsString();case JsonKind060.Boolean:return a.AsBoolean()==b.AsBoolean();case JsonKind060.Number:return Number(a)==Number(b);case JsonKind060.Array:var x=a.AsArray(int.MaxValue);var y=b.AsArray(int.MaxValue);if(x.Count!=y.Count)return false;for(int i=0;i<x.Count;i++)if(!Same(x[i],y[i]))return false;return true;default:var left=a.AsObject();var right=b.AsObject();if(left.Count!=right.Count)return false;foreach(var item in left){JsonValue060 other;if(!right.TryGetValue(item.Key,out other)||!Same(item.Value,other))return false;}return true;}}
/// <summary>
/// Lexemes that overflow, such as 1e400, become infinity and are rejected here instead of being
/// compared.
/// </summary>
static double Number(JsonValue060 value){double result;if(!double.TryParse(value.NumberLexeme,NumberStyles.Float,CultureInfo.InvariantCulture,out result)||double.IsInfinity(result)||double.IsNaN(result))throw Bad();return result;}
/// <summary>
/// "integer" is decided from the lexeme alone, so "2.0" and "1e2" fail it. An unknown type name
/// throws.
/// </summary>
static bool Is(JsonValue060 value,string type){switch(type){case "null":return value.Kind==JsonKind060.Null;case "boolean":return value.Kind==JsonKind060.Boolean;case "string":return value.Kind==JsonKind060.String;case "object":return value.Kind==JsonKind060.Object;case "array":return value.Kind==JsonKind060.Array;case "number":return value.Kind==JsonKind060.Number;case "integer":return value.Kind==JsonKind060.Number&&value.NumberLexeme.IndexOfAny(new[]{'.','e','E'})<0;default:throw Bad();}}
/// <summary>
/// The work counter is shared by reference, so failing branches still use up the budget.
/// </summary>
static bool Fits(JsonValue060 value,JsonValue060 schema,string file,int depth,ref int work){try{Match(value,schema,file,depth,ref work);return true;}catch(ContractException060){return false;}}
/// <summary>
/// Depth is capped at 96 and total steps at 2,000,000. A schema of true accepts everything and
/// false rejects everything. Any other schema must be an object.
/// </summary>
static void Match(JsonValue060 value,JsonValue060 schema,string file,int depth,ref int work){if(depth>96||++work>2000000)throw Bad();if(schema.Kind==JsonKind060.Boolean){if(!schema.AsBoolean())throw Bad();return;}var rules=schema.AsObject();JsonValue060 member;
// A local "#..." reference is rebased onto the current file, and the file it resolves to becomes
// the context for nested references. Sibling keywords are still checked after $ref.
if(rules.TryGetValue("$ref",out member)){string reference=member.AsString();if(reference.StartsWith("#",StringComparison.Ordinal))reference=file+reference;string next;Match(value,Resolve(reference,out next),next,depth+1,ref work);}
// "type" may be a single name or an array of up to 16 names, and a match on any one of them is
// enough.
if(rules.TryGetValue("type",out member)){bool ok=member.Kind==JsonKind060.String&&Is(value,member.AsString());if(member.Kind==JsonKind060.Array)foreach(var item in member.AsArray(16))ok|=Is(value,item.AsString());if(!ok)throw Bad();}
if(rules.TryGetValue("const",out member)&&!Same(value,member))throw Bad();
if(rules.TryGetValue("enum",out member)){bool ok=false;foreach(var item in member.AsArray(4096))ok|=Same(value,item);if(!ok)throw Bad();}
// Every branch is evaluated without short-circuit. allOf needs all branches to match, oneOf
// exactly one, and anyOf at least one.
foreach(string key in new[]{"allOf","oneOf","anyOf"}){JsonValue060 parts;if(rules.TryGetValue(key,out parts)){int matches=0;var list=parts.AsArray(4096);foreach(var part in list)if(Fits(value,part,file,depth+1,ref work))matches++;if(key=="allOf"?matches!=list.Count:key=="oneOf"?matches!=1:matches==0)throw Bad();}}
if(rules.TryGetValue("not",out member)&&Fits(value,member,file,depth+1,ref work))throw Bad();
// If the chosen "then" or "else" branch is absent, it adds no constraint.
if(rules.TryGetValue("if",out member)){var branch=Fits(value,member,file,depth+1,ref work)?"then":"else";JsonValue060 use;if(rules.TryGetValue(branch,out use))Match(value,use,file,depth+1,ref work);}
if(value.Kind==JsonKind060.Object){var obj=value.AsObject();if(rules.TryGetValue("required",out member))foreach(var key in member.AsArray(4096))if(!obj.ContainsKey(key.AsString()))throw Bad();
// A member named in "properties" is checked against that subschema. Any other member is checked
// against "additionalProperties" if present, and is otherwise unconstrained.
IReadOnlyDictionary<string,JsonValue060> properties=rules.TryGetValue("properties",out member)?member.AsObject():null;foreach(var item in obj){JsonValue060 sub;if(properties!=null&&properties.TryGetValue(item.Key,out sub))Match(item.Value,sub,file,depth+1,ref work);else if(rules.TryGetValue("additionalProperties",out member))Match(item.Value,member,file,depth+1,ref work);
// The key is re-encoded as a JSON string and parsed back, so it can be matched as a string value.
if(rules.TryGetValue("propertyNames",out member))Match(StrictJson060.Parse(JsonWrite060.StringBytes(item.Key),new JsonLimits060(4096,2,2,4096,0,0)),member,file,depth+1,ref work);}Bounds(obj.Count,rules,"minProperties","maxProperties");}
// "items" is a single schema applied to every element.
if(value.Kind==JsonKind060.Array){var array=value.AsArray(int.MaxValue);Bounds(array.Count,rules,"minItems","maxItems");JsonValue060 items;if(rules.TryGetValue("items",out items))foreach(var item in array)Match(item,items,file,depth+1,ref work);
// Compares every pair of elements with Same, so the cost grows with the square of the array
// length.
if(rules.TryGetValue("uniqueItems",out member)&&member.AsBoolean())for(int i=0;i<array.Count;i++)for(int j=0;j<i;j++)if(Same(array[i],array[j]))throw Bad();}
// Low surrogates are not counted, so a surrogate pair counts as one character: "a😀" has length 2.
if(value.Kind==JsonKind060.String){string text=value.AsString();int runes=0;foreach(char item in text)if(!char.IsLowSurrogate(item))runes++;Bounds(runes,rules,"minLength","maxLength");JsonValue060 expression,bytes,utf16,controls;
// Matching has a 100 ms timeout. The pattern is unanchored unless it anchors itself.
if(rules.TryGetValue("pattern",out expression)&&!Regex.IsMatch(text,expression.AsString(),RegexOptions.CultureInvariant,TimeSpan.FromMilliseconds(100)))throw Bad();
if(rules.TryGetValue("x-utf8-maxBytes",out bytes)&&System.Text.Encoding.UTF8.GetByteCount(text)>Number(bytes))throw Bad();
if(rules.TryGetValue("x-utf16-max",out utf16)&&text.Length>Number(utf16))throw Bad();
if(rules.TryGetValue("x-controls",out controls)&&controls.AsString()=="reject")foreach(char item in text)if(char.IsControl(item))throw Bad();
// Patterns ending in seven fractional digits and Z are also parsed as real timestamps. This way an
// impossible day, such as 30 February, fails even though it fits the pattern.
if(rules.TryGetValue("pattern",out expression)&&expression.AsString().EndsWith("[0-9]{7}Z$",StringComparison.Ordinal)&&!DateTime.TryParseExact(text,"yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'",CultureInfo.InvariantCulture,DateTimeStyles.AdjustToUniversal|DateTimeStyles.AssumeUniversal,out _))throw Bad();}
// AsSingle is called only for what it throws, and its result is discarded. The exclusive bounds
// reject equality: with exclusiveMinimum 0, the value 0 fails.
if(value.Kind==JsonKind060.Number){double number=Number(value);Bounds(number,rules,"minimum","maximum");JsonValue060 finite;if(rules.TryGetValue("x-finite-nativeSingle",out finite)&&finite.AsBoolean())value.AsSingle(float.MinValue,float.MaxValue);JsonValue060 lower,upper;if(rules.TryGetValue("exclusiveMinimum",out lower)&&number<=Number(lower)||rules.TryGetValue("exclusiveMaximum",out upper)&&number>=Number(upper))throw Bad();}}
/// <summary>
/// Both bounds are inclusive, and an absent key adds no check.
/// </summary>
static void Bounds(double number,IReadOnlyDictionary<string,JsonValue060> schema,string minimum,string maximum){JsonValue060 value;if(schema.TryGetValue(minimum,out value)&&number<Number(value)||schema.TryGetValue(maximum,out value)&&number>Number(value))throw Bad();}}}
