using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Landfall.TABS;

namespace SLMAStandalone
{
    /// <summary>
    /// Finds the game's assets once and keeps them by category, then by asset name.
    /// </summary>
    public class GLoader
    {
        private static GLoader instance;

        public static Dictionary<string, Dictionary<string, Object>> GDic = new Dictionary<string, Dictionary<string, Object>>();

        /// <summary>
        /// The first call fills GDic; later calls return the same instance and fill nothing.
        /// </summary>
        public static GLoader GetInstance()
        {
            if (instance == null)
            {
                instance = new GLoader();
                LandfallUnitDatabase db = LandfallUnitDatabase.GetDatabase();
                GDic["weapons"] = ByName(db.Weapons);
                GDic["moves"] = ByName(db.CombatMoves);
                GDic["bases"] = ByName(db.UnitBases);
                GDic["clothes"] = ByName(db.CharacterProps);
                GDic["explosions"] = ByName(Resources.FindObjectsOfTypeAll<GameObject>().Where(obj => obj.GetComponent<Explosion>()));
                GDic["sprites"] = ByName(Resources.FindObjectsOfTypeAll<Sprite>());
                GDic["materials"] = ByName(Resources.FindObjectsOfTypeAll<Material>());
            }
            return instance;
        }

        private static Dictionary<string, Object> ByName(IEnumerable<Object> assets)
        {
            // A later asset of the same name replaces the earlier one.
            Dictionary<string, Object> byName = new Dictionary<string, Object>();
            foreach (Object asset in assets)
                byName[asset.name] = asset;
            return byName;
        }
    }
}
