/*
 * Runs level patches inside the host test environment and checks the helpers those patches rely
 * on. Most level tests build a bare hierarchy of named objects, either registered in
 * SceneManager.sceneContents so SceneHelper.LoadScene builds it, or set up before calling one
 * PatchLevel section method directly. They then step Time so the patch can run, and assert on
 * enemies, waves, ranks, active states and positions. The level-loading tests must register scene
 * contents before LoadScene and step time after it. The remaining tests call FindInactive,
 * RecolorRoomMaterials, the rank and time formatters and the WAV decoder directly, with no scene
 * loaded.
 */
using System;
using System.IO;
using System.Linq;
using BillionNemesis.Func;
using BillionNemesis.LevelPatches;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace BillionNemesis.Tests;

/// <summary>Changed levels loaded as the game loads them, and the rules the level patching rests on.</summary>
public class LevelTests : HostTest
{
    /// <summary>The objects PatchLevel1_4 looks up, as the game's 1-4 has them.</summary>
    private static void Level1_4Content(Scene scene)
    {
        // The V2 is the only object given an EnemyIdentifier here, so every other identifier the
        // 1-4 test counts must come from the patch.
        var v2 = Path("V2 - Arena/V2 Stuff/V2");
        v2.AddComponent<EnemyIdentifier>().enemyType = EnemyType.V2;
        v2.AddComponent<Enemy>();
        v2.AddComponent<V2>();
        Path("V2 - Arena/V2 Stuff/Door/Cube").AddComponent<ObjectActivator>();
        Path("3DL - Super Door/3DL Nonstuff");
    }

    [Fact]
    public void Level1_4GetsItsEnemiesWavesMoversTerminalAndRanks()
    {
        // The contents delegate has to be in place before LoadScene runs. The 0.2 s of steps
        // afterwards gives the load and the patch time to run before anything is asserted.
        SceneManager.sceneContents["Level 1-4"] = Level1_4Content;
        SceneHelper.LoadScene("Level 1-4");
        Time.StepSeconds(0.2f);

        Assert.True(Plugin.IsPatched);
        Transform arena = GameObject.Find("V2 - Arena/V2 Stuff").transform;
        var enemies = arena.GetComponentsInChildren<EnemyIdentifier>(true);
        // The scene supplies one identifier, the V2, so five means the patch added four. The
        // disabled-mod test checks the opposite case, where only that one remains.
        Assert.Equal(5, enemies.Length);
        Assert.Single(enemies, e => e.overrideFullName == "VITTU");
        // The expected enemy counts are written as sums, 0 + 1 and 1 + 2, so the values are 1, 3
        // and 5. They are compared in the order the ActivateNextWave components sit on the arena
        // object.
        Assert.Equal([0 + 1, 1 + 2, 5], arena.GetComponents<ActivateNextWave>().Select(w => w.enemyCount));
        Assert.NotNull(arena.Find("IdolV2Mover").GetComponent<MoveTo>());
        Assert.NotNull(arena.Find("IdolVirtueMover").GetComponent<MoveTo>());
        var terminal = GameObject.Find("3DL - Super Door/3DL Nonstuff").GetComponentInChildren<SimpleScrollingText>(true);
        Assert.Contains("NEMESIS COMMENTARY 9", terminal.GetComponent<TMP_Text>().text);

        var stats = StatsManager.Instance;
        // The ranks are compared with the patch class's own arrays, so editing those arrays keeps
        // this test passing. Only their copy into StatsManager is checked.
        Assert.Equal(PatchLevel1_4.killRanks, stats.killRanks);
        Assert.Equal(PatchLevel1_4.styleRanks, stats.styleRanks);
        Assert.Equal(PatchLevel1_4.timeRanks, stats.timeRanks);
    }

