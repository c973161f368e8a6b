/*
 * Stores key-value data under a reference type or file type, checks whether it exists, reads it
 * back, and converts dictionaries to and from JSON text.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public interface IFiles : IStatic
    {
        void PutIntoFile(ReferenceType referenceType, Dictionary<string, object> data);

        void PutIntoFile(FileType file, Dictionary<string, object> data);

        bool Exists(ReferenceType referenceType);

        bool Exists(FileType file);

        Dictionary<string, object> GetFromFile(ReferenceType file);

        Dictionary<string, object> GetFromFile(FileType file);

        Dictionary<string, object> FromJSON(string json);

        string ToJSON(Dictionary<string, object> dictionary);
    }
}
