// Stand-in for Unity's UnityEngine.ScriptableObject: a data asset (the game's configs, loaded by Resources.Load).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }
}