    [Fact]
    public void LevelP2LosesItsSkyWindowsAndGainsAPrimeTerminal()
    {
        // Level P-2's contents are registered under this identifier rather than under the level
        // name. The two windows share a scale and differ only in height, y 140 against y 100, so
        // the test expects only the higher one to be switched off.
        SceneManager.sceneContents["1f290c2101e628540bf9c6d1d2140750"] = _ =>
        {
            var high = Path("Intro/Sky/Window");
            high.transform.position = new Vector3(0f, 140f, 0f);
            high.transform.localScale = new Vector3(1f, 0.5f, 0.5f);
            var low = Path("Intro/Street/Window");
            low.transform.position = new Vector3(0f, 100f, 0f);
            low.transform.localScale = new Vector3(1f, 0.5f, 0.5f);
            Path("Intro/1 - Opening Street/Decorations/SoulTube/Top");
            Path("Prime FirstRoom/Room");
        };
        SceneHelper.LoadScene("Level P-2");
        Time.StepSeconds(0.2f);

        Assert.True(Plugin.IsPatched);
        // These lookups go through FindInactive because the objects being checked may have been
        // switched off by the patch.
        Assert.False(GeneralFuncs.FindInactive("Intro/Sky/Window").gameObject.activeSelf);
        Assert.True(GeneralFuncs.FindInactive("Intro/Street/Window").gameObject.activeSelf);
        Assert.False(GeneralFuncs.FindInactive("Intro/1 - Opening Street/Decorations/SoulTube/Top").gameObject.activeSelf);
        var terminalText = GameObject.Find("Prime FirstRoom/Room").GetComponentInChildren<TextMeshProUGUI>(true);
        Assert.StartsWith("This level is an homage", terminalText.text);
    }

    [Fact]
    public void LevelSectionsReachRoomsThatAreStillInactiveAndHoldBackWhatWaitsForAnAltar()
    {
        // 0-2's crusher arena: every crusher's death zone hits the player only.
        Path("9 - Crushers Arena/9 Contents/Enemies/Wave 2").AddComponent<ActivateNextWave>();
        Path("9 - Crushers Arena/9 Contents/ActivateArena").AddComponent<ActivateArena>();
        Path("9 - Crushers Arena/9 Contents/Crusher").AddComponent<Piston>();
        DeathZone zone = Path("9 - Crushers Arena/9 Contents/Crusher/Zone").AddComponent<DeathZone>();
        foreach (string name in new[] { "Checkpoint", "Checkpoint (1)", "Checkpoint (2)", "CheckpointNemesis Dimmed" })
            Path(name).AddComponent<CheckPoint>();
        // The arena is switched off before FinalRoom runs, so the patch has to reach the crusher's
        // death zone through inactive objects.
        Path("9 - Crushers Arena").SetActive(false);
        PatchLevel0_2.FinalRoom();
        Assert.Equal((AffectedSubjects.PlayerOnly, false), (zone.affected, zone.enemyAffected));

        // 2-1's second tower: its glass starts broken before the tower is turned on.
        Path("3-4 - Outdoors Arenas/3-4 Stuff");
        Glass glass = Path("5 - Tower 2/5 Stuff/Window").AddComponent<Glass>();
        // The tower is inactive when TowerOutside runs, yet its glass is still expected to be
        // broken.
        Path("5 - Tower 2").SetActive(false);
        Path("DoorLust (3)").AddComponent<Door>();
        PatchLevel2_1.TowerOutside();
        Assert.True(glass.broken);

        // 4-2's boss arena: the speaker activator waits under the altar's Activator 3.
        Path("7 - Boss Arena/7 Stuff/Boss/Sisyphus");
        Path("7 - Boss Arena/7 Stuff/Boss").AddComponent<ActivateNextWave>();
        GameObject speakers = Path("7 - Boss Arena/7 Nonstuff/Speakers/Activator 1");
        speakers.AddComponent<ObjectActivator>();
        Path("Exteriors/7 Exterior");
        // The test checks activeInHierarchy, not activeSelf, so being moved under an inactive
        // parent named Activator 3 is enough to hold the speakers back.
        PatchLevel4_2.Boss();
        Assert.False(speakers.activeInHierarchy);
        Assert.Equal("Activator 3", speakers.transform.parent.name);
    }

