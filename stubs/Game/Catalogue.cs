// Stand-in for the host game's asset catalogue: what the game's prefabs carry, by address, for the
// parts the plug-in reads from them (an enemy prefab its EnemyIdentifier, Enemy and enemy class;
// the named children and components the plug-in looks up). Registered with the Addressables
// stand-in when the game's assembly loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using TMPro;
using ULTRAKILL.Portal;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.AI;

internal static class Catalogue
{
    /// <summary>Enemy prefabs by file name: their type, their class, and whether they walk.</summary>
    private static readonly Dictionary<string, (EnemyType type, Type component, bool walks)> enemies = new()
    {
        ["Filth"] = (EnemyType.Filth, null, true),
        ["Stray"] = (EnemyType.Stray, null, true),
        ["Stalker"] = (EnemyType.Stalker, null, true),
        ["Schism"] = (EnemyType.Schism, null, true),
        ["Soldier"] = (EnemyType.Soldier, null, true),
        ["Sisyphus"] = (EnemyType.Sisyphus, typeof(Sisyphus), true),
        ["Ferryman"] = (EnemyType.Ferryman, typeof(Ferryman), true),
        ["MirrorReaperCyberGrind"] = (EnemyType.MirrorReaper, typeof(MirrorReaper), true),
        ["Drone"] = (EnemyType.Drone, typeof(Drone), false),
        ["Streetcleaner"] = (EnemyType.Streetcleaner, null, true),
        ["SwordsMachine NonBoss"] = (EnemyType.Swordsmachine, typeof(SwordsMachine), true),
        ["Mindflayer"] = (EnemyType.Mindflayer, null, false),
        ["Turret"] = (EnemyType.Turret, null, true),
        ["Gutterman"] = (EnemyType.Gutterman, null, true),
        ["Guttertank"] = (EnemyType.Guttertank, typeof(Guttertank), true),
        ["CentaurRocketLauncherStand"] = (EnemyType.Centaur, null, false),
        ["CentaurRocketLauncher"] = (EnemyType.Centaur, null, false),
        ["CentaurMortar"] = (EnemyType.Centaur, null, false),
        ["CentaurTower"] = (EnemyType.Centaur, null, false),
        ["Malicious Face"] = (EnemyType.MaliciousFace, typeof(MaliciousFace), false),
        ["Cerberus"] = (EnemyType.Cerberus, typeof(StatueBoss), true),
        ["Idol"] = (EnemyType.Idol, typeof(Idol), false),
        ["Mannequin"] = (EnemyType.Mannequin, null, true),
        ["MannequinPoserWithEnemy"] = (EnemyType.Mannequin, null, true),
        ["Deathcatcher"] = (EnemyType.Deathcatcher, typeof(Deathcatcher), false),
        ["DeathcatcherClosed"] = (EnemyType.Deathcatcher, typeof(Deathcatcher), false),
        ["Mass"] = (EnemyType.HideousMass, null, false),
        ["Virtue"] = (EnemyType.Virtue, null, false),
        ["Providence"] = (EnemyType.Providence, null, false),
        ["PowerWithSpawnEffect"] = (EnemyType.Power, typeof(Power), false),
        ["Power"] = (EnemyType.Power, typeof(Power), false),
        ["DroneFlesh"] = (EnemyType.Drone, typeof(Drone), false),
        ["DroneFleshCamera Variant"] = (EnemyType.Drone, typeof(Drone), false),
        ["DroneSkull Variant"] = (EnemyType.Drone, typeof(Drone), false),
        ["Very Cancerous Rodent"] = (EnemyType.CancerousRodent, typeof(CancerousRodent), true),
        ["Gabriel"] = (EnemyType.Gabriel, null, true),
        ["Gabriel 2nd"] = (EnemyType.GabrielSecond, null, true),
        ["V2"] = (EnemyType.V2, typeof(V2), true),
        ["V2 Green Arm Variant"] = (EnemyType.V2Second, typeof(V2), true),
        ["Big Johninator"] = (EnemyType.BigJohnator, null, true),
        ["Minotaur"] = (EnemyType.Minotaur, typeof(Minotaur), true),
        ["MinosPrime"] = (EnemyType.MinosPrime, null, true),
        ["SisyphusPrime"] = (EnemyType.SisyphusPrime, null, true),
    };

