using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Landfall.TABS;
using System.Reflection;

namespace SLMAStandalone
{
    public static class ReflectionHelpers
    {
        /// <summary>
        /// Every flag bit (public, non-public, instance, static and the rest) but DeclaredOnly, so
        /// members that a base class declares are found too.
        /// </summary>
        private const BindingFlags AllFlags = (BindingFlags)(-1) & ~BindingFlags.DeclaredOnly;

        #region Reflection

        //Getter
        public static object GetField<T>(this T self, string name) where T : class
        {
            // Looks the field up on the static type T, not the runtime type, so fields declared
            // only on a subclass are not found. A missing field and a null value both come back as
            // null.
            FieldInfo field = typeof(T).GetField(name, AllFlags);
            if (field != null) return field.GetValue(self);
            else return null;
        }

        //Setter
        public static T SetField<T>(this T self, string name, object value) where T : class
        {
            FieldInfo field = typeof(T).GetField(name, AllFlags);
            // A missing field is skipped without a log; self is returned either way, so calls can
            // chain.
            if (field != null) field.SetValue(self, value);
            return self;
        }


        #endregion

        #region DeepCopy

        /// <summary>
        /// Recurses through the whole hierarchy, giving every descendant the same flags.
        /// </summary>
        public static Transform SetHideFlagsChildren(this Transform tf, HideFlags flags = HideFlags.DontSave)
        {
            if (tf.gameObject != null) SetHideFlags(tf.gameObject, flags);
            if (tf.childCount > 0)
            {
                for (int i = 0; i < tf.childCount; i++)
                    SetHideFlagsChildren(tf.GetChild(i), flags);
            }
            return tf;
        }
        public static GameObject AddCopiedComponent<T>(this GameObject obj, T componentToCopy) where T : Component
        {
            // Adds a new T and overwrites its members with those of the given component.
            return obj.AddComponent<T>().DeepCopyOf(componentToCopy).gameObject;
        }
        public static T SetHideFlags<T>(this T obj, HideFlags flags = HideFlags.DontSave) where T : UnityEngine.Object
        {
            obj.hideFlags = flags;
            return obj;
        }

        /// <summary>
        /// Copies all fields and readable, writable properties from another instance of the same class, overwriting self.
        /// </summary>
        /// <typeparam name="T"> The instance's class</typeparam>
        /// <param name="self"> The target of the copy </param>
        /// <param name="from"> The source of the copy  </param>
        public static T DeepCopyOf<T>(this T self, T from) where T : class
        {
            // Each failed field is logged and skipped, so the copy goes on and may end up partial.
            foreach (FieldInfo field in typeof(T).GetFields(AllFlags))
            {
                try
                {
                    field.SetValue(self, field.GetValue(from));
                }
                catch
                {
                    Debug.Log("[UModLoader] Couldn't DeepCopy a field... :(");
                }
            }

            // Only properties with both a getter and a setter are copied; one that throws, such as
            // an indexer, is logged and skipped.
            foreach (PropertyInfo property in typeof(T).GetProperties(AllFlags))
            {
                if (property.CanWrite && property.CanRead)
                {
                    try
                    {
                        property.SetValue(self, property.GetValue(from));
                    }
                    catch
                    {
                        Debug.Log("[UModLoader] Couldn't DeepCopy a property... :(");
                    }
                }
            }
            return self;
        }

        /// <summary>
        /// Copies the field from another instance of the class over self
        /// </summary>
        /// <typeparam name="T"> The class to copy from</typeparam>
        /// <param name="self"> The target of the copy</param>
        /// <param name="name"> The name of the field to copy</param>
        /// <param name="from"> The source of the copy</param>
        /// <returns> Self, this function can be chained </returns>
        public static T CopyField<T>(this T self, string name, T from) where T : class
        {
            FieldInfo field = typeof(T).GetField(name, AllFlags);
            if (field != null)
            {
                try
                {
                    field.SetValue(self, field.GetValue(from));
                    return self;
                }
                catch
                {
                    Debug.Log("[UModLoader] Couldn't CopyField a field... :(");
                    return self;
                }
            }
            else
            {
                Debug.Log("[UModLoader] Couldn't CopyField : a field named '" + name + "' wasn't found");
                return self;
            }
        }

        /// <summary>
        /// Stops at the first name that is not found, so the names after it are not copied; a
        /// failed set only logs and goes on.
        /// </summary>
        public static T CopyField<T>(this T self, string[] names, T from) where T : class
        {
            foreach (string name in names)
            {
                FieldInfo field = typeof(T).GetField(name, AllFlags);
                if (field == null)
                {
                    Debug.Log("[UModLoader] Couldn't CopyField : a field named '" + name + "' wasn't found");
                    return self;
                }
                try
                {
                    field.SetValue(self, field.GetValue(from));
                }
                catch
                {
                    Debug.Log("[UModLoader] Couldn't CopyField a field... :(");
                }
            }
            return self;
        }
        /// <summary>
        /// An exact key wins. Otherwise every key containing the text matches and the last one in
        /// enumeration order is returned; with no match, default(T) is returned.
        /// </summary>
        public static object GetVal<T>(this Dictionary<string, T> dic, string containsString)
        {
            if (dic.ContainsKey(containsString)) return dic[containsString];
            else
            {
                int count = 0;
                T val = default(T);
                foreach (KeyValuePair<string, T> valPair in dic)
                {
                    if (valPair.Key.Contains(containsString))
                    {
                        val = valPair.Value;
                        count++;
                    }
                }
                if (count > 1)
                {
                    Debug.Log("[UModLoader] Found more than one result in Dictionary.GetVal() : returning the last found.");
                }
                if (count == 0)
                {
                    Debug.Log("[UModLoader] Didn't find any key in Dictionary.GetVal() containing : " + containsString);
                }

                return val;
            }
        }
        #endregion
    }
}