    [Fact]
    public void LevelTeleportZonesSendEnemiesThatEnterTheirBoxesBack()
    {
        // The enemy of a section's wave that carries T, turned on and moved to a spot.
        Transform Place<T>(string wave, Vector3 position) where T : Component
        {
            // The search takes the first child of the wave that holds a T anywhere below it,
            // inactive children included. First throws if there is none, so the patch must already
            // have filled the wave.
            Transform enemy = Util.GetChildren(GeneralFuncs.FindInactive(wave)).First(t => t.GetComponentInChildren<T>(true) != null);
            enemy.gameObject.SetActive(true);
            enemy.position = position;
            return enemy;
        }

        // 4-1: the Insurrectionist fallen into the pit beside its spawn goes back up.
        foreach (string name in new[] { "Trigger 1", "Trigger 2", "Trigger 3" }) Path("4 - Tower/4 Stuff/" + name);
        Path("DoorGreed (2)").AddComponent<Door>();
        Path("DoorGreed (3)").AddComponent<Door>();
        Path("BigRoomSetterAlt");
        PatchLevel4_1.VirtueStairs();
        // The Insurrectionist is placed at y -1 and is expected back at y 0.5 with x and z
        // unchanged.
        Transform insurrectionist = Place<Sisyphus>("4 - Tower/4 Stuff/Nemesis Wave 1", new Vector3(-290f, -1f, 348.5f));

        // 4-3: a Cerberus of the left fight that walks between x -59 and -54 past z 386.5.
        const string room = "1 - First Chambers/1 Stuff/";
        Path(room + "Filth Wave");
        Path(room + "Torches/GreedTorchAlchemy (Filth)/OnLight/Filth Wave Activator").AddComponent<ActivateArena>();
        Path(room + "Torches/GreedTorchAlchemy (Cerberus)/Flammable");
        Path(room + "Torches/GreedTorchAlchemy (Cerberus)/OnLight").AddComponent<ObjectActivator>();
        Path(room + "Torches/GreedTorch (1)");
        Path(room + "Cerberus Wave/Trigger").AddComponent<ActivateArena>();
        Path(room + "Doors/DoorGreed (5)/DoorActivator");
        Path("1 - First Chambers/1 Nonstuff");
        PatchLevel4_3.BeginningArea();
        // The Cerberus is placed at (-56, -10, 390), inside the box described above, and is
        // expected at (-56.5, -10, 388).
        Transform cerberus = Place<StatueBoss>(room + "Left Wave 1", new Vector3(-56f, -10f, 390f));

        // Both sections are patched in one scene, so two frames must move both enemies without
        // either zone disturbing the other.
        Time.Step(2);
        Assert.Equal(new Vector3(-290f, 0.5f, 348.5f), insurrectionist.position);
        Assert.Equal(new Vector3(-56.5f, -10f, 388f), cerberus.position);
    }

    [Fact]
    public void Level6_1TurnsRedCyanOnceAlsoWhereAnEnforcerPointsAtAnotherRenderer()
    {
        // Both renderers use a red material named Ghosts. The mirror's enforcer points at the live
        // object, so a recolor that is skipped on the mirror, or applied to it twice, shows up
        // here.
        SceneManager.sceneContents["Level 6-1"] = _ =>
        {
            var live = Path("Gate/Live").AddComponent<MeshRenderer>();
            live.sharedMaterial = new Material((Shader)null) { name = "Ghosts", color = Color.red };
            var mirror = Path("Gate/Mirror").AddComponent<MeshRenderer>();
            mirror.sharedMaterial = new Material((Shader)null) { name = "Ghosts", color = Color.red };
            mirror.gameObject.AddComponent<PhysicsSceneStateEnforcer>().matchingObject = live.gameObject;
        };
        SceneHelper.LoadScene("Level 6-1");
        Time.StepSeconds(0.2f);

        Assert.True(Plugin.IsPatched);
        foreach (string path in new[] { "Gate/Live", "Gate/Mirror" })
            Assert.Equal(new Color(0f, 1f, 1f, 1f), GameObject.Find(path).GetComponent<MeshRenderer>().material.color);
    }

    [Fact]
    public void UnchangedLevelsAndADisabledModAreLeftAlone()
    {
        // A fresh StatsManager supplies the game's default kill ranks to compare against.
        int[] gameKillRanks = new StatsManager().killRanks;

        // No contents are registered for Level 5-1, and loading it must neither set IsPatched nor
        // touch the ranks.
        SceneHelper.LoadScene("Level 5-1");
        Time.StepSeconds(0.2f);
        Assert.False(Plugin.IsPatched);
        Assert.Equal(gameKillRanks, StatsManager.Instance.killRanks);

        // With IsEnabled false, the same 1-4 contents load but nothing is added: the ranks stay at
        // their defaults and the arena keeps only the V2's identifier.
        ModConfiggy.IsEnabled.SetValue(false);
        SceneManager.sceneContents["Level 1-4"] = Level1_4Content;
        SceneHelper.LoadScene("Level 1-4");
        Time.StepSeconds(0.2f);
        Assert.False(Plugin.IsPatched);
        Assert.Equal(gameKillRanks, StatsManager.Instance.killRanks);
        Assert.Single(GameObject.Find("V2 - Arena/V2 Stuff").GetComponentsInChildren<EnemyIdentifier>(true));
    }