    [ModuleInitializer]
    internal static void Register()
    {
        foreach (var name in enemies.Keys) Addressables.prefabContents[$"Assets/Prefabs/Enemies/{name}.prefab"] = Enemy;
        foreach (var spawner in new[] { "BombEnemySpawner", "BombEnemySpawnerBreaker Variant", "BombEnemySpawnerGutterman Variant", "BombEnemySpawnerGuttertank Variant" })
            Addressables.prefabContents[$"Assets/Prefabs/Enemies/Spawners/{spawner}.prefab"] = BombSpawner;
        Addressables.prefabContents["Assets/Prefabs/Enemies/CerberusStatue.prefab"] = Statue;
        Addressables.prefabContents["Assets/Prefabs/Enemies/CerberusStatueWhite.prefab"] = Statue;
        Addressables.prefabContents["Assets/Prefabs/Enemies/DeathcatcherCase.prefab"] = DeathcatcherCase;

        Addressables.prefabContents["Assets/Prefabs/Levels/Checkpoint.prefab"] = Checkpoint;
        Addressables.prefabContents["Assets/Prefabs/Levels/CheckpointReusable.prefab"] = Checkpoint;
        Addressables.prefabContents["Assets/Prefabs/Levels/Interactive/Altar.prefab"] = go => Altar(go, ItemType.None);
        Addressables.prefabContents["Assets/Prefabs/Levels/Interactive/Altar (Blue).prefab"] = go => Altar(go, ItemType.SkullBlue);
        Addressables.prefabContents["Assets/Prefabs/Levels/Interactive/Altar (Red).prefab"] = go => Altar(go, ItemType.SkullRed);
        Addressables.prefabContents["Assets/Prefabs/Levels/Interactive/Altar (Torch) Variant.prefab"] = go => Altar(go, ItemType.Torch);
        foreach (var hook in new[] { "GrapplePoint", "GrapplePointSlingshot Variant", "GrapplePointSlingshotProvidence", "GrapplePoint Switch Variant" })
            Addressables.prefabContents[$"Assets/Prefabs/Levels/Interactive/{hook}.prefab"] = HookPoint;
        foreach (var pad in new[] { "JumpPad", "JumpPadSmall Variant", "JumpPadSteam Variant" })
            Addressables.prefabContents[$"Assets/Prefabs/Levels/Interactive/{pad}.prefab"] = go => Child(go, "JumpPad").AddComponent<JumpPad>();
        Addressables.prefabContents["Assets/Prefabs/Levels/Interactive/ElectricityBox.prefab"] = ElectricityBox;
        Addressables.prefabContents["Assets/Prefabs/Levels/Shop.prefab"] = go => Terminal(go, "Canvas/Text");
        Addressables.prefabContents["Assets/Prefabs/Levels/Shop Testament.prefab"] = go => Terminal(go, "Canvas/Text");
        Addressables.prefabContents["Assets/Prefabs/Levels/Shop Prime.prefab"] = go => Terminal(go, "Canvas/Background/Main Window/Scroll View/Viewport/Text");
        Addressables.prefabContents["Assets/Prefabs/Levels/Shop Prime 1.prefab"] = go => Terminal(go, "Canvas/Background/Main Window/Scroll View/Viewport/Text");
        Addressables.prefabContents["Assets/Prefabs/Items/Book.prefab"] = go => go.AddComponent<Readable>();
        foreach (var cube in new[] { "Procedural Metal Cube Variant", "Procedural Cube", "Procedural Invisible Cube Variant" })
            Addressables.prefabContents[$"Assets/Prefabs/Sandbox/{cube}.prefab"] = Block;
        Addressables.prefabContents["Assets/Prefabs/Sandbox/Lava.prefab"] = go =>
        {
            Block(go);
            Child(go, "Hurt").AddComponent<HurtZone>();
        };
        Addressables.prefabContents["Assets/Prefabs/Levels/Obstacles/EnergyBeamHuge.prefab"] = EnergyBeam;
        Addressables.prefabContents["Assets/Prefabs/Attacks and Projectiles/Hitscan Beams/Centaur Brain Beam.prefab"] = go => go.AddComponent<ContinuousBeam>();
        Addressables.prefabContents["Assets/Prefabs/Attacks and Projectiles/Hitscan Beams/Centaur Brain Beam Obstacle Variant.prefab"] = go => go.AddComponent<ContinuousBeam>();
        Addressables.prefabContents["Virtue Insignia"] = go =>
        {
            go.AddComponent<VirtueInsignia>();
            Child(go, "Light").AddComponent<Light>();
        };
        Addressables.prefabContents["Assets/Particles/Enemies/RageEffect.prefab"] = go =>
        {
            var charge = Child(go, "ChargeEffect");
            Renderer(charge, "ChargeEffect");
            Child(charge, "Particles").AddComponent<ParticleSystem>();
        };
        Addressables.prefabContents["Assets/Particles/UnparryableFlash.prefab"] = go => go.AddComponent<AudioSource>();
        Addressables.prefabContents["Assets/Particles/RadianceEffect.prefab"] = RadianceEffect;
    }

