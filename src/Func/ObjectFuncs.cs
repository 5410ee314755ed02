/*
 * Places level objects from the LevelAssets prefab and material tables under a given parent and
 * configures them: books, procedural cubes, terminals whose scrolling text is replaced, item
 * altars wired to doors, and energy beams, plus a shared navigation mesh surface. PlaceCube
 * instantiates a brush block, sizes it through ResizeBlock and then adjusts its material, and
 * PlaceNavCube reuses it for hidden cubes. Both altar placers fill an ItemPlaceZone and call
 * AddDoorHelper, which attaches to each door one DoorAltarHelper listing every zone that controls
 * it. NemesisNavMeshCreate must run before PlaceNavCube is called without a parent.
 */
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using Unity.AI.Navigation;
using SpawnerArmExtras;

namespace BillionNemesis.Func;

public static class ObjectFuncs
{
    /// <summary>
    /// Assigned by NemesisNavMeshCreate and used as PlaceNavCube's default parent.
    /// </summary>
    public static NavMeshSurface NemesisNavMesh;

    public static Readable PlaceBook(Transform parent, string text, Vector3 position, Quaternion rotation, bool instantScan = false)
    {
        Transform bookTransform = GameObject.Instantiate(LevelAssets.Objects["Book"], position, rotation).transform;
        bookTransform.SetParent(parent);
        // The rotation is reassigned after parenting.
        bookTransform.rotation = rotation;
        Readable readable = bookTransform.GetComponent<Readable>();
        readable.content = text;
        readable.instantScan = instantScan;
        return readable;
    }

    public static HookPoint DeactivateHookpoint(GameObject hookpoint)
    {
        HookPoint hookPointComponent = hookpoint.GetComponent<HookPoint>();
        hookPointComponent.Start(); // if the hookpoint is activated and the player has not grappled, can cause problems
        hookPointComponent.Deactivate();
        return hookPointComponent;
    }

    public static GameObject GetHookpointActivator(GameObject hookpoint)
    {
        return hookpoint.transform.Find("Activator").gameObject;
    }

    public static NavMeshSurface CreateNavMesh(GameObject obj, NavMeshCollectGeometry useGeometry = NavMeshCollectGeometry.PhysicsColliders)
    {
        NavMeshSurface surface = obj.AddComponent<NavMeshSurface>();
        // Collecting from children means only objects parented under the surface's object feed the
        // nav mesh; the voxel size is a fixed value.
        surface.collectObjects = CollectObjects.Children;
        surface.useGeometry = useGeometry;
        surface.voxelSize = 0.1667f;
        return surface;
    }

    public static NavMeshSurface NemesisNavMeshCreate()
    {
        GameObject navMeshObject = GeneralFuncs.MakeEmpty(null, "NemesisNavMesh");
        NemesisNavMesh = CreateNavMesh(navMeshObject);
        navMeshObject.AddComponent<NemesisNavMeshDebug>();
        return NemesisNavMesh;
    }

    public static Transform PlaceNavCube(Vector3 scale, string name, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        // With no parent given, the cube goes under NemesisNavMesh, so that field must already be
        // set by NemesisNavMeshCreate.
        if (parent == null) parent = NemesisNavMesh.transform;
        // A SandboxCube at texture scale 1 with its renderer disabled, so it is never drawn.
        Transform navCube = PlaceCube(parent, scale, BlockType.SandboxCube, position, rotation, 1, null, null, true);
        navCube.name = name;
        return navCube;
    }