    [Fact]
    public void EveryChangedLevelHasAPatchClassUnderItsSceneName()
    {
        // The candidate scenes are layers 0 to 9 with levels 1 to 5, plus P-1 to P-3, which makes
        // 53 names.
        string[] scenes = Enumerable.Range(0, 10).SelectMany(layer => Enumerable.Range(1, 5).Select(level => $"Level {layer}-{level}"))
            .Concat(["Level P-1", "Level P-2", "Level P-3"]).ToArray();
        // For example, Level 1-4 becomes <namespace>.PatchLevel1_4: dashes turn into underscores
        // and spaces are dropped.
        string ClassOf(string scene) => $"{LevelPatching.LevelPatchNamespace}.Patch{scene.Replace("-", "_").Replace(" ", "")}";
        // Type.GetMethod with only a name finds public methods, so a class counts only if it
        // exists in the plugin assembly and has a public Patch method.
        bool HasPatch(string typeName) => typeof(Plugin).Assembly.GetType(typeName)?.GetMethod("Patch") != null;

        var patched = scenes.Where(scene => HasPatch(ClassOf(scene))).Select(Util.GetLevelNumberFromScene);
        // The set of levels that have a patch class must equal ChangedLevels, ignoring order.
        Assert.Equal(ChangedInfo.ChangedLevels.Order(), patched.Order());
        foreach (int level in ChangedInfo.AltChangedLevels)
        {
            string scene = scenes.Single(s => Util.GetLevelNumberFromScene(s) == level);
            // The alternate class name is built from the short class name, for example
            // PatchLevel1_4, and the scene name serves as the failure message.
            Assert.True(HasPatch($"{LevelPatching.LevelPatchNamespace}.{LevelPatching.GetAltClassName(ClassOf(scene).Split('.').Last())}"), scene);
        }
    }

    [Fact]
    public void FindInactiveFindsInactiveObjectsAcrossRootsOfOneNameAndCachesHits()
    {
        // Two roots are named Room and the first has no Doors child, so the lookup has to search
        // past it to the second root.
        new GameObject("Room");
        var doors = new GameObject("Doors");
        doors.transform.SetParent(new GameObject("Room").transform);
        var door = new GameObject("Door");
        door.transform.SetParent(doors.transform);
        doors.SetActive(false);
        // This root's own name contains a slash, and it is still expected to be found by that
        // name.
        new GameObject("A/B");

        // The leading and trailing slashes in this path are tolerated.
        Assert.Equal(door.transform, GeneralFuncs.FindInactive("/Room/Doors/Door/"));
        Assert.Equal("A/B", GeneralFuncs.FindInactive("A/B").name);
        Assert.Null(GeneralFuncs.FindInactive("Room/Doors/Window"));

        // After the rename, the old path still returns the door, so a hit found earlier is
        // remembered rather than searched for again.
        door.name = "Renamed";
        Assert.Equal(door.transform, GeneralFuncs.FindInactive("Room/Doors/Door"));
        Assert.Null(GeneralFuncs.FindInactive("Room/Doors/Renamed/Missing"));
    }

    /// <summary>
    /// Builds a material whose main texture is a 1×1 texture named textureName, which is the name
    /// the recoloring matches on.
    /// </summary>
    private static Material MaterialWith(string materialName, string textureName) =>
        new((Shader)null) { name = materialName, mainTexture = new Texture2D(1, 1) { name = textureName } };

