using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace game
{
    // Saved settings and profiles: one file per name in Application.persistentDataPath, the object's XML
    // followed by a last line with the SHA-256 of that XML, so a file changed on disk is found out.
    public static class XmlConfigHandler
    {
        public static T LoadFromFile<T>(string name, out READ_PROFILE_RESULT result)
        {
            string content;
            result = ReadChecked(name, out content);
            if (result != READ_PROFILE_RESULT.SUCCEED)
                return default(T);
            try
            {
                // The serializer wraps malformed XML in InvalidOperationException.
                return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(content));
            }
            catch (InvalidOperationException)
            {
                // the hash holds but the XML is not a T: as good as a damaged file
                result = READ_PROFILE_RESULT.HASH_DOES_NOT_MATCH;
                return default(T);
            }
        }

        public static void SaveToFile(string name, object obj)
        {
            StringWriter text = new StringWriter();
            // The indented XML has line breaks of its own, which is why the hash has to stay on
            // the last line.
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                new XmlSerializer(obj.GetType()).Serialize(writer, obj);
            }
            string content = text.ToString();
            // Does nothing when the folder already exists.
            Directory.CreateDirectory(Application.persistentDataPath);
            // The file is the XML, then "\n", then 64 upper-case hex digits.
            File.WriteAllText(GetPath(name), content + "\n" + GetHash(content));
        }

        public static READ_PROFILE_RESULT CheckProfile(string name)
        {
            string content;
            READ_PROFILE_RESULT result = ReadChecked(name, out content);
            // Maps SUCCEED to OK and discards the content.
            return result == READ_PROFILE_RESULT.SUCCEED ? READ_PROFILE_RESULT.OK : result;
        }

        public static void DeleteFile(string name)
        {
            string path = GetPath(name);
            // A missing file is not an error.
            if (File.Exists(path))
                File.Delete(path);
        }

        private static READ_PROFILE_RESULT ReadChecked(string name, out string content)
        {
            content = null;
            string path = GetPath(name);
            if (!File.Exists(path))
                return READ_PROFILE_RESULT.FILE_NOT_FOUND;

            string text = File.ReadAllText(path);
            // The hash follows the last line break. A file without one, or with a line break added
            // at the end, doesn't match.
            int hashStart = text.LastIndexOf('\n');
            if (hashStart < 0 || text.Substring(hashStart + 1) != GetHash(text.Substring(0, hashStart)))
                return READ_PROFILE_RESULT.HASH_DOES_NOT_MATCH;

            content = text.Substring(0, hashStart);
            return READ_PROFILE_RESULT.SUCCEED;
        }

        private static string GetPath(string name)
        {
            return Path.Combine(Application.persistentDataPath, name + ".xml");
        }

        private static string GetHash(string content)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(content)));
        }
    }
}