    private static GameObject Child(GameObject parent, string path)
    {
        Transform current = parent.transform;
        foreach (var part in path.Split('/'))
        {
            Transform next = current.Find(part);
            if (next == null)
            {
                next = new GameObject(part).transform;
                next.SetParent(current, false);
            }
            current = next;
        }
        return current.gameObject;
    }

    private static MeshRenderer Renderer(GameObject go, string materialName)
    {
        var renderer = go.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material(Shader.Find("psx/vertexlit/vertexlit")) { name = materialName };
        return renderer;
    }

    private static void Enemy(GameObject go)
    {
        var (type, component, walks) = enemies[go.name];
        go.tag = "Enemy";
        go.AddComponent<EnemyIdentifier>().enemyType = type;
        go.AddComponent<Enemy>();
        go.AddComponent<BoxCollider>();
        go.AddComponent<Rigidbody>();
        if (walks) go.AddComponent<NavMeshAgent>();
        if (component != null) go.AddComponent(component);
        switch (go.name)
        {
            case "Filth":
                var model = Child(go, "Model").AddComponent<SkinnedMeshRenderer>();
                model.sharedMaterial = new Material(Shader.Find("psx/vertexlit/enemy")) { name = "Filth", shaderKeywords = new[] { "VERTEX_LIGHTING" } };
                break;
            case "Very Cancerous Rodent":
                Child(go, "Radiation");
                Renderer(Child(go, "VeryCancerousRodent"), "VeryCancerousRodent");
                go.GetComponent<CancerousRodent>().enemy = go.GetComponent<Enemy>();
                break;
            case "MirrorReaperCyberGrind":
                go.AddComponent<UnityEngine.Animations.Rigging.RigBuilder>();
                break;
            case "SwordsMachine NonBoss":
                Child(go, "RotationTransform (PortalOffset)/BodyCenterRotation (PortalOffset)/Swordsmachine_New/Armature/Control/Waist/Chest/UArm_R/LArm_R/EnemyShotgun");
                break;
        }
    }

    private static void BombSpawner(GameObject go)
    {
        var bomb = Child(go, "Bomb");
        bomb.AddComponent<EnemyIdentifier>();
        bomb.AddComponent<Enemy>();
    }

    private static void Statue(GameObject go)
    {
        go.tag = "Enemy";
        go.AddComponent<EnemyIdentifier>().enemyType = EnemyType.Cerberus;
        go.AddComponent<Enemy>();
        go.AddComponent<StatueBoss>();
        Child(go, "StatueActivator").SetActive(false);
        var fake = Child(go, "StatueFake");
        fake.AddComponent<Animator>();
        fake.AddComponent<StatueFake>();
    }

