// Stand-in for the game's own types: only the types and fields that the mod touches, with a new
// object's defaults, and a database of blank placeholders (the game's art is missing) under every
// name that the mod looks up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Landfall.TABS.GameMode;
using Landfall.TABS.UnitEditor;

namespace Landfall.TABS
{
    [Serializable]
    public class DatabaseEntity
    {
        public string Name;
        public Sprite SpriteIcon;
        public int Id;
    }

    public class CharacterItem : MonoBehaviour
    {
        public DatabaseEntity Entity = new DatabaseEntity();
    }

    public class WeaponItem : CharacterItem { }
    public class PropItem : CharacterItem { }

    public class UnitBlueprint : UnityEngine.Object
    {
        public DatabaseEntity Entity = new DatabaseEntity();
        public int cost;
        public float health = 100f;
        public GameObject UnitBase, RightWeapon;
        public GameObject[] m_props, objectsToSpawnAsChildren;
        public bool holdinigWithTwoHands;
        public float minSizeRandom = 1f, maxSizeRandom = 1f, sizeMultiplier = 1f, movementSpeedMuiltiplier = 1f, massMultiplier = 1f,
            stepMultiplier = 1f, balanceForceMultiplier = 1f, balanceMultiplier = 1f, animationMultiplier = 1f;
        private string vocalRef, deathRef, footRef;
        private float voicePitch = 1f;
    }

    public class Faction : UnityEngine.Object
    {
        public DatabaseEntity Entity = new DatabaseEntity();
        public Color m_FactionColor;
        public UnitBlueprint[] Units = new UnitBlueprint[0];
    }

    public enum Team { Red, Blue }

    public class HoldingHandler
    {
        public enum HandType { Left, Right }
    }

    public class Unit : MonoBehaviour
    {
        public DatabaseEntity Entity = new DatabaseEntity();
        public DataHandler data;
        public bool neverStopRunning;
        public int level;
        public float targetingPriorityMultiplier = 1f;
    }

    public class DataHandler : MonoBehaviour
    {
        public Transform hip, torso, legLeft, legRight, footLeft, footRight, leftArm, rightArm, leftHand, rightHand;
        public bool takeFallDamage = true;
    }

    public class EyeSpawner : MonoBehaviour
    {
        public bool randomizeEyes = true;
        public GameObject eyeObject;
    }

    public class RigidbodyHolder : MonoBehaviour
    {
        public bool randomizeRigidbodySizes = true;
    }

    public class MeleeWeapon : MonoBehaviour
    {
        public float maxRange = 1f, curveForce = 1f, internalCooldown = 1f, requiredPowerToParry = 1f;
        public bool canDealDamageOutSideOfSwing;
    }

    public class MeleeWeaponSpawn : MonoBehaviour
    {
        public enum Pos { Weapon, Head }

        public GameObject objectToSpawn;
        public Pos pos;
    }

    public class Holdable : MonoBehaviour
    {
        public bool ignoreDissarm;
    }

    public class CollisionWeapon : MonoBehaviour
    {
        public float onImpactForce = 1f, impactMultiplier = 1f, damage = 1f, screenShakeMultiplier = 1f;
        public bool ignoreTeamMates = true;
    }

    public class BlockMove : MonoBehaviour
    {
        public int projectilesPerBlock = 1;
        public float blockPower = 1f, blockAngle = 1f, timeBetweenMeleeBlocks = 1f;
        public bool useWeaponPos = true, blockFriendlyProjectiles, reflect, useSliceEffect = true, useLineEffect = true;
    }

    public class Counter : MonoBehaviour
    {
        public float cooldown = 1f, counter = 1f;
    }

    public class SpawnObject : MonoBehaviour
    {
        public GameObject objectToSpawn;
    }

    public class MeleeWeaponDissarm : MonoBehaviour { }
    public class Explosion : MonoBehaviour { }
    public class RangeWeapon : MonoBehaviour { }
    public class ProjectileHit : MonoBehaviour { }
    public class PlaySoundEffect : MonoBehaviour { }
    public class DodgeMove : MonoBehaviour { }
    public class Cost : MonoBehaviour { }
    public class Wings : MonoBehaviour { }
    public class ReaperWings : MonoBehaviour { }

    public class LandfallUnitDatabase
    {
        private static LandfallUnitDatabase database;
        private int lastId;