    public static Transform PlaceCube(this Transform parentTransform, Vector3 scale, BlockType blockType, Vector3 position, Quaternion rotation, float textureScale = 1, Color? materialColor = null, float? materialAlpha = null, bool noRender = false)
    {
        // Several block types share a prefab: ArenaWall and BlackNonPSX reuse "Metal" and differ
        // only by the material set below, and InvisibleJumpless reuses "Invisible" with its tag
        // and layer changed.
        string prefabName = blockType switch
        {
            BlockType.Metal => "Metal",
            BlockType.SandboxCube => "SandboxCube",
            BlockType.ArenaWall => "Metal",
            BlockType.Lava => "Lava",
            BlockType.Invisible => "Invisible",
            BlockType.InvisibleJumpless => "Invisible",
            BlockType.BlackNonPSX => "Metal",
            _ => "Block type not found",
        };
        Transform blockTransform = GameObject.Instantiate(LevelAssets.Objects[prefabName], position, rotation).transform;
        // The mesh is rebuilt at the requested size before the block is parented.
        ResizeBlock(blockTransform, scale);
        blockTransform.SetParent(parentTransform);

        if (blockType == BlockType.InvisibleJumpless)
        {
            // Clearing the tag and moving to the Default layer are the only differences between
            // InvisibleJumpless and Invisible.
            blockTransform.tag = "Untagged";
            blockTransform.gameObject.layer = LayerMask.NameToLayer("Default");
        }

        MeshRenderer meshRenderer = blockTransform.GetComponent<MeshRenderer>();
        // Only ArenaWall and BlackNonPSX get a replacement material; every other type keeps the
        // prefab's.
        meshRenderer.material = blockType switch
        {
            BlockType.ArenaWall => LevelAssets.Materials["ArenaWall"],
            BlockType.BlackNonPSX => LevelAssets.Materials["BlackNonPSX"],
            _ => meshRenderer.material,
        };
        // Reading Renderer.material gives this renderer its own material instance, so the scale
        // and color changes below do not alter the prefab's shared material. The scale is uniform:
        // 2 gives (2, 2).
        meshRenderer.material.mainTextureScale = textureScale * Vector2.one;

        if (materialColor != null)
        {
            Color color = materialColor.Value;
            // Only RGB comes from materialColor; the material's current alpha is kept.
            meshRenderer.material.color = new Color(color.r, color.g, color.b, meshRenderer.material.color.a);
        }

        if (materialAlpha != null)
        {
            Color color = meshRenderer.material.color;
            // Runs after the color step, so both combine: materialColor red with materialAlpha 0.5
            // gives (1, 0, 0, 0.5).
            meshRenderer.material.color = new Color(color.r, color.g, color.b, (float)materialAlpha);
        }

        // Only the renderer is switched off; the object and its other components stay active.
        if (noRender) meshRenderer.enabled = false;
        return blockTransform;
    }

    /// <summary>Set the transform scale and then call this!</summary>
    public static BrushBlock ResizeBlock(Transform proceduralCube, Vector3 newScale)
    {
        // Writes the requested size into the block's data and rebuilds its mesh from it.
        BrushBlock block = proceduralCube.GetComponent<BrushBlock>();
        block.DataSize = newScale;
        block.RegenerateMesh();
        return block;
    }

    public static Transform PlaceTerminalTestament(Transform roomTransform, string message, Vector3 position, Quaternion rotation, bool hasMusic = false, float secondsBetweenLetters = 0.025f, int letterCountIncrease = 1, TextAlignmentOptions alignment = TextAlignmentOptions.Center)
    {
        Transform terminalTransform = GameObject.Instantiate(LevelAssets.Objects["TerminalTestament"], position, rotation).transform;
        terminalTransform.SetParent(roomTransform);

        // Without music, the terminal's Music child is switched off and its ShopZone's muteMusic
        // flag is cleared.
        if (!hasMusic)
        {
            terminalTransform.Find("Music").gameObject.SetActive(false);
            ShopZone zone = terminalTransform.GetComponent<ShopZone>();
            zone.muteMusic = false;
        }

        // The search includes inactive children. A SimpleScrollingText is added on the same object
        // before the original ScrollingText is destroyed, so the text object is never left without
        // a scroller.
        ScrollingText scrollingTextMain = terminalTransform.GetComponentInChildren<ScrollingText>(true);
        SimpleScrollingText simpleScrollingText = scrollingTextMain.gameObject.AddComponent<SimpleScrollingText>();
        GameObject.Destroy(scrollingTextMain);

        simpleScrollingText.secondsBetweenLetters = secondsBetweenLetters;
        simpleScrollingText.letterCountIncrease = letterCountIncrease;
        // The text component is read from the scroller's own object, where the ScrollingText was.
        TMPro.TMP_Text TMText = simpleScrollingText.GetComponent<TMPro.TMP_Text>();
        TMText.text = message;
        TMText.alignment = alignment;
        return terminalTransform;
    }
    public static Transform PlaceTerminalPrime(Transform roomTransform, string message, Vector3 position, Quaternion rotation, bool hasMusic = false)
    {
        Transform terminalTransform = GameObject.Instantiate(LevelAssets.Objects["TerminalPrime"], position, rotation).transform;
        terminalTransform.SetParent(roomTransform);

        if (!hasMusic)
        {
            terminalTransform.Find("Music").gameObject.SetActive(false);
            ShopZone zone = terminalTransform.GetComponent<ShopZone>();
            zone.muteMusic = false;
        }

        // Unlike PlaceTerminalTestament, the text is written straight into a fixed path inside the
        // prefab's canvas, and no scroller is swapped.
        TextMeshProUGUI textMeshProUGUI = terminalTransform.Find("Canvas/Background/Main Window/Scroll View/Viewport/Text").GetComponent<TextMeshProUGUI>();
        textMeshProUGUI.text = message;
        return terminalTransform;
    }