    /// <summary>A Deathcatcher inside a glass case that an opener breaks open. The Deathcatcher is the
    /// case's seventh part (sibling index 6), the place the plug-in gives an idol in its stead.</summary>
    private static void DeathcatcherCase(GameObject go)
    {
        go.AddComponent<BoxCollider>();
        Renderer(Child(go, "Glass"), "CaseGlass");
        for (int i = 41; i <= 44; i++) Child(go, $"Cube ({i})").AddComponent<BoxCollider>();
        Child(go, "OpenAlertParent");
        var deathcatcher = Child(go, "Deathcatcher");
        deathcatcher.tag = "Enemy";
        deathcatcher.AddComponent<EnemyIdentifier>().enemyType = EnemyType.Deathcatcher;
        deathcatcher.AddComponent<Enemy>();
        deathcatcher.AddComponent<Deathcatcher>();
        Child(go, "Opener").SetActive(false);
    }

    private static void Checkpoint(GameObject go)
    {
        go.AddComponent<CheckPoint>();
        var hitbox = Child(go, "Hitbox").AddComponent<BoxCollider>();
        hitbox.isTrigger = true;
        Child(go, "Graphic");
    }

    /// <summary>An altar; with an item type, the item already sits in its zone.</summary>
    private static void Altar(GameObject go, ItemType item)
    {
        Child(go, "Altars/Altar_Salt");
        Child(go, "Altars/Altar_Mercury").SetActive(false);
        Child(go, "Altars/Altar_Sulfur").SetActive(false);
        var zone = Child(go, "Cube");
        zone.AddComponent<BoxCollider>().isTrigger = true;
        zone.AddComponent<ItemPlaceZone>();
        if (item != ItemType.None) Child(zone, "Item").AddComponent<ItemIdentifier>().itemType = item;
    }

    private static void HookPoint(GameObject go)
    {
        go.AddComponent<HookPoint>();
        Child(go, "Activator");
    }

    private static void ElectricityBox(GameObject go)
    {
        go.AddComponent<Breakable>();
        Child(go, "Broken").AddComponent<ObjectActivator>();
        go.transform.Find("Broken").gameObject.SetActive(false);
        Child(go, "Door Opener").AddComponent<DoorOpener>();
    }

    /// <summary>A terminal: its music, its zone and its text.</summary>
    private static void Terminal(GameObject go, string textPath)
    {
        go.AddComponent<ShopZone>();
        Child(go, "Music").AddComponent<AudioSource>();
        var text = Child(go, textPath);
        text.AddComponent<TextMeshProUGUI>();
        if (textPath == "Canvas/Text") text.AddComponent<ScrollingText>();
    }

    /// <summary>A sandbox block: its size is its mesh, grown from its corner.</summary>
    private static void Block(GameObject go)
    {
        go.AddComponent<MeshFilter>();
        Renderer(go, Path.GetFileNameWithoutExtension(go.name));
        go.AddComponent<BoxCollider>();
        go.AddComponent<BrushBlock>().RegenerateMesh();
        if (go.name.Contains("Invisible"))
        {
            go.tag = "Invisible";
            go.layer = LayerMask.NameToLayer("Invisible");
        }
    }

    private static void EnergyBeam(GameObject go)
    {
        Child(go, "Beam").AddComponent<HurtZone>();
        foreach (var phase in new[] { "ChargingUp", "Beaming", "ChargingDown" }) Child(go, "State/" + phase).AddComponent<ObjectActivator>();
    }

    private static void RadianceEffect(GameObject go)
    {
        go.AddComponent<RandomPitch>();
        go.AddComponent<AudioSource>();
        var light = Child(go, "Point Light");
        light.AddComponent<Light>();
        light.AddComponent<LerpColor>();
        foreach (var sprite in new[] { "New Sprite", "New Sprite (1)", "New Sprite (2)" })
        {
            var spriteObject = Child(go, sprite);
            spriteObject.AddComponent<SpriteRenderer>();
            spriteObject.AddComponent<LerpColor>();
        }
    }
}
