/*
 * Registers a BepInEx plugin whose Awake creates a persistent GameObject carrying Main, and Main's
 * Awake then does all setup. UManager.Init first builds the custom faction, the unit and the named
 * pooled objects. Main then walks every loaded GameObject and hands each one, with the components
 * it carries and the unit database, to the UManager setter that matches those components.
 * UnitBlueprints are handled last, after all GameObjects.
 */
using BepInEx;
using UnityEngine;
using Landfall.TABS;
using SLMAStandalone;

namespace DeflectorGod
{
    [BepInPlugin("org.bepinex.plugins.deflectshield", "Deflect Shield God", "2.0.0")]
    class Loader : BaseUnityPlugin {
        void Awake(){
            Debug.Log("Mod by Sam Rivers!");
            Debug.Log("Using Standalone SLMACore");
            GameObject gameObject = new GameObject("Deflect Shield God");
            // Keeps the holder alive across scene loads, so the Main component added next is not
            // destroyed when a new scene loads.
            DontDestroyOnLoad(gameObject);
            // Unity calls Awake as soon as a component is added to an active GameObject, so all of
            // Main's setup runs inside this plugin's Awake.
            gameObject.AddComponent<Main>();
        }
    }
    [BepInPlugin("org.bepinex.plugins.deflectshield", "Deflect Shield God", "2.0.0")]
    public class Main : BaseUnityPlugin {
        public LandfallUnitDatabase db;

        public void Awake(){
            Debug.Log("Loading Deflect Shield God!");
            LandfallUnitDatabase mainDatabase = LandfallUnitDatabase.GetDatabase();
            // Called before Init, whose body reads GLoader.GDic.
            GLoader.GetInstance();
            UManager.Init(mainDatabase);
            // FindObjectsOfTypeAll also returns assets and hidden objects that are not in any
            // scene, so the pooled objects that Init just created can reach the setters below.
            GameObject[] objects = Resources.FindObjectsOfTypeAll<GameObject>();
            for (int i = 0; i < objects.Length; i++) {
                // These checks are separate ifs, not else-ifs, so an object carrying several of
                // these components is passed to several setters.
                if (objects[i].GetComponent<Explosion>()) {
                    UManager.SetExplosion(objects[i]);
                }
                if (objects[i].GetComponent<WeaponItem>()) {

                    // GetComponent gives null for any component the object lacks, so the setter
                    // gets nulls for whatever is missing, such as RangeWeapon on a melee weapon.
                    UManager.SetWeapon(objects[i]
                        , objects[i].GetComponent<HoldingHandler.HandType>()
                        , objects[i].GetComponent<Team>()
                        , objects[i].GetComponent<Unit>()
                        , objects[i].GetComponent<MeleeWeapon>()
                        , objects[i].GetComponent<RangeWeapon>()
                        , mainDatabase);
                }
                if (objects[i].GetComponent<ProjectileHit>()) {
                    UManager.SetProjectile(objects[i]
                        , objects[i].GetComponent<ProjectileHit>()
                        , mainDatabase);
                }
                if (objects[i].GetComponent<PlaySoundEffect>()) {
                    UManager.SetEffects(objects[i]);
                }
                // SetUnits acts only when the unit's entity name is "GuardDef", the pool key of
                // the base created in Init.
                if (objects[i].GetComponent<Unit>()) {
                    UManager.SetUnits(objects[i].GetComponent<Unit>(), mainDatabase);
                }
                // SpawnObject is searched in child objects, while the other components are read
                // only from the object itself.
                if (objects[i].GetComponent<Landfall.TABS.UnitEditor.SpecialAbility>()) {
                    UManager.SetCombatMove(objects[i], 
                        objects[i].GetComponent<DodgeMove>(), 
                        objects[i].GetComponent<BlockMove>(), 
                        objects[i].GetComponentInChildren<SpawnObject>(), 
                        objects[i].GetComponent<Cost>(),
                        objects[i].GetComponent<Wings>(),
                        objects[i].GetComponent<ReaperWings>(),
		                mainDatabase);
                }
                if (objects[i].GetComponent<PropItem>()) {
                    UManager.SetClothes(objects[i],objects[i].GetComponent<CharacterItem>(), 
                    objects[i].GetComponent<Renderer>(), 
                    objects[i].GetComponent<MeshRenderer>(), 
                    objects[i].GetComponent<SkinnedMeshRenderer>(),
                    mainDatabase);
                }
                // Called for every object, whatever components it has.
                UManager.SetAllGameObject(objects[i], mainDatabase);
            }
            // Blueprints are set after the GameObject loop, so the pooled objects that
            // SetBlueprint attaches have already been changed by the setters above.
            UnitBlueprint[] unitBlueprint = Resources.FindObjectsOfTypeAll<UnitBlueprint>();
            foreach (UnitBlueprint unit in unitBlueprint) {
                UManager.SetBlueprint(unit, mainDatabase);
            }
            Debug.Log("Successfully loaded Deflect Shield God!");
        }
    }
}
