/*
 * When the process is launched with the -syvotixAudioWitness flag, saves are redirected into a
 * fresh per-run directory under Unity's persistent data path; without the flag nothing changes.
 * Install runs before the first scene loads. It first installs a backend that throws on every
 * call, then validates the run ID and SHA256 arguments, creates the directory and writes an owner
 * receipt, and only then swaps in a file backend for the Campaign area. Any failure restores the
 * throwing backend and quits with exit code 2.
 */
using System;
using System.IO;
using System.Text;
using Syvotix.Progression;
using UnityEngine;

namespace Syvotix
{
    internal static class Audio050VerificationSaves
    {
        static bool optedIn;
        static string ownedRoot;
        internal static bool OptedIn { get { return optedIn; } }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void Install()
        {
            string[] args=Environment.GetCommandLineArgs();
            if(Array.IndexOf(args,"-syvotixAudioWitness")<0)return;
            optedIn=true;
            // Set before any validation, so no save can reach the default backend while setup is
            // running or after it fails.
            MvpSaveStore.Backend=new RejectedSaveBackend();
            try
            {
                string run=Argument(args,"-syvotixAudioWitnessRun");
                string build=Argument(args,"-syvotixAudioWitnessBuild");
                // For example, run "abc-1" with a 64-character lowercase hex build passes, but an
                // uppercase hex hash fails HexSha.
                if(!ValidRun(run)||!HexSha(build))throw new ArgumentException("Verification requires a bounded run ID and exact artifact SHA256.");
                string persistentRoot=Path.GetFullPath(Application.persistentDataPath);RejectReparseAncestors(persistentRoot);
                string parent=Path.GetFullPath(Path.Combine(persistentRoot,"SyvotixVerification"));
                // Appending the separator stops a sibling such as "...DataX" from matching the
                // prefix "...Data".
                if(!parent.StartsWith(persistentRoot+Path.DirectorySeparatorChar,StringComparison.OrdinalIgnoreCase))throw new IOException("Verification root escaped persistent storage.");
                Directory.CreateDirectory(parent);RejectReparseAncestors(parent);
                // The GUID suffix keeps each launch's directory unique even when a run ID is
                // reused, and the next line still rejects any existing path.
                string root=Path.GetFullPath(Path.Combine(parent,"run-"+run+"-"+Guid.NewGuid().ToString("N")));
                if(!root.StartsWith(parent+Path.DirectorySeparatorChar,StringComparison.OrdinalIgnoreCase)||Directory.Exists(root)||File.Exists(root))throw new IOException("Verification directory must be fresh and owned.");
                Directory.CreateDirectory(root);RejectReparseAncestors(root);
                OwnerReceipt owner=new OwnerReceipt{run=run,buildSHA256=build,createdUtc=DateTime.UtcNow.ToString("O"),root=root};
                // CreateNew throws if owner.json already exists, so a receipt is never
                // overwritten.
                using(FileStream stream=new FileStream(Path.Combine(root,"owner.json"),FileMode.CreateNew,FileAccess.Write,FileShare.Read))
                using(StreamWriter writer=new StreamWriter(stream,new UTF8Encoding(false)))
                    writer.Write(JsonUtility.ToJson(owner,true));
                // Assigned only after the receipt is written, because OwnedDirectory refuses to
                // work while ownedRoot is null.
                ownedRoot=root;
                MvpSaveStore.Backend=new DesktopFileSaveBackend(OwnedDirectory("Campaign"));
                Debug.Log("SYVOTIX_VERIFICATION_SAVES run="+run+" root="+root+" campaign=Campaign maps=Maps equipment=Equipment playerPrefsIsolated=false");
            }
            catch(Exception exception)
            {
                ownedRoot=null;MvpSaveStore.Backend=new RejectedSaveBackend();
                Debug.LogError("SYVOTIX_VERIFICATION_SAVES_REJECTED: "+exception);
                Application.Quit(2);
            }
        }

        internal static string OwnedDirectory(string area)
        {
            // Throws instead of falling back to a default path, both when the flag was absent and
            // when Install failed.
            if(!optedIn||ownedRoot==null)throw new InvalidOperationException("Verification save root is unavailable; no default-path fallback.");
            if(area!="Campaign"&&area!="Maps"&&area!="Equipment")throw new ArgumentException("Unknown verification save area.",nameof(area));
            // Checked again on every call because the directory tree can change after Install.
            RejectReparseAncestors(ownedRoot);
            string chosen=Path.GetFullPath(Path.Combine(ownedRoot,area));
            if(!chosen.StartsWith(ownedRoot+Path.DirectorySeparatorChar,StringComparison.OrdinalIgnoreCase))throw new IOException("Verification save area escaped its owned root.");
            Directory.CreateDirectory(chosen);RejectReparseAncestors(chosen);return chosen;
        }

        static void RejectReparseAncestors(string path)
        {
            // Walks from the path up to the filesystem root and skips directories that do not
            // exist, so it can run before the path is created.
            for(DirectoryInfo current=new DirectoryInfo(path);current!=null;current=current.Parent)
                if(current.Exists&&(current.Attributes&FileAttributes.ReparsePoint)!=0)throw new IOException("Verification storage cannot use a reparse ancestor: "+current.FullName);
        }

        static string Argument(string[] args,string name)
        {
            // Returns an empty string when the flag is absent or is the last argument, and both
            // validators reject an empty string.
            int index=Array.IndexOf(args,name);return index>=0&&index+1<args.Length?args[index+1]:"";
        }
        static bool ValidRun(string value)
        {
            if(string.IsNullOrEmpty(value)||value.Length>64)return false;
            // Allows only ASCII letters, digits, underscore and hyphen, up to 64 characters, so
            // the run ID cannot add separators or dots to the path.
            foreach(char c in value)if(!(c>='A'&&c<='Z')&&!(c>='a'&&c<='z')&&!(c>='0'&&c<='9')&&c!='_'&&c!='-')return false;
            return true;
        }
        static bool HexSha(string value)
        {
            if(value==null||value.Length!=64)return false;
            // Uppercase hex digits are rejected.
            foreach(char c in value)if(!(c>='0'&&c<='9')&&!(c>='a'&&c<='f'))return false;
            return true;
        }

        /// <summary>
        /// Stands in for storage until setup succeeds, so every read, write and delete fails
        /// loudly.
        /// </summary>
        sealed class RejectedSaveBackend:IMvpSaveBackend
        {
            public string Read(string key){throw new InvalidOperationException("Verification storage is not ready; default saves are blocked.");}
            public void Write(string key,string value){throw new InvalidOperationException("Verification storage is not ready; default saves are blocked.");}
            public void Delete(string key){throw new InvalidOperationException("Verification storage is not ready; default saves are blocked.");}
        }
        [Serializable]
        sealed class OwnerReceipt
        {
            public string run;
            public string buildSHA256;
            public string createdUtc;
            public string root;
            /// <summary>
            /// The receipt records that PlayerPrefs are not redirected, matching the log line.
            /// </summary>
            public bool playerPrefsIsolated=false;
        }
    }
}
