using System.Linq;
using UnityEngine;
using Landfall.TABS;

namespace SLMAStandalone
{
    /// <summary>
    /// Adds factions and units to the game database.
    /// </summary>
    public static class GTool
    {
        /// <summary>
        /// Makes a faction holding the given units (none when null) and adds it to the database.
        /// </summary>
        public static Faction CreateFaction(string name, UnitBlueprint[] units, Sprite icon)
        {
            Faction faction = new Faction();
            faction.Entity.Name = name;
            faction.Entity.SpriteIcon = icon;
            faction.Units = units ?? new UnitBlueprint[0];
            LandfallUnitDatabase.GetDatabase().Factions.Add(faction);
            return faction;
        }

        /// <summary>
        /// Makes a blank blueprint on the given base and adds it to the faction and the database.
        /// </summary>
        public static UnitBlueprint CreateUnit(string name, GameObject unitBase, Faction faction, Sprite icon)
        {
            UnitBlueprint unit = new UnitBlueprint();
            unit.Entity.Name = name;
            unit.Entity.SpriteIcon = icon;
            unit.UnitBase = unitBase;
            faction.Units = faction.Units.Concat(new[] { unit }).ToArray();
            LandfallUnitDatabase.GetDatabase().Units.Add(unit);
            return unit;
        }

        public static void UnitCost(UnitBlueprint unit, int cost)
        {
            unit.cost = cost;
        }
    }
}
