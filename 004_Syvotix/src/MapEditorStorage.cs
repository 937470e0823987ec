/*
 * Places custom maps in one folder and exposes it as a save backend whose keys are file names.
 * Create picks an owned "Maps" directory when verification saves are opted in, and otherwise the
 * per-user data folder; reads, writes and deletes go to a file backend rooted at that absolute
 * path.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Syvotix.Progression;

namespace Syvotix
{
    [Serializable]
    public sealed class MapEditorSavedMap
    {
        public string MapId;
        public string Name;
        public string SourceMapId;
        public string FileKey;
        public string Sha256;
        public string UpdatedUtc;
        public string ImportHash;
        public int Revision;
    }
    public static class MapEditorStorage
    {
        /// <summary>
        /// Maps live in a SyvotixCustomMaps folder under the per-user data path.
        /// </summary>
        public static IMvpSaveBackend Create()=>new MapEditorDesktopStorage(Audio050VerificationSaves.OptedIn?Audio050VerificationSaves.OwnedDirectory("Maps"):Path.Combine(Application.persistentDataPath,"SyvotixCustomMaps"));
    }
    public sealed class MapEditorDesktopStorage:IMvpSaveBackend,IMapEditorBackendKeyCatalog
    {
        private readonly string directory;
        private readonly DesktopFileSaveBackend files;
        public MapEditorDesktopStorage(string directory){this.directory=Path.GetFullPath(directory);files=new DesktopFileSaveBackend(this.directory);}
        public string Read(string key)=>files.Read(key);
        public void Write(string key,string value)=>files.Write(key,value);
        public void Delete(string key)=>files.Delete(key);
        /// <summary>
        /// Lists bare .json file names from the top level only, and returns an empty array when the
        /// folder has not been created yet.
        /// </summary>
        public string[] EnumerateKeys()=>Directory.Exists(directory)?Directory.GetFiles(directory,"*.json",SearchOption.TopDirectoryOnly).Select(Path.GetFileName).ToArray():Array.Empty<string>();
    }
}
