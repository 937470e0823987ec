/*
 * Encrypts and decrypts local journal records with AES-GCM under a 32-byte key that is stored on
 * disk only in DPAPI-wrapped form. The constructor unwraps that key or creates a new one. Seal
 * draws a random 12-byte nonce, records it in a nonce file so it cannot repeat, and frames the
 * ciphertext with a version byte and the nonce. Open splits that frame and decrypts it. Both
 * directions use the record id as associated data, so a record opened under a different id fails
 * authentication.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Syvotix.Contracts060;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
namespace Syvotix.Client060;
public sealed class WindowsPrivateJournalCipher060:IJournalCipher060{
 [DllImport("crypt32.dll",SetLastError=true,CharSet=CharSet.Unicode)]
 private static extern bool CryptProtectData(ref Blob input,string description,nint entropy,nint reserved,nint prompt,uint flags,out Blob output);
 [DllImport("crypt32.dll",SetLastError=true)]
 private static extern bool CryptUnprotectData(ref Blob input,nint description,nint entropy,nint reserved,nint prompt,uint flags,out Blob output);
 [DllImport("kernel32.dll")] private static extern nint LocalFree(nint pointer);
 private struct Blob{public int Length;public nint Data;}
 /// <summary>
 /// Copies source into unmanaged memory and calls CryptUnprotectData when open is true, or
 /// CryptProtectData otherwise. The output buffer is allocated by Windows and released with
 /// LocalFree, and the input with FreeHGlobal, each in a finally block. Any result outside 1 to
 /// 16384 bytes is rejected.
 /// </summary>
 private static byte[] UserProtect(byte[] source,bool open){
  var input=new Blob{Length=source.Length,Data=Marshal.AllocHGlobal(source.Length)};
  try{Marshal.Copy(source,0,input.Data,source.Length);
   var ok=open?CryptUnprotectData(ref input,IntPtr.Zero,IntPtr.Zero,IntPtr.Zero,IntPtr.Zero,1,out var output):CryptProtectData(ref input,"Syvotix006 local journal",IntPtr.Zero,IntPtr.Zero,IntPtr.Zero,1,out output);
   if(!ok)throw new CryptographicException("local_custody_unavailable");
   try{if(output.Length<1||output.Length>16384)throw new CryptographicException("local_custody_invalid");var destination=new byte[output.Length];Marshal.Copy(output.Data,destination,0,destination.Length);return destination;}finally{LocalFree(output.Data);}
  }finally{Marshal.FreeHGlobal(input.Data);}
 }
 private readonly byte[]key;private readonly string nonceFile;
 /// <summary>
 /// If no key file exists but *.operation060* or *.body060* files are present, the constructor
 /// throws instead of creating a key. Those files were sealed under a key a fresh one could not
 /// replace. CreateNew makes the write fail if the key file appears in the meantime.
 /// </summary>
 public WindowsPrivateJournalCipher060(string privateDirectory){if(!NativeLibrary.TryLoad("crypt32.dll",typeof(WindowsPrivateJournalCipher060).Assembly,null,out _))throw new PlatformNotSupportedException("Windows current-user custody required.");Directory.CreateDirectory(privateDirectory);nonceFile=Path.Combine(privateDirectory,"local-nonces060.bin");var keyFile=Path.Combine(privateDirectory,"local-user-key060.dpapi");if(File.Exists(keyFile)){key=UserProtect(File.ReadAllBytes(keyFile),true);}else{if(Directory.GetFiles(privateDirectory,"*.operation060*").Length!=0||Directory.GetFiles(privateDirectory,"*.body060*").Length!=0)throw new CryptographicException("local_custody_lost_quarantined");key=new byte[32];using(var random=RandomNumberGenerator.Create())random.GetBytes(key);var wrapped=UserProtect(key,false);using(var file=new FileStream(keyFile,FileMode.CreateNew,FileAccess.Write,FileShare.None)){file.Write(wrapped,0,wrapped.Length);file.Flush(true);}}if(key.Length!=32)throw new CryptographicException("local_custody_invalid");}
 /// <summary>
 /// Output layout is version byte 1, then the 12-byte nonce, then ciphertext with a 16-byte tag.
 /// For example, a 100-byte record becomes 1 + 12 + 100 + 16 = 129 bytes. The nonce is reserved
 /// before encryption.
 /// </summary>
 public byte[] Seal(string id,byte[]record){if(record==null||record.Length>4194304)throw new InvalidDataException("body_limit_exceeded");var nonce=new byte[12];using(var random=RandomNumberGenerator.Create())random.GetBytes(nonce);ReserveNonce(nonce);var encrypted=Crypt(id,record,nonce,true);var result=new byte[13+encrypted.Length];result[0]=1;Buffer.BlockCopy(nonce,0,result,1,12);Buffer.BlockCopy(encrypted,0,result,13,encrypted.Length);return result;}
 /// <summary>
 /// The file holds back-to-back 12-byte nonces; for example, a 36-byte file holds three. Each
 /// stored nonce is compared with the new one, and the new one is appended and flushed only if none
 /// match.
 /// </summary>
 private void ReserveNonce(byte[]nonce){using(var file=new FileStream(nonceFile,FileMode.OpenOrCreate,FileAccess.ReadWrite,FileShare.None)){if((file.Length%12)!=0)throw new CryptographicException("local_nonce_anchor_invalid");var existing=new byte[12];while(file.Position<file.Length){if(file.Read(existing,0,12)!=12)throw new CryptographicException("local_nonce_anchor_invalid");var same=true;for(var i=0;i<12;i++)same&=existing[i]==nonce[i];if(same)throw new CryptographicException("local_nonce_collision");}file.Write(nonce,0,12);file.Flush(true);}}
 /// <summary>
 /// The minimum of 29 is 13 header bytes plus a 16-byte tag for an empty record. The maximum of
 /// 4194333 is the 4194304-byte Seal limit plus those 29 bytes.
 /// </summary>
 public byte[] Open(string id,byte[]encrypted){if(encrypted==null||encrypted.Length<29||encrypted.Length>4194333||encrypted[0]!=1)throw new InvalidDataException("local_journal_invalid");var nonce=new byte[12];var body=new byte[encrypted.Length-13];Buffer.BlockCopy(encrypted,1,nonce,0,12);Buffer.BlockCopy(encrypted,13,body,0,body.Length);return Crypt(id,body,nonce,false);}
 /// <summary>
 /// When decrypting, DoFinal checks the tag against the id-bound associated data. The result is
 /// trimmed when fewer bytes are written than GetOutputSize estimated.
 /// </summary>
 private byte[] Crypt(string id,byte[]input,byte[]nonce,bool encrypt){ContractDomains060.Uuid(id);var cipher=new GcmBlockCipher(new AesEngine());cipher.Init(encrypt,new AeadParameters(new KeyParameter(key),128,nonce,System.Text.Encoding.UTF8.GetBytes("Syvotix006.LocalOriginal|"+id)));var result=new byte[cipher.GetOutputSize(input.Length)];var written=cipher.ProcessBytes(input,0,input.Length,result,0);written+=cipher.DoFinal(result,written);if(written!=result.Length)Array.Resize(ref result,written);return result;}
}