    /// <summary>Make sure the SimpleScrollingText object has NOT its running boolean enabled before calling this!</summary>
    public static SimpleScrollingTextActivator AddScrollingTextActivator(GameObject obj, SimpleScrollingText simpleScrollingText)
    {
        // running is forced to false here before the activator is attached.
        simpleScrollingText.running = false;
        SimpleScrollingTextActivator activator = obj.AddComponent<SimpleScrollingTextActivator>();
        activator.simpleScrollingText = simpleScrollingText;
        return activator;
    }

    /// <summary>Not recommended for altar with skulls, but it's possible!</summary>
    public static Transform PlaceAltar(ItemType itemType, Transform roomTransform, bool hasItem, Vector3 position, Quaternion rotation, Door[] doors = null, Door[] reverseDoors = null, GameObject[] activateOnSuccess = null, GameObject[] deactivateOnSuccess = null, GameObject[] activateOnFailure = null, bool? ignoreInactiveZones = null)
    {
        // Null arrays become empty ones, so the ItemPlaceZone fields and the AddDoorHelper loops
        // never receive null.
        doors ??= [];
        reverseDoors ??= [];
        activateOnSuccess ??= [];
        deactivateOnSuccess ??= [];
        activateOnFailure ??= [];

        (string altar, string altarColor) = itemType switch
        {
            ItemType.SkullBlue => ("AltarBlue", "Altar_Mercury"),
            ItemType.SkullRed => ("AltarRed", "Altar_Sulfur"),
            ItemType.Torch => ("AltarTorch", ""),
            _ => ("(Unknown ItemType)", "(Unknown ItemType)")
        };

        Transform altarTransform;
        // With an item, the prefab already holding it is used. Without one, the generic "Altar"
        // prefab is used, and when a color name exists its Altar_Salt child is hidden and that
        // colored child shown; Torch has no color name, so its empty altar keeps the salt child.
        if (hasItem)
        {
            altarTransform = GameObject.Instantiate(LevelAssets.Objects[altar], position, rotation).transform;
            altarTransform.SetParent(roomTransform);
        }
        else
        {
            altarTransform = GameObject.Instantiate(LevelAssets.Objects["Altar"], position, rotation).transform;
            altarTransform.SetParent(roomTransform);
            Transform altars = altarTransform.Find("Altars");
            if (altarColor != "")
            {
                altars.Find("Altar_Salt").gameObject.SetActive(false);
                altars.Find(altarColor).gameObject.SetActive(true);
            }
        }
        // For torches the rotation is reapplied as a local rotation, relative to the room rather
        // than the world.
        if (itemType == ItemType.Torch) altarTransform.localRotation = rotation;

        ItemPlaceZone itemPlaceZone = altarTransform.GetComponentInChildren<ItemPlaceZone>(true);
        // The item zone is moved 3 units above the altar's origin in local space.
        itemPlaceZone.transform.localPosition = new Vector3(0f, 3f, 0f);
        itemPlaceZone.acceptedItemType = itemType;
        itemPlaceZone.doors = doors;
        itemPlaceZone.reverseDoors = reverseDoors;
        itemPlaceZone.activateOnSuccess = activateOnSuccess;
        itemPlaceZone.deactivateOnSuccess = deactivateOnSuccess;
        itemPlaceZone.activateOnFailure = activateOnFailure;
        // Bounds are gathered for both regular and reversed doors before the door helpers are
        // attached.
        itemPlaceZone.GetDoorBounds(doors, itemPlaceZone.doorsBounds);
        itemPlaceZone.GetDoorBounds(reverseDoors, itemPlaceZone.reverseDoorsBounds);
        AddDoorHelper(doors, itemPlaceZone, false, ignoreInactiveZones);
        AddDoorHelper(reverseDoors, itemPlaceZone, true, ignoreInactiveZones);

        return altarTransform;
    }

