using System.IO;
using Syvotix.Contracts060;

namespace Syvotix.Client060
{
    /// <summary>
    /// The frozen HTTP JSON-schema documents, shipped as embedded resources (Client060/Schemas) under
    /// their file names. An unknown name fails as invalid_metadata.
    /// </summary>
    public static class FrozenHttpSchemas060
    {
        public static string Text(string fileName)
        {
            using (Stream stream = fileName == null ? null : typeof(FrozenHttpSchemas060).Assembly.GetManifestResourceStream(fileName))
            {
                if (stream == null) throw new ContractException060("invalid_metadata");
                using (StreamReader reader = new StreamReader(stream, StrictJson060.Utf8)) return reader.ReadToEnd();
            }
        }
    }
}
