// The start: does the host's part only (the game database, then the chainloader on the mod's
// assembly), then lists each faction with its units, as the game's unit menu would.
using System;
using BepInEx;
using Landfall.TABS;

LandfallUnitDatabase db = LandfallUnitDatabase.GetDatabase();
Chainloader.Load(typeof(DeflectorGod.Main).Assembly);
foreach (Faction faction in db.Factions)
{
    Console.WriteLine(faction.Entity.Name);
    foreach (UnitBlueprint unit in faction.Units)
        Console.WriteLine($"  {unit.Entity.Name}: cost {unit.cost}, health {unit.health}, right weapon {unit.RightWeapon?.name ?? "none"}");
}
