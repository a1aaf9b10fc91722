using System;
using System.Linq;
using UnityEngine;
using Voxel.World.Manager;

/// <summary>
/// Does the engine's part: builds in code the objects that a scene would hold, runs frames of the
/// stand-in's player loop while the player walks, and prints what the scene holds after each step.
/// Play ends at the end, so the next run starts with the animals that this one saved.
/// </summary>
static class Program
{
    static ChunkManager chunks;
    static ActorManager actors;
    static SPhysicManager physics;
    static GameObject target;

    /// <summary>
    /// The prefab is left inactive, so the loop never runs its Actor and FindObjectOfType skips it;
    /// GameObjectManager.Obtain finds it by this name and makes active copies.
    /// </summary>
    static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        prefab.AddComponent<Actor>();
        prefab.SetActiveRecursively(false);
        return prefab;
    }

    static void Print(string step)
    {
        // Index holds weak references to the chunk components; Ready turns true only when Dll's
        // background load of that chunk has finished, so this count can lag behind the total.
        int ready = chunks.Index.Values.Count(weak => ((Chunk)weak.Target).Data.Ready);
        // Only active children of the ActorManager's object are counted, so deactivated objects
        // stay out of the totals; villagers are told apart by the cunmin prefab's name.
        var under = actors.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        int villagers = under.Count(t => t.gameObject.name == "cunmin");
        Console.WriteLine("{0,-26} chunks {1} ({2} ready), animals {3}, villagers {4}, saved {5}, boxes {6}, language {7}, target {8}",
            step, chunks.Index.Count, ready, under.Count - villagers, villagers, actors.Infos.Count, physics.BoxCount,
            Localization.language, target.activeSelf ? "active" : "inactive");
    }

    static void Main()
    {
        GameObject pig = Prefab("pig"), cow = Prefab("cow"), cunmin = Prefab("cunmin");
        GameObject box = new GameObject("Box");
        box.SetActiveRecursively(false);

        // Awake runs inside AddComponent, so anything a component looks up in Awake must be added
        // before it; Start waits for the first frame, by which time every object here exists.
        chunks = new GameObject("ChunkManager").AddComponent<ChunkManager>();
        new GameObject("GameObjectManager").AddComponent<GameObjectManager>().Prefabs = new[] { pig, cow, cunmin };
        Player player = new GameObject("Player").AddComponent<Player>();
        player.Level = 1;
        player.transform.position = new Vector3(8, 33, 8);
        player.gameObject.AddComponent<Collider>().size = new Vector3(0.8f, 1.8f, 0.8f);
        player.gameObject.AddComponent<BlockCollision>();
        actors = new GameObject("ActorManager").AddComponent<ActorManager>();
        actors.Animals = new[] { pig, cow };
        physics = new GameObject("SPhysicManager").AddComponent<SPhysicManager>();
        physics.BlockProto = box;
        UIPopupList popup = new GameObject("Language").AddComponent<UIPopupList>();
        popup.gameObject.AddComponent<LanguageSelection>();
        UIButtonActivate button = new GameObject("Button").AddComponent<UIButtonActivate>();
        target = new GameObject("Panel");
        button.target = target;
        button.state = false;

        Console.WriteLine("saved animals from the last run: {0}", actors.Infos.Count);
        actors.Add(player, 4);
        PlayerLoop.Frame();
        Print("first frame");
        actors.CreateAnimals(player.transform.position);
        Print("CreateAnimals");
        foreach (var weak in chunks.Index.Values)
            actors.CreateRandomAnimal(chunks, ((Chunk)weak.Target).Data);
        Print("CreateRandomAnimal");
        actors.AddPrefab(player.transform.position + new Vector3(3, 0, 3), "cow");
        Print("AddPrefab");
        var at = new Vector2(player.transform.position.x, player.transform.position.z);
        actors.LoadNpcs(at, 40);
        Print("LoadNpcs");
        Print(string.Format("LoadAnimal: {0} came back", actors.LoadAnimal(at, 100)));
        // Each step moves the player one block and runs a frame, so Actor.Update catches each
        // chunk crossing: x goes from 8 to 56, over the 16-block borders at 16, 32 and 48.
        for (int i = 0; i < 48; i++)
        {
            player.transform.position = player.transform.position + new Vector3(1, 0, 0);
            PlayerLoop.Frame();
        }
        Print("walked 3 chunks along x");
        button.gameObject.SendMessage("OnClick");
        Print("button clicked");
        popup.value = popup.items[1];
        Print("second language picked");
        PlayerLoop.End();
    }
}
