/*
 * Defines the JSON codec for equipment files and chooses their save backend. Create returns a
 * desktop file backend rooted in a directory from Audio050VerificationSaves when that class
 * reports opt-in. Otherwise the root is a SyvotixHeroEquipment folder under Unity's persistent
 * data path.
 */
using System;
using System.IO;
using UnityEngine;

namespace Syvotix
{
    public interface IHeroEquipmentCodec{string Encode(HeroEquipmentFile file);HeroEquipmentFile Decode(string json);}
    public sealed class HeroEquipmentJsonCodec:IHeroEquipmentCodec{public string Encode(HeroEquipmentFile file)=>JsonUtility.ToJson(file,true);public HeroEquipmentFile Decode(string json)=>JsonUtility.FromJson<HeroEquipmentFile>(json);}
    public sealed class HeroEquipmentWebGLBackend:Syvotix.Progression.IMvpSaveBackend
    {
        public const string OriginPrefix="SyvotixHeroEquipmentShared/v1/";
        public string Read(string key){throw Unsupported();}
        /// <summary>
        /// A null value is rejected before the platform is reported as unsupported, so callers see
        /// ArgumentNullException first.
        /// </summary>
        public void Write(string key,string value){if(value==null)throw new ArgumentNullException(nameof(value));throw Unsupported();}
        public void Delete(string key){throw Unsupported();}
        static PlatformNotSupportedException Unsupported()=>new("Equipment browser storage requires a WebGL player.");
    }
    public static class HeroEquipmentStorage
    {
        public static Syvotix.Progression.IMvpSaveBackend Create()=>new Syvotix.Progression.DesktopFileSaveBackend(Audio050VerificationSaves.OptedIn?Audio050VerificationSaves.OwnedDirectory("Equipment"):Path.Combine(Application.persistentDataPath,"SyvotixHeroEquipment"));
    }
}
