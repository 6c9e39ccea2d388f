/*
 * The tests run the mod once through a shared fixture, which builds the database and runs the
 * chainloader on the mod's assembly, and then read what the mod left behind: the plug-in object,
 * GLoader's lookup, the Deflector faction and its unit, MyPool's copies, and the values tuned on
 * each copy. The database, GDic, the pool and the engine's live-object list are all static, so
 * every test sees the same objects. Most tests also read the original asset next to its copy, so
 * that a value written to the original instead of the copy shows up as a failure.
 */
using System.Linq;
using BepInEx;
using DeflectorGod;
using Landfall.TABS;
using Landfall.TABS.GameMode;
using SLMAStandalone;
using SLMAStandalone.UPool;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its objects in static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the plug-in once, as the start does.</summary>
public class LoadedPlugin
{
    /// <summary>
    /// Field initialisers run before the constructor body, so this reads the database before the
    /// mod is loaded, building it with its placeholder assets if nothing has asked for it yet; the
    /// mod later fills this same instance.
    /// </summary>
    public readonly LandfallUnitDatabase Db = LandfallUnitDatabase.GetDatabase();

    /// <summary>
    /// xUnit makes one fixture per test class and hands it to every test, so the chainloader runs
    /// once for all of them.
    /// </summary>
    public LoadedPlugin() { Chainloader.Load(typeof(Main).Assembly); }
}

public class JobTests : IClassFixture<LoadedPlugin>
{
    private readonly LandfallUnitDatabase db;

    public JobTests(LoadedPlugin plugin) { db = plugin.Db; }

    /// <summary>
    /// Throws KeyNotFoundException on an unknown category or name, and InvalidCastException for the
    /// sprite and material categories, whose entries are not GameObjects.
    /// </summary>
    private static GameObject Asset(string category, string name) { return (GameObject)GLoader.GDic[category][name]; }

    [Fact]
    public void Load_KeepsOneMainOnTheModsOwnObject()
    {
        // Single fails on zero or on several matches, so this also proves that only one object
        // carries that name.
        GameObject host = Resources.FindObjectsOfTypeAll<GameObject>().Single(obj => obj.name == "Deflect Shield God");
        Assert.Same(host, Assert.Single(Resources.FindObjectsOfTypeAll<Main>()).gameObject);
    }

    [Fact]
    public void AssetLookup_FindsEachCategoryByNameOnce()
    {
        // One placeholder from each of the seven categories that GLoader fills, each made by the
        // stub database's constructor.
        foreach (var (category, name) in new[] { ("weapons", "Ballistic Shield"), ("moves", "BlockShogun"), ("bases", "Humanoid"),
            ("clothes", "Medieval_Pants002"), ("explosions", "E_BallAndChain"), ("sprites", "Projectile_Block3"), ("materials", "EyeBlack") })
            Assert.Equal(name, GLoader.GDic[category][name].name);
        // GLoader keeps the database's own object and not a copy of it.
        Assert.Contains(Asset("weapons", "Ballistic Shield"), db.Weapons);
        Assert.Same(GLoader.GetInstance(), GLoader.GetInstance());
        // Later calls fill nothing, so the clones made after the first stay out.
        Assert.False(GLoader.GDic["weapons"].ContainsKey("Defender Shield"));
    }

    [Fact]
    public void FactionAndUnit_AreInTheDatabase()
    {
        Faction faction = db.Factions.Single(f => f.Entity.Name == "Deflector");
        // Color has only float fields and no Equals of its own, so this needs the exact stored
        // values.
        Assert.Equal(new Color(0.2f, 0.22f, 0.3f), faction.m_FactionColor);
        Assert.Same(GLoader.GDic["sprites"]["Projectile_Block3"], faction.Entity.SpriteIcon);
        // Assert.Single returns the only element and fails when the faction holds any other number
        // of units.
        UnitBlueprint unit = Assert.Single(faction.Units);
        Assert.Equal("Deflect Bastion", unit.Entity.Name);
        Assert.Contains(unit, db.Units);
        Assert.Equal(80000, unit.cost);
    }