    /// <summary>Not recommended for altar with skulls, but it's possible!</summary>
    public static Transform PlaceAltarCustom(Transform roomTransform, AltarColor altarColor, bool hasSkull, Vector3 position, Quaternion rotation, Door[] doors = null, Door[] reverseDoors = null, GameObject[] activateOnSuccess = null, GameObject[] deactivateOnSuccess = null, GameObject[] activateOnFailure = null, bool? ignoreInactiveZones = null)
    {
        doors ??= [];
        reverseDoors ??= [];
        activateOnSuccess ??= [];
        deactivateOnSuccess ??= [];
        activateOnFailure ??= [];

        // With a skull the "AltarBlue" prefab is the base; RecolorAltar then recolors it and
        // returns the item type the zone will accept.
        Transform altarTransform = GameObject.Instantiate(LevelAssets.Objects[hasSkull ? "AltarBlue" : "Altar"], position, rotation).transform;
        altarTransform.SetParent(roomTransform);
        // Reapplies the world rotation after parenting.
        altarTransform.rotation = rotation;

        ItemType itemType = SpawnerArmExtras.Util.RecolorAltar(altarColor, altarTransform, hasSkull);
        ItemPlaceZone itemPlaceZone = altarTransform.GetComponentInChildren<ItemPlaceZone>(true);
        itemPlaceZone.transform.localPosition = new Vector3(0f, 3f, 0f);
        itemPlaceZone.doors = doors;
        itemPlaceZone.reverseDoors = reverseDoors;
        itemPlaceZone.activateOnSuccess = activateOnSuccess;
        itemPlaceZone.deactivateOnSuccess = deactivateOnSuccess;
        itemPlaceZone.activateOnFailure = activateOnFailure;
        itemPlaceZone.acceptedItemType = itemType;
        itemPlaceZone.GetDoorBounds(doors, itemPlaceZone.doorsBounds);
        itemPlaceZone.GetDoorBounds(reverseDoors, itemPlaceZone.reverseDoorsBounds);
        AddDoorHelper(doors, itemPlaceZone, false, ignoreInactiveZones);
        AddDoorHelper(reverseDoors, itemPlaceZone, true, ignoreInactiveZones);

        return altarTransform;
    }

    public static void AddDoorHelper(Door[] doors, ItemPlaceZone itemPlaceZone, bool reversed = false, bool? ignoreInactiveZones = null)
    {
        foreach (Door door in doors)
        {
            // Each door keeps one helper child named "NemesisDoorHelper", created here the first
            // time.
            Transform helperTransform = door.transform.Find("NemesisDoorHelper");
            if (helperTransform == null)
            {
                helperTransform = new GameObject("NemesisDoorHelper").transform;
                helperTransform.SetParent(door.transform);
            }

            DoorAltarHelper doorAltarHelper = helperTransform.GetOrAddComponent<DoorAltarHelper>();
            // Appends this zone, so a door shared by several altars collects all of their zones in
            // one helper, while reversed is overwritten by the latest call.
            Util.ArrayAdd(ref doorAltarHelper.itemPlaceZones, itemPlaceZone, -1);
            doorAltarHelper.door = door;
            doorAltarHelper.reversed = reversed;
            // Left untouched when null, so an earlier explicit value survives.
            if (ignoreInactiveZones != null) doorAltarHelper.ignoreInactiveZones = (bool)ignoreInactiveZones;
        }
    }

    public static Transform PlaceEnergyBeam(Transform roomTransform, Vector3 position, Quaternion rotation, float damage = 50, AffectedSubjects affected = AffectedSubjects.PlayerOnly, float bounceForce = 200, float chargeUpTime = 2, float beamTime = 2, float chargeDownTime = 2)
    {
        Transform beamObject = GameObject.Instantiate(LevelAssets.Objects["EnergyBeam"], position, rotation).transform;
        beamObject.SetParent(roomTransform);

        HurtZone hurtZone = beamObject.Find("Beam").GetComponent<HurtZone>();
        // Damage, affected subjects and bounce force are set on the HurtZone of the "Beam" child.
        hurtZone.setDamage = damage;
        hurtZone.affected = affected;
        hurtZone.bounceForce = bounceForce;

        Transform state = beamObject.Find("State");
        // Sets the ObjectActivator delay on each phase child in order: charging up, beaming,
        // charging down, each 2 by default.
        state.Find("ChargingUp").GetComponent<ObjectActivator>().delay = chargeUpTime;
        state.Find("Beaming").GetComponent<ObjectActivator>().delay = beamTime;
        state.Find("ChargingDown").GetComponent<ObjectActivator>().delay = chargeDownTime;

        return beamObject;
    }
}
