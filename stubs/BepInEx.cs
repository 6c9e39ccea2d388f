// Stand-in for the BepInEx plug-in loader: the plug-in base class, its attribute and the
// chainloader step that adds each plug-in of an assembly to a manager object.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    public class BaseUnityPlugin : MonoBehaviour { }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }

        public BepInPlugin(string GUID, string Name, string Version) { this.GUID = GUID; }
    }

    public static class Chainloader
    {
        public static GameObject ManagerObject;

        /// <summary>
        /// Adds each plug-in class of the assembly, in declaration order, to the manager object;
        /// a later class with a GUID already loaded is skipped.
        /// </summary>
        public static void Load(Assembly assembly)
        {
            ManagerObject = new GameObject("BepInEx_Manager");
            var loaded = new HashSet<string>();
            foreach (Type type in assembly.GetTypes())
            {
                BepInPlugin plugin = type.GetCustomAttribute<BepInPlugin>();
                if (plugin != null && typeof(BaseUnityPlugin).IsAssignableFrom(type) && loaded.Add(plugin.GUID))
                    ManagerObject.AddComponent(type);
            }
        }
    }
}