    [Fact]
    public void Pool_KeepsRetunedClonesAndLeavesTheOriginals()
    {
        // Name and original for each pooled copy; the three Grind copies all come from
        // BlockShogun, and SteadyGuarder copies the base's eye object, not a unit base.
        foreach (var (name, original) in new[] { ("Defender Shield", Asset("weapons", "Ballistic Shield")), ("Foolhardy", Asset("moves", "Move_ReaperDeath")),
            ("Grind", Asset("moves", "BlockShogun")), ("Grind2", Asset("moves", "BlockShogun")), ("Grind3", Asset("moves", "BlockShogun")),
            ("GuardDef", Asset("bases", "Humanoid")), ("SteadyGuarder", Asset("bases", "Humanoid").GetComponent<EyeSpawner>().eyeObject) })
        {
            GameObject clone = MyPool.GetObject(name);
            Assert.NotSame(original, clone);
            Assert.Equal(name, clone.name);
            // GetComponentsInChildren lists the object's own components and then each child in
            // turn, depth first, so Last is the deepest last descendant. For GuardDef (body parts)
            // and SteadyGuarder (eye parts), this shows that the flags reached the children; for
            // the childless shield and moves, it is the copy itself.
            Assert.Equal(HideFlags.DontSave, clone.GetComponentsInChildren<Transform>().Last().gameObject.hideFlags);
        }
        // A name that was never added gives null, not an exception.
        Assert.Null(MyPool.GetObject("Missing"));

        GameObject shield = Asset("weapons", "Ballistic Shield"), clonedShield = MyPool.GetObject("Defender Shield");
        // The original keeps its default scale, white colour and no spawn component, so all tuning
        // went to the copy.
        Assert.Equal(new Vector3(1f, 1f, 1f), shield.transform.localScale);
        Assert.Equal(new Color(1f, 1f, 1f), shield.GetComponent<Renderer>().material.color);
        Assert.Null(shield.GetComponent<MeleeWeaponSpawn>());
        Assert.Equal("Defender Shield", clonedShield.GetComponent<WeaponItem>().Entity.Name);
        // With id 0, MyPool gives the copy the highest id in use plus one, so it never matches the
        // original's.
        Assert.NotEqual(shield.GetComponent<WeaponItem>().Entity.Id, clonedShield.GetComponent<WeaponItem>().Entity.Id);
        Assert.Contains(clonedShield, db.Weapons);

        GameObject guard = MyPool.GetObject("GuardDef");
        Assert.Equal("GuardDef", guard.GetComponent<Unit>().Entity.Name);
        // DatabaseEntity is marked Serializable, so Instantiate gives the copy its own entity;
        // renaming the copy leaves the original named Humanoid.
        Assert.Equal("Humanoid", Asset("bases", "Humanoid").GetComponent<Unit>().Entity.Name);
        // MyPool puts any registered Unit into UnitBases, so its absence shows that GuardDef was
        // added with register false.
        Assert.DoesNotContain(guard, db.UnitBases);
    }

    [Fact]
    public void Blueprint_TunesDeflectBastionOnly()
    {
        UnitBlueprint unit = db.Units.Single(u => u.Entity.Name == "Deflect Bastion");
        // vocalRef, footRef and voicePitch are private fields of UnitBlueprint.
        Assert.Equal("Medieval Attack Vocals/TheKing", unit.GetField("vocalRef"));
        Assert.Equal("Footsteps/IceGiant", unit.GetField("footRef"));
        Assert.Equal(0.75f, unit.GetField("voicePitch"));
        Assert.Same(MyPool.GetObject("GuardDef"), unit.UnitBase);
        // Twelve is also the number of clothing placeholders that the stub database makes.
        Assert.Equal(12, unit.m_props.Length);
        Assert.Equal((1.5f, 3f, 20f), (unit.movementSpeedMuiltiplier, unit.stepMultiplier, unit.massMultiplier));
        Assert.Equal(10000f, unit.health);
        Assert.Same(MyPool.GetObject("Defender Shield"), unit.RightWeapon);
        Assert.Equal(13, unit.objectsToSpawnAsChildren.Length);
        // Index 3 holds the third block copy.
        Assert.Same(MyPool.GetObject("Grind3"), unit.objectsToSpawnAsChildren[3]);
        Assert.Same(GLoader.GDic["sprites"]["Icons_128x128_Shieldman"], unit.Entity.SpriteIcon);

        // A blueprint with any other name must come out of SetBlueprint with its field defaults:
        // cost 0, health 100 and no vocals.
        UnitBlueprint other = new UnitBlueprint();
        other.Entity.Name = "Other";
        UManager.SetBlueprint(other, db);
        Assert.Equal((0, 100f, null), (other.cost, other.health, other.GetField("vocalRef")));
    }

