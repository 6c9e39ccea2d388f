/*
 * Defines one custom faction and unit, then changes the matching objects as Main's scan reaches
 * them. Init creates the "Deflector" faction and the "Deflect Bastion" unit, and registers named
 * objects in MyPool: a shield, four moves and a humanoid base. The setters then recognise these
 * objects, either by reference equality with MyPool.GetObject or by the unit or entity name, and
 * rewrite their fields. SetBlueprint ties the unit together by pointing its blueprint at the
 * pooled base, the pooled weapon, the pooled moves, and clothing and moves taken from
 * GLoader.GDic.
 */
using UnityEngine;
using BepInEx;
using Landfall.TABS;
using Landfall.TABS.GameMode;//Gamemodes
using SLMAStandalone;
using SLMAStandalone.UPool;

namespace DeflectorGod
{
    public static class UManager
    {
        public static string comment;
        public static void Init(LandfallUnitDatabase db) {
            comment = "----------------------------------------------------------------------------------------------------------------------------";
            // TEAMS, Factions and Units
            Faction deflector = GTool.CreateFaction("Deflector", null, (Sprite)(GLoader.GDic["sprites"])["Projectile_Block3"]);

            // Color components run from 0 to 1, so (0.2, 0.22, 0.3) is a dark grey tinted slightly
            // blue.
            deflector.m_FactionColor = new Color(0.2f, 0.22f, 0.3f); //Color of the faction (grays, etc)

            // Only the name and faction are set here. The stats are applied in SetBlueprint, which
            // matches this exact name string, so renaming one requires renaming the other.
            GTool.CreateUnit("Deflect Bastion", null, deflector, null);

            //
            // Moves && Weapons
            //
            comment = "----------------------------------------------------------------------------------------------------------------------------";
            #region Weapons
            //RIGHT WEAPON

            MyPool.AddObject("Defender Shield"
                , (GameObject)GLoader.GDic["weapons"]["Ballistic Shield"]
                , true
                , HideFlags.DontSave);
            #endregion

            comment = "----------------------------------------------------------------------------------------------------------------------------";

            #region Moves
            // This call passes three more arguments than the shield and Grind calls. SetCombatMove
            // later finds this object by comparing against MyPool.GetObject("Foolhardy").
            MyPool.AddObject("Foolhardy"
                , (GameObject)GLoader.GDic["moves"]["Move_ReaperDeath"]
                , true
                , HideFlags.DontSave
                , null
                , 0
                , true);

            // Grind, Grind2 and Grind3 are three entries from the same BlockShogun source under
            // different keys. SetCombatMove tells them apart by reference and scales each block
            // differently: by 1, 2 and 3.
            MyPool.AddObject("Grind"
                , (GameObject)GLoader.GDic["moves"]["BlockShogun"]
                , true
                , HideFlags.DontSave);
            MyPool.AddObject("Grind2"
                , (GameObject)GLoader.GDic["moves"]["BlockShogun"]
                , true
                , HideFlags.DontSave);
            MyPool.AddObject("Grind3"
                , (GameObject)GLoader.GDic["moves"]["BlockShogun"]
                , true
                , HideFlags.DontSave);
            #endregion
            
            comment = "----------------------------------------------------------------------------------------------------------------------------";
            #region Bases
            // SetUnits changes a Unit whose entity name equals this pool key, "GuardDef", and
            // SetBlueprint uses this entry as the unit's base.
            MyPool.AddObject("GuardDef"
                , (GameObject)GLoader.GDic["bases"]["Humanoid"]
                , true
                , HideFlags.DontSave
                , null
                , 0
                , false);
            #endregion
        }
        /// <summary>
        /// Every blueprint from Main's scan comes through here, but only the one whose entity name
        /// is "Deflect Bastion" is changed; all others are left untouched.
        /// </summary>
        public static void SetBlueprint(UnitBlueprint unit, LandfallUnitDatabase db) {
            if (unit.Entity.Name == "Deflect Bastion") {
                //Setup the stuff

                GTool.UnitCost(unit, 80000);

                // SetField writes by reflection through ReflectionHelpers. When no field has the
                // given name, the write is skipped without an error, so a misspelled name silently
                // leaves the value unchanged.
                unit.SetField("vocalRef", "Medieval Attack Vocals/TheKing");
                unit.SetField("deathRef", "Medieval Death Vocals/TheKing");
                unit.SetField("footRef", "Footsteps/IceGiant");
                unit.SetField("voicePitch", 0.75f);
                // This is the pooled GuardDef base, whose eyes and limb scales SetUnits changes.
                unit.UnitBase = MyPool.GetObject("GuardDef");
                unit.minSizeRandom = 1.8f;
                unit.maxSizeRandom = 1.9f;
                unit.sizeMultiplier = 1.9f;
                unit.holdinigWithTwoHands = true;
                #region Clothes
                // Replaces the whole props array with twelve clothing objects read directly from
                // GDic, not from the pool.
                unit.m_props = new GameObject[] { (GameObject)GLoader.GDic["clothes"]["Ancient_Scarf001"], 
                (GameObject)GLoader.GDic["clothes"]["Ancient_Cape001"],
                (GameObject)GLoader.GDic["clothes"]["Medievalhelmet001"], 
                (GameObject)GLoader.GDic["clothes"]["Medieval_ChestArmor003"], 
                (GameObject)GLoader.GDic["clothes"]["Medieval_CalfArmor003"], 
                (GameObject)GLoader.GDic["clothes"]["Medieval_HandGuard001"],
                (GameObject)GLoader.GDic["clothes"]["Medieval_Pants002"],
                (GameObject)GLoader.GDic["clothes"]["Medieval_ShoulderPad003"],
                (GameObject)GLoader.GDic["clothes"]["Medieval_ElbowArmor_Both"],
                (GameObject)GLoader.GDic["clothes"]["Medieval_Shirt002"],
                (GameObject)GLoader.GDic["clothes"]["Medieval_ThighArmor002"],
                (GameObject)GLoader.GDic["clothes"]["Crusader_Knight_Boots"]};
                #endregion
                unit.movementSpeedMuiltiplier = 2f;
                // This multiplies the blueprint's existing mass rather than assigning it, so the
                // result depends on the starting value; for example, a mass multiplier of 1
                // becomes 20.
                unit.massMultiplier *= 20;
                unit.stepMultiplier = 0.4f;
                unit.movementSpeedMuiltiplier = 1.5f;
                unit.stepMultiplier = 3;
                unit.balanceForceMultiplier *= 1f;
                unit.balanceMultiplier *= 1.2f;
                unit.animationMultiplier = 0.4f;
                unit.health = 10000f;
                // The pooled shield that SetWeapon recognises by reference and rebuilds.
                unit.RightWeapon = MyPool.GetObject("Defender Shield");
                // Thirteen children in all: the four pooled moves, which SetCombatMove has
                // changed, followed by nine moves taken unchanged from GDic.
                unit.objectsToSpawnAsChildren = new GameObject[] {
                    MyPool.GetObject("Foolhardy"),
                    MyPool.GetObject("Grind"),
                    MyPool.GetObject("Grind2"),
                    MyPool.GetObject("Grind3"),
                    (GameObject)GLoader.GDic["moves"]["BlockAlways"],
                    (GameObject)GLoader.GDic["moves"]["Shogun_Dodge"],
                    (GameObject)GLoader.GDic["moves"]["Kick_Harpooner_L"],
                    (GameObject)GLoader.GDic["moves"]["SkeletonGiant_Damage_L"],
                    (GameObject)GLoader.GDic["moves"]["SkeletonGiant_Damage_R"],
                    (GameObject)GLoader.GDic["moves"]["Taekwondo_Damage_L"],
                    (GameObject)GLoader.GDic["moves"]["Taekwondo_Damage_R"],
                    (GameObject)GLoader.GDic["moves"]["JumpKick_Taekwondo_L"],
                    (GameObject)GLoader.GDic["moves"]["GiantFootStomp"]
                };
                unit.Entity.SpriteIcon = (Sprite)GLoader.GDic["sprites"]["Icons_128x128_Shieldman"];
                
            }
        }
        public static void SetEffects(GameObject effect) {
        }
        public static void SetExplosion(GameObject explosion) {

        }
        /// <summary>
        /// Matches by entity name, so it changes only the unit whose entity name is "GuardDef".
        /// </summary>
        public static void SetUnits(Unit unit, LandfallUnitDatabase db) {
            if (unit.Entity.Name == "GuardDef"){
                unit.GetComponentInChildren<EyeSpawner>().randomizeEyes = false;
                // The existing eye object is registered in the pool as "SteadyGuarder". The object
                // this returns is recoloured and then assigned back as the spawner's eye object.
                GameObject eyes = MyPool.AddObject("SteadyGuarder", unit.GetComponentInChildren<EyeSpawner>().eyeObject, true);
                // Requires at least two MeshRenderers under the eye object. The first gets the
                // green glow material and the second gets black; with fewer than two, the indexing
                // throws.
                eyes.GetComponentsInChildren<MeshRenderer>()[0].material = (Material)GLoader.GDic["materials"]["Glow_Neon_Green_203096"];
                eyes.GetComponentsInChildren<MeshRenderer>()[1].material = (Material)GLoader.GDic["materials"]["EyeBlack"];
                unit.GetComponentInChildren<EyeSpawner>().eyeObject = eyes;
                unit.GetComponentInChildren<RigidbodyHolder>().randomizeRigidbodySizes = false;

                // The hip, legs and feet get absolute scales, and the legs and feet are stretched
                // to 1.4 on Y. The torso, arms and hands are instead multiplied from their current
                // scale, so a torso at 1 becomes 1.23.
                unit.GetComponent<Unit>().data.hip.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                unit.GetComponent<Unit>().data.legLeft.gameObject.transform.localScale = new Vector3(1.2f, 1.4f, 1.2f);
                unit.GetComponent<Unit>().data.legRight.gameObject.transform.localScale = new Vector3(1.2f, 1.4f, 1.2f);
                unit.GetComponent<Unit>().data.footLeft.gameObject.transform.localScale = new Vector3(1.2f, 1.4f, 1.2f);
                unit.GetComponent<Unit>().data.footRight.gameObject.transform.localScale = new Vector3(1.2f, 1.4f, 1.2f);
                unit.GetComponent<Unit>().data.torso.gameObject.transform.localScale *= 1.23f;
                unit.GetComponent<Unit>().data.leftArm.gameObject.transform.localScale *= 1.2f;
                unit.GetComponent<Unit>().data.rightArm.gameObject.transform.localScale *= 1.2f;
                unit.GetComponent<Unit>().data.leftHand.gameObject.transform.localScale *= 1.2f;
                unit.GetComponent<Unit>().data.rightHand.gameObject.transform.localScale *= 1.2f;
                unit.GetComponent<Unit>().neverStopRunning = true;
                
                unit.GetComponent<Unit>().level = 4444;
                unit.GetComponent<Unit>().data.takeFallDamage = false;
                unit.targetingPriorityMultiplier = 2f;

            }
        }
        /// <summary>
        /// Acts only on the pooled Defender Shield. It reads the melee argument, so that object
        /// must carry a MeleeWeapon, or the melee lines below throw.
        /// </summary>
        public static void SetWeapon(GameObject weapon, HoldingHandler.HandType hand, Team team, Unit unit, MeleeWeapon melee, RangeWeapon range, LandfallUnitDatabase db) {
            if (weapon == MyPool.GetObject("Defender Shield")) {
                // Two separate MeleeWeaponSpawn components are added, both at the head, each
                // spawning a different explosion from GDic.
                MeleeWeaponSpawn spawn = weapon.AddComponent<MeleeWeaponSpawn>();
                spawn.objectToSpawn = (GameObject)GLoader.GDic["explosions"]["E_BallAndChain"];
                spawn.pos = MeleeWeaponSpawn.Pos.Head;
                MeleeWeaponSpawn spawn2 = weapon.AddComponent<MeleeWeaponSpawn>();
                spawn2.objectToSpawn = (GameObject)GLoader.GDic["explosions"]["E_ExplosionSamuraiGiant"];
                spawn2.pos = MeleeWeaponSpawn.Pos.Head;
                weapon.GetComponentInChildren<Holdable>().ignoreDissarm = true;
                
                // maxRange and curveForce scale from their existing values; for example, a range
                // of 2 becomes 7.
                melee.maxRange *= 3.5f;
                melee.curveForce *= 10f;
                melee.internalCooldown = 0.4f;
                melee.requiredPowerToParry = 300000000000000000;
                melee.canDealDamageOutSideOfSwing = true;
                
                // Assigns an absolute scale, which replaces the prefab's scale instead of
                // multiplying it.
                weapon.transform.localScale = new Vector3(8.6f, 7.2f, 7.2f);

                weapon.AddComponent<MeleeWeaponDissarm>().enabled = true;

                // GetComponentInChildren returns the first CollisionWeapon it finds. Each of these
                // lines fetches that same component, so only it is changed. For example, a damage
                // of 100 becomes 4000.
                weapon.GetComponentInChildren<CollisionWeapon>().onImpactForce *= 8;
                weapon.GetComponentInChildren<CollisionWeapon>().impactMultiplier *= 10;
                weapon.GetComponentInChildren<CollisionWeapon>().damage *= 40;
                weapon.GetComponentInChildren<CollisionWeapon>().ignoreTeamMates = false;
                weapon.GetComponentInChildren<CollisionWeapon>().screenShakeMultiplier *= 1.2f;

                // Renderer.materials returns per-renderer instances of the materials, so these
                // edits change the instances on this object, not the shared material assets.
                foreach (Renderer renderer in weapon.GetComponentsInChildren<Renderer>()) {
                    foreach (Material mat in renderer.materials) {
                        mat.SetFloat("_Metallic", 0.85f);
                        mat.SetFloat("_Glossiness", 0.8f);
                        mat.DisableKeyword("_SPECULARHIGHLIGHTS_OFF");
                        mat.SetFloat("_SpecularHighlights", 1f);
                        mat.color = new Color(0.5f, 0.5f, 0.5f);
                    }
                }
            }
        }
        public static void SetProjectile(GameObject proj, ProjectileHit projhit, LandfallUnitDatabase db) {
        }
        /// <summary>
        /// Main passes block as the move object's own BlockMove. The Grind branches then read
        /// BlockMove again from that component's children.
        /// </summary>
        public static void SetCombatMove(GameObject move, DodgeMove dodge, BlockMove block, SpawnObject spawn, Cost cost, Wings wings, ReaperWings reaper, LandfallUnitDatabase db) {
            // The spawned effect is copied into the pool as "FoolhardyEffect" and recoloured there,
            // and the move is then pointed at the copy, so the game's own effect stays as it was.
            if (move == MyPool.GetObject("Foolhardy")) {
                // new Material copies the GDic material, so recolouring it does not change the
                // shared asset. Colour components above 1 make the colour brighter than white.
                Material mat = new Material((Material)GLoader.GDic["materials"]["ExpotionSwirl"]);
                mat.color = new Color(3f, 2f, 1f);
                GameObject effect = MyPool.AddObject("FoolhardyEffect", move.GetComponentInChildren<SpawnObject>().objectToSpawn, true);
                foreach(ParticleSystem part in effect.GetComponentsInChildren<ParticleSystem>()){
                    part.startColor = new Color(3f, 2f, 1f);
                    // Speed times 0.2 with lifetime times 10; for example, a particle with speed 5
                    // and lifetime 1 gets speed 1 and lifetime 10, so it travels about twice as
                    // far.
                    part.startSpeed *= 0.2f;
                    part.startLifetime *= 10f;
                    part.gameObject.transform.localScale *= 10f;
                }
                foreach (ParticleSystemRenderer renderer in effect.GetComponentsInChildren<ParticleSystemRenderer>()) {
                    renderer.material = mat;
                    renderer.trailMaterial = mat;
                }
                // From now on, the move spawns the recoloured pooled effect rather than its
                // previous spawn object.
                move.GetComponentInChildren<SpawnObject>().objectToSpawn = effect;
            }
            if (move == MyPool.GetObject("Grind")) {
                // Zero cooldown, and the counter becomes ten times its previous value.
                move.GetComponentInChildren<Counter>().cooldown = 0f;
                move.GetComponentInChildren<Counter>().counter *= 10;
                move.GetComponentInChildren<GoToBodyPart>().enabled = false;
                // int.MaxValue / 20 is 107374182. The next step multiplies this as a long to about
                // 1.07e17, which is then clamped to 2147483647.
                block.GetComponentInChildren<BlockMove>().projectilesPerBlock = int.MaxValue / 20;
                // Multiplied as a long and held at int.MaxValue, so the count stays huge instead of
                // wrapping.
                block.GetComponentInChildren<BlockMove>().projectilesPerBlock = (int)System.Math.Min(block.GetComponentInChildren<BlockMove>().projectilesPerBlock * 1000000000L, int.MaxValue);
                // float.MaxValue / 20 is about 1.7e37. Multiplying by 1e8 gives about 1.7e45,
                // which is beyond float range, so blockPower ends as positive infinity.
                block.GetComponentInChildren<BlockMove>().blockPower = float.MaxValue / 20;
                block.GetComponentInChildren<BlockMove>().blockPower *= 100000000;
                // Multiplies the existing angle; for example, 45 becomes 16200. An angle of 0
                // stays 0.
                block.GetComponentInChildren<BlockMove>().blockAngle *= 360;
                block.GetComponentInChildren<BlockMove>().useWeaponPos = false;
                // Allows a new melee block after one microsecond.
                block.GetComponentInChildren<BlockMove>().timeBetweenMeleeBlocks = 0.000001f;
                block.GetComponentInChildren<BlockMove>().blockFriendlyProjectiles = true;
                block.GetComponentInChildren<BlockMove>().reflect = true;
                block.GetComponentInChildren<BlockMove>().useSliceEffect = false;
                block.GetComponentInChildren<BlockMove>().useLineEffect = false;
                block.GetComponentInChildren<BlockMove>().transform.localScale *= 1;
            }
            // Same settings as Grind; only the final localScale factor differs, 2 here and 3 for
            // Grind3.
            if (move == MyPool.GetObject("Grind2")) {
                move.GetComponentInChildren<Counter>().cooldown = 0f;
                move.GetComponentInChildren<Counter>().counter *= 10;
                move.GetComponentInChildren<GoToBodyPart>().enabled = false;
                block.GetComponentInChildren<BlockMove>().projectilesPerBlock = int.MaxValue / 20;
                block.GetComponentInChildren<BlockMove>().projectilesPerBlock = (int)System.Math.Min(block.GetComponentInChildren<BlockMove>().projectilesPerBlock * 1000000000L, int.MaxValue);
                block.GetComponentInChildren<BlockMove>().blockPower = float.MaxValue / 20;
                block.GetComponentInChildren<BlockMove>().blockPower *= 100000000;
                block.GetComponentInChildren<BlockMove>().blockAngle *= 360;
                block.GetComponentInChildren<BlockMove>().useWeaponPos = false;
                block.GetComponentInChildren<BlockMove>().timeBetweenMeleeBlocks = 0.000001f;
                block.GetComponentInChildren<BlockMove>().blockFriendlyProjectiles = true;
                block.GetComponentInChildren<BlockMove>().reflect = true;
                block.GetComponentInChildren<BlockMove>().useSliceEffect = false;
                block.GetComponentInChildren<BlockMove>().useLineEffect = false;
                block.GetComponentInChildren<BlockMove>().transform.localScale *= 2;
            }
            if (move == MyPool.GetObject("Grind3")) {
                move.GetComponentInChildren<Counter>().cooldown = 0f;
                move.GetComponentInChildren<Counter>().counter *= 10;
                move.GetComponentInChildren<GoToBodyPart>().enabled = false;
                block.GetComponentInChildren<BlockMove>().projectilesPerBlock = int.MaxValue / 20;
                block.GetComponentInChildren<BlockMove>().projectilesPerBlock = (int)System.Math.Min(block.GetComponentInChildren<BlockMove>().projectilesPerBlock * 1000000000L, int.MaxValue);
                block.GetComponentInChildren<BlockMove>().blockPower = float.MaxValue / 20;
                block.GetComponentInChildren<BlockMove>().blockPower *= 100000000;
                block.GetComponentInChildren<BlockMove>().blockAngle *= 360;
                block.GetComponentInChildren<BlockMove>().useWeaponPos = false;
                block.GetComponentInChildren<BlockMove>().timeBetweenMeleeBlocks = 0.000001f;
                block.GetComponentInChildren<BlockMove>().blockFriendlyProjectiles = true;
                block.GetComponentInChildren<BlockMove>().reflect = true;
                block.GetComponentInChildren<BlockMove>().useSliceEffect = false;
                block.GetComponentInChildren<BlockMove>().useLineEffect = false;
                block.GetComponentInChildren<BlockMove>().transform.localScale *= 3;
            }
        }
        public static void SetClothes(GameObject cloth, CharacterItem ci, Renderer render, MeshRenderer mesh, SkinnedMeshRenderer skinnedMesh, LandfallUnitDatabase db) {
        }
        public static void SetAllGameObject(GameObject all, LandfallUnitDatabase db) {
        }
    }
}