    [Fact]
    public void RecolorRoomMaterialsPrefersTheExactTextureOverTheLevelBatch()
    {
        // With 1-4 as the current level, a texture named flesh wins over the material's batch-like
        // name. The numbered batch material gets the batch 1-4 texture, and a material matching
        // neither is returned as the same object.
        LevelPatching.levelNumberText = "1-4";
        var exact = MaterialWith("Batch Material Environment", "flesh");
        var batch = MaterialWith("Batch Material Environment 2", "stone");
        var other = MaterialWith("Floor", "stone");
        var materials = LevelPatching.RecolorRoomMaterials([exact, batch, other]);

        Assert.Same(LevelAssets.Textures["flesh"], materials[0].mainTexture);
        Assert.Same(LevelAssets.Textures["batch 1-4"], materials[1].mainTexture);
        Assert.Same(other, materials[2]);
        Assert.Equal("flesh", exact.mainTexture.name);

        // Under level 1-3 the same batch material is returned unchanged.
        LevelPatching.levelNumberText = "1-3";
        Assert.Same(batch, LevelPatching.RecolorRoomMaterials([batch])[0]);
    }

    [Fact]
    public void RanksAreStylizedWithTheirLettersAndTimes()
    {
        // For example, 75 s reads 1:15 and 3725 s reads 1:2:05. Seconds are padded to two digits,
        // while minutes that follow hours are not.
        Assert.Equal("1:15", LevelPatching.ConvertTime(75));
        Assert.Equal("1:2:05", LevelPatching.ConvertTime(3725));
        // With isTime, each value is shown as a time, for example 400 s as 6:40. Letters go C, B,
        // A, S in order, and a fifth value gets empty parentheses.
        Assert.Equal("(C) 6:40, (B) 4:40, (A) 3:10, (S) 2:10", LevelPatching.StylizeRanks([400, 280, 190, 130], isTime: true));
        Assert.Equal("(C) 1, (B) 2, (A) 3, (S) 4, () 5", LevelPatching.StylizeRanks([1, 2, 3, 4, 5]));
    }

    /// <summary>A mono 8000 Hz PCM WAV; 24-bit samples get a zero low byte below each 16-bit value.</summary>
    private static byte[] Wav(short[] samples, string dataChunk = "data", short bits = 16)
    {
        // The RIFF size is 36 plus the data length. That 36 is the 4-byte WAVE tag, the 8-byte fmt
        // header, the 16-byte fmt body and the 8-byte data header. For example, three 16-bit
        // samples give 36 + 6 = 42.
        var stream = new MemoryStream();
        var w = new BinaryWriter(stream);
        int bytes = bits / 8;
        w.Write("RIFF"u8.ToArray()); w.Write(36 + samples.Length * bytes); w.Write("WAVE"u8.ToArray());
        // The fmt body holds: size 16, format 1 (PCM), one channel, 8000 Hz, a byte rate of 8000
        // times the bytes per sample, block alignment, then the bit depth.
        w.Write("fmt "u8.ToArray()); w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000 * bytes); w.Write((short)bytes); w.Write(bits);
        // Naming the chunk anything other than data yields a file with no data chunk.
        w.Write(System.Text.Encoding.ASCII.GetBytes(dataChunk)); w.Write(samples.Length * bytes);
        foreach (var s in samples)
        {
            // Samples are written little-endian, so a zero low byte ahead of the 16-bit value
            // makes a 24-bit sample on the same full scale.
            if (bits == 24) w.Write((byte)0);
            w.Write(s);
        }
        return stream.ToArray();
    }

    [Fact]
    public void WavToAudioClipReadsPcmAndRefusesAWavWithoutData()
    {
        // 16384 is half of 32768 and so reads 0.5, while -32768 reads -1.
        AudioClip clip = Util.WavToAudioClip(Wav([16384, -32768, 0]), "test");
        Assert.Equal((3, 1, 8000), (clip.samples, clip.channels, clip.frequency));
        var samples = new float[3];
        clip.GetData(samples, 0);
        Assert.Equal([0.5f, -1f, 0f], samples);
        // The 24-bit file carries the same values and must decode to the same floats.
        clip = Util.WavToAudioClip(Wav([16384, -32768, 0], bits: 24), "test");
        Assert.Equal(3, clip.samples);
        clip.GetData(samples, 0);
        Assert.Equal([0.5f, -1f, 0f], samples);

        // A file whose only sample chunk is named junk, and ten zero bytes with no header at all,
        // must both give null.
        Assert.Null(Util.WavToAudioClip(Wav([1, 2], "junk")));
        Assert.Null(Util.WavToAudioClip(new byte[10]));
    }
}