    [Fact]
    public void Shield_IsTunedOnItsOwnMaterials()
    {
        GameObject shield = MyPool.GetObject("Defender Shield");
        MeleeWeaponSpawn[] spawns = shield.GetComponentsInChildren<MeleeWeaponSpawn>();
        // Order follows GetComponentsInChildren, so the ball-and-chain explosion must come from
        // the first spawn found.
        Assert.Equal(new[] { Asset("explosions", "E_BallAndChain"), Asset("explosions", "E_ExplosionSamuraiGiant") }, spawns.Select(spawn => spawn.objectToSpawn));
        Assert.All(spawns, spawn => Assert.Equal(MeleeWeaponSpawn.Pos.Head, spawn.pos));
        Assert.True(shield.GetComponent<Holdable>().ignoreDissarm);
        MeleeWeapon melee = shield.GetComponent<MeleeWeapon>();
        Assert.Equal((3.5f, 0.4f, true), (melee.maxRange, melee.internalCooldown, melee.canDealDamageOutSideOfSwing));
        Assert.Equal(new Vector3(8.6f, 7.2f, 7.2f), shield.transform.localScale);
        Assert.True(shield.GetComponent<MeleeWeaponDissarm>().enabled);
        CollisionWeapon collision = shield.GetComponent<CollisionWeapon>();
        Assert.Equal((40f, false), (collision.damage, collision.ignoreTeamMates));
        // Instantiate shares materials, which lie outside the copied hierarchy, so without a new
        // material the copy would tint the original's; NotSame proves that the copy has its own.
        Material material = shield.GetComponent<Renderer>().material;
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), material.color);
        Assert.NotSame(Asset("weapons", "Ballistic Shield").GetComponent<Renderer>().material, material);
    }

    [Fact]
    public void Moves_RecolourFoolhardysOwnEffectAndScaleTheBlocks()
    {
        // The effect is a separate object, not a child of the move, so a plain Instantiate would
        // leave the copy pointing at this same one; NotSame shows that the mod gave Foolhardy its
        // own effect.
        GameObject original = Asset("moves", "Move_ReaperDeath").GetComponent<SpawnObject>().objectToSpawn;
        GameObject effect = MyPool.GetObject("Foolhardy").GetComponent<SpawnObject>().objectToSpawn;
        Assert.NotSame(original, effect);
        ParticleSystem part = effect.GetComponent<ParticleSystem>(), originalPart = original.GetComponent<ParticleSystem>();
        Assert.Equal(new Color(3f, 2f, 1f), part.startColor);
        Assert.NotEqual(part.startColor, originalPart.startColor);
        // With the particle defaults of 5, this expects a speed of 1 and a lifetime of 50.
        Assert.Equal((originalPart.startSpeed * 0.2f, originalPart.startLifetime * 10f), (part.startSpeed, part.startLifetime));
        Assert.Equal(original.transform.localScale * 10f, effect.transform.localScale);
        ParticleSystemRenderer renderer = effect.GetComponent<ParticleSystemRenderer>();
        Material swirl = (Material)GLoader.GDic["materials"]["ExpotionSwirl"];
        // The renderer holds a copy named after the swirl material, so the asset itself keeps its
        // colour.
        Assert.NotSame(swirl, renderer.material);
        Assert.Equal(("ExpotionSwirl", new Color(3f, 2f, 1f)), (renderer.material.name, renderer.material.color));
        Assert.Same(renderer.material, renderer.trailMaterial);
        // The original effect's renderer never had a material, and the mod left it that way.
        Assert.Null(original.GetComponent<ParticleSystemRenderer>().material);

        GameObject block = Asset("moves", "BlockShogun");
        Assert.False(block.GetComponent<BlockMove>().reflect);
        // Each block copy is scaled by its own factor, 1, 2 or 3, from the same original scale.
        foreach (var (name, scale) in new[] { ("Grind", 1f), ("Grind2", 2f), ("Grind3", 3f) })
        {
            GameObject move = MyPool.GetObject(name);
            Assert.Equal(block.transform.localScale * scale, move.transform.localScale);
            Assert.True(move.GetComponent<BlockMove>().reflect);
            Assert.Equal(int.MaxValue, move.GetComponent<BlockMove>().projectilesPerBlock);
            Assert.Equal(0f, move.GetComponent<Counter>().cooldown);
            // GoToBodyPart is a MonoBehaviour, so it has the enabled flag that the mod turns off.
            Assert.False(move.GetComponent<GoToBodyPart>().enabled);
        }
    }

    [Fact]
    public void UnitBase_TunesGuardDefWithItsOwnEyes()
    {
        GameObject humanoid = Asset("bases", "Humanoid");
        Unit unit = MyPool.GetObject("GuardDef").GetComponent<Unit>();
        EyeSpawner eyes = unit.GetComponent<EyeSpawner>();
        Assert.False(eyes.randomizeEyes);
        Assert.Same(MyPool.GetObject("SteadyGuarder"), eyes.eyeObject);
        // Renderers come in child order, white then pupil, so the green glow must be on the white
        // and black on the pupil.
        Assert.Equal(new[] { GLoader.GDic["materials"]["Glow_Neon_Green_203096"], GLoader.GDic["materials"]["EyeBlack"] },
            eyes.eyeObject.GetComponentsInChildren<MeshRenderer>().Select(renderer => renderer.material));
        // The eye object on the original base keeps renderers with no material at all.
        Assert.All(humanoid.GetComponent<EyeSpawner>().eyeObject.GetComponentsInChildren<MeshRenderer>(), renderer => Assert.Null(renderer.material));
        Assert.False(unit.GetComponent<RigidbodyHolder>().randomizeRigidbodySizes);
        // The left leg is set to a fixed scale, while the torso is scaled by 1.23 from the
        // original's.
        Assert.Equal(new Vector3(1.2f, 1.4f, 1.2f), unit.data.legLeft.localScale);
        Assert.Equal(humanoid.GetComponent<Unit>().data.torso.localScale * 1.23f, unit.data.torso.localScale);
        Assert.Equal((true, 4444, false, 2f), (unit.neverStopRunning, unit.level, unit.data.takeFallDamage, unit.targetingPriorityMultiplier));
        // The original keeps level 0 and fall damage, so those values were set on the copy only.
        Assert.Equal((0, true), (humanoid.GetComponent<Unit>().level, humanoid.GetComponent<Unit>().data.takeFallDamage));
    }
}