        public List<GameObject> Weapons = new List<GameObject>(), CombatMoves = new List<GameObject>(),
            UnitBases = new List<GameObject>(), CharacterProps = new List<GameObject>();
        public List<UnitBlueprint> Units = new List<UnitBlueprint>();
        public List<Faction> Factions = new List<Faction>();

        /// <summary>The one database, made on the first call.</summary>
        public static LandfallUnitDatabase GetDatabase() { return database ?? (database = new LandfallUnitDatabase()); }

        private LandfallUnitDatabase()
        {
            foreach (string name in new[] { "Projectile_Block3", "Icons_128x128_Shieldman" }) new Sprite { name = name };
            foreach (string name in new[] { "Glow_Neon_Green_203096", "EyeBlack", "ExpotionSwirl" }) new Material { name = name };
            foreach (string name in new[] { "E_BallAndChain", "E_ExplosionSamuraiGiant" }) new GameObject(name).AddComponent<Explosion>();

            GameObject shield = Item<WeaponItem>(Weapons, "Ballistic Shield");
            shield.AddComponent<MeleeWeapon>();
            shield.AddComponent<Holdable>();
            shield.AddComponent<CollisionWeapon>();
            shield.AddComponent<MeshRenderer>().material = new Material { name = "Ballistic Shield" };

            GameObject block = Item<SpecialAbility>(CombatMoves, "BlockShogun");
            block.AddComponent<BlockMove>();
            block.AddComponent<Counter>();
            block.AddComponent<GoToBodyPart>();
            GameObject effect = new GameObject("ReaperDeath_Effect");
            effect.AddComponent<ParticleSystem>();
            effect.AddComponent<ParticleSystemRenderer>();
            Item<SpecialAbility>(CombatMoves, "Move_ReaperDeath").AddComponent<SpawnObject>().objectToSpawn = effect;
            foreach (string name in new[] { "BlockAlways", "Shogun_Dodge", "Kick_Harpooner_L", "SkeletonGiant_Damage_L", "SkeletonGiant_Damage_R",
                "Taekwondo_Damage_L", "Taekwondo_Damage_R", "JumpKick_Taekwondo_L", "GiantFootStomp" })
                Item<SpecialAbility>(CombatMoves, name);
            foreach (string name in new[] { "Ancient_Scarf001", "Ancient_Cape001", "Medievalhelmet001", "Medieval_ChestArmor003", "Medieval_CalfArmor003",
                "Medieval_HandGuard001", "Medieval_Pants002", "Medieval_ShoulderPad003", "Medieval_ElbowArmor_Both", "Medieval_Shirt002",
                "Medieval_ThighArmor002", "Crusader_Knight_Boots" })
                Item<PropItem>(CharacterProps, name);

            GameObject humanoid = new GameObject("Humanoid");
            UnitBases.Add(humanoid);
            Unit unit = humanoid.AddComponent<Unit>();
            unit.Entity = new DatabaseEntity { Name = "Humanoid", Id = ++lastId };
            unit.data = humanoid.AddComponent<DataHandler>();
            foreach (FieldInfo part in typeof(DataHandler).GetFields().Where(field => field.FieldType == typeof(Transform)))
                part.SetValue(unit.data, Child(humanoid, part.Name));
            GameObject eye = new GameObject("Eye");
            Child(eye, "Eye_White").gameObject.AddComponent<MeshRenderer>();
            Child(eye, "Eye_Pupil").gameObject.AddComponent<MeshRenderer>();
            humanoid.AddComponent<EyeSpawner>().eyeObject = eye;
            humanoid.AddComponent<RigidbodyHolder>();
        }

        private GameObject Item<T>(List<GameObject> list, string name) where T : CharacterItem
        {
            GameObject item = new GameObject(name);
            item.AddComponent<T>().Entity = new DatabaseEntity { Name = name, Id = ++lastId };
            list.Add(item);
            return item;
        }

        private static Transform Child(GameObject parent, string name)
        {
            Transform child = new GameObject(name).transform;
            parent.transform.children.Add(child);
            return child;
        }
    }
}

namespace Landfall.TABS.UnitEditor
{
    public class SpecialAbility : CharacterItem { }
}

namespace Landfall.TABS.GameMode
{
    public class GoToBodyPart : MonoBehaviour { }
}
