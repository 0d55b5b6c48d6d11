// Stand-in for Unity's UnityEngine.Resources: the game's assets are JSON files under
// <Application.dataPath>/Resources. Load<T> makes a new T named after the file and sets its
// serialized fields by name: a UnityEngine.Object field given as a string becomes a blank object of
// that name, given as a JSON object a new one with those fields; enums by name ("A, B" for flags)
// or number; arrays, List<T> and nested [Serializable] classes and structs as JSON arrays/objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Load and LoadAll both go through LoadFile, which parses the JSON and lets Fill set fields by
    /// name; Read turns each value into its field's type and recurses into nested objects and
    /// lists, and FindField looks up the base types as well.
    /// </summary>
    public static class Resources
    {
        static string Folder
        {
            get { return Path.Combine(Application.dataPath, "Resources"); }
        }

        /// <summary>
        /// Any JSON file at the path becomes a T, whatever it was written for, whereas Unity gives
        /// null when the asset there is not a T; a missing file gives null in both.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Folder, path + ".json");
            return File.Exists(file) ? (T)LoadFile(file, typeof(T)) : null;
        }

        // Every asset of the folder and its subfolders, in name order.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Folder, path);
            List<T> found = new List<T>();
            if (Directory.Exists(folder))
            {
                string[] files = Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    found.Add((T)LoadFile(file, typeof(T)));
                }
            }
            return found.ToArray();
        }

        static Object LoadFile(string file, Type type)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.name = Path.GetFileNameWithoutExtension(file);
                Fill(asset, doc.RootElement);
                return asset;
            }
        }

        static void Fill(object target, JsonElement json)
        {
            foreach (JsonProperty property in json.EnumerateObject())
            {
                if (property.Name == "name" && target is Object named)
                {
                    named.name = property.Value.GetString();
                    continue;
                }
                FieldInfo field = FindField(target.GetType(), property.Name);
                if (field == null)
                {
                    Debug.LogWarning("Resources: " + target.GetType().Name + " has no serialized field '" + property.Name + "'");
                    continue;
                }
                field.SetValue(target, Read(property.Value, field.FieldType));
            }
        }

        // The field of that name in the type or its bases (only a serialized one when asked).
        internal static FieldInfo FindField(Type type, string name, bool isSerializedOnly = true)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, flags);
                if (field != null && (!isSerializedOnly || Cloner.IsSerialized(field)))
                {
                    return field;
                }
            }
            return null;
        }

        static object Read(JsonElement json, Type type)
        {
            if (json.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                var obj = (Object)Activator.CreateInstance(type, true);
                if (json.ValueKind == JsonValueKind.String)
                {
                    obj.name = json.GetString();
                }
                else
                {
                    Fill(obj, json);
                }
                return obj;
            }
            if (type == typeof(string))
            {
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            }
            if (type.IsEnum)
            {
                return json.ValueKind == JsonValueKind.String
                    ? Enum.Parse(type, json.GetString())
                    : Enum.ToObject(type, json.GetInt64());
            }
            if (type == typeof(bool))
            {
                return json.GetBoolean();
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
            }
            Type element = Cloner.ElementType(type);
            if (element != null)
            {
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JsonElement item in json.EnumerateArray())
                {
                    list.Add(Read(item, element));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            object value = Activator.CreateInstance(type, true);
            Fill(value, json);
            return value;
        }
    }
}
