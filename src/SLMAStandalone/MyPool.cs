using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Landfall.TABS;
using Landfall.TABS.UnitEditor;

namespace SLMAStandalone.UPool
{
    /// <summary>
    /// Keeps named copies of the game's objects, so they can be retuned while the originals stay
    /// as they were.
    /// </summary>
    public static class MyPool
    {
        private static readonly Dictionary<string, GameObject> pool = new Dictionary<string, GameObject>();

        /// <summary>
        /// Copies the original under a new name, also given to its database entity, and keeps the
        /// copy. With register, the copy joins the database's list for its kind.
        /// </summary>
        /// <param name="hideChildren"> Whether the flags go on every descendant too</param>
        /// <param name="id"> The entity's database id; 0 gives one that no other entity has</param>
        public static GameObject AddObject(string name, GameObject original, bool hideChildren, HideFlags flags = HideFlags.DontSave, Sprite icon = null, int id = 0, bool register = true)
        {
            GameObject clone = Object.Instantiate(original);
            clone.name = name;
            if (hideChildren) clone.transform.SetHideFlagsChildren(flags);
            else clone.SetHideFlags(flags);

            CharacterItem item = clone.GetComponent<CharacterItem>();
            Unit unit = clone.GetComponent<Unit>();
            DatabaseEntity entity = item ? item.Entity : unit ? unit.Entity : null;
            if (entity != null)
            {
                // SetUnits and the game find the copy by its entity's name.
                entity.Name = name;
                if (icon) entity.SpriteIcon = icon;
                entity.Id = id != 0 ? id : Resources.FindObjectsOfTypeAll<CharacterItem>().Select(other => other.Entity.Id)
                    .Concat(Resources.FindObjectsOfTypeAll<Unit>().Select(other => other.Entity.Id)).Max() + 1;
            }

            if (register)
            {
                LandfallUnitDatabase db = LandfallUnitDatabase.GetDatabase();
                if (item is WeaponItem) db.Weapons.Add(clone);
                else if (item is SpecialAbility) db.CombatMoves.Add(clone);
                else if (item) db.CharacterProps.Add(clone);
                else if (unit) db.UnitBases.Add(clone);
            }
            pool[name] = clone;
            return clone;
        }

        /// <summary>
        /// The copy kept under that name, null when none.
        /// </summary>
        public static GameObject GetObject(string name)
        {
            return pool.TryGetValue(name, out GameObject clone) ? clone : null;
        }
    }
}
