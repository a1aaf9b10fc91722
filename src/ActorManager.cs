/*
 * Spawns animal actors and villager NPCs in a voxel world, and keeps chunks active around tracked
 * actors. Saved animal records live in Infos beside a parallel Actors list of spawned components,
 * index for index, while TempInfos and TempActors hold records that OnDestroy does not write.
 * LoadAnimal spawns any record within range whose slot lacks its component; CreateAnimal,
 * CreateNpc and CreateRandomAnimal place objects on the top solid block of a random chunk column.
 * Actors registered through Add are walked by UpdateArea, which marks chunks in a circle around
 * each as active and queues missing ones with ChunkManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Voxel.World;
using Voxel.Math;
using Libs;
using Libs.Unity.Attributes;

public class ActorManager : YcBehaviour, ISavable
{
    [MonoBean]
    protected ChunkManager ChunkManager;

    /// <summary>
    /// Persisted animal records; index i pairs with Actors[i], so the two lists must grow and
    /// change together.
    /// </summary>
    public List<Actor.ActorInfo> Infos;
    /// <summary>
    /// Spawned components for Infos, filled with nulls in Awake until LoadAnimal spawns each entry.
    /// </summary>
    public List<Actor> Actors;

    /// <summary>
    /// Runtime records that OnDestroy does not save; paired index for index with TempActors.
    /// </summary>
    public List<Actor.ActorInfo> TempInfos;
    public List<Actor> TempActors;

    /// <summary>
    /// Animal prefabs; an ActorInfo.Type is an index into this array, and a prefab's name is what
    /// the object manager is asked to obtain.
    /// </summary>
    public GameObject[] Animals;

    [Persistent]
    public int _animalCount;
    public int AnimalCount {
        get { return _animalCount; }
        // Every write is mirrored to Pref under ActorCount, which Awake reads back.
        set {
            _animalCount = value;
            Pref.SetInt("ActorCount", value);
        }
    }

    [MonoBean]
    public Player _Player;

    /// <summary>
    /// Seconds accumulated since the last villager visibility check in Update.
    /// </summary>
    float deltaTime = 0f;
    /// <summary>
    /// MinRange and MaxRange clamp each registered actor's chunk radius in UpdateArea, which
    /// overwrites MaxRange with 60 on every call.
    /// </summary>
    public int MinRange = 4;
    public int MaxRange = 20;
    /// <summary>
    /// One planned XZ position per villager slot, paired by index with npcs, which holds the
    /// spawned object or null.
    /// </summary>
    public Vector2[] npcPos = new Vector2[10];
    public GameObject[] npcs = new GameObject[10];

    protected override void Awake()
    {
        base.Awake();

        // Infos is restored from Pref when a list was saved before, otherwise it starts empty.
        if (Pref.HasKey("ActorInfos"))
            Infos = Pref.GetObj<List<Actor.ActorInfo>>("ActorInfos");
        else
            Infos = new List<Actor.ActorInfo>();

        AnimalCount = Pref.GetInt("ActorCount", 0);

        // Actors gets one null per saved record so its indices line up with Infos before any
        // animal is spawned.
        Actors = new List<Actor>(Infos.Count);
        for (int i = 0; i < Infos.Count; i++)
            Actors.Add(null);

        TempInfos = new List<Actor.ActorInfo>();
        TempActors = new List<Actor>();

        InitNpcPos();
    }

    //初始化npc的位置
    void InitNpcPos()
    {
        for (int i = 0; i < npcPos.Length; i++)
        {
            // Slot i lies on a ring from 11*(i+1) to 11*(i+1)+8 units from the origin, e.g. slot 0
            // at 11–19 and slot 9 at 110–118, at a random whole-degree angle; r=90 and d=15 give
            // roughly (0, 15).
            float d = UnityEngine.Random.Range((i + 1) * 11f, (i + 1) * 11f + 8f);
            float r = UnityEngine.Random.Range(0, 360);
            float x = (float)Math.Cos(r * Math.PI / 180) * d;
            float z = (float)Math.Sin(r * Math.PI / 180) * d;
            npcPos[i] = new Vector2(x, z);
            npcs[i] = null;
        }
    }

    public void CreateAnimals(Vector3 pos)
    {
        int count = 0;
        // Counts direct children other than villagers named cunmin; with more than 8 of them
        // present nothing spawns.
        foreach (Transform tf in transform)
        {
            if (!tf.gameObject.name.Equals("cunmin"))
                count++;
        }

        if (count > 8)
            return;

        Vector3i v = pos.ToWorldPosition();

        // Samples the chunks 40 blocks away along +x, -x, +z and -z, with one animal attempt in
        // each.
        Vector2i v1 = (v + new Vector3i(40, 0, 0)).ToChunkPos();
        Vector2i v2 = (v + new Vector3i(-40, 0, 0)).ToChunkPos();
        Vector2i v3 = (v + new Vector3i(0, 0, 40)).ToChunkPos();
        Vector2i v4 = (v + new Vector3i(0, 0, -40)).ToChunkPos();

        Voxel.World.Chunk ch1 = ChunkManager.Get(v1);
        Voxel.World.Chunk ch2 = ChunkManager.Get(v2);
        Voxel.World.Chunk ch3 = ChunkManager.Get(v3);
        Voxel.World.Chunk ch4 = ChunkManager.Get(v4);

        CreateAnimal(ch1);
        CreateAnimal(ch2);
        CreateAnimal(ch3);
        CreateAnimal(ch4);
    }

    public void CreateAnimal(Voxel.World.Chunk chunk)
    {
        //这里需要判断区块空，因为区块是异步创建的，可能是空，这样就会导致生成实体后，后面又生成区块方块，导致实体和方块重合了
        //所以这里只是判断ready属性了
        if (!chunk.None && chunk.Ready)
        {
            // The prefab is drawn first; a column with no solid block spawns nothing.
            int index = UnityEngine.Random.Range(0, Animals.Length);

            //这里随机可能与动物重复，不过无所谓

            // The column is drawn once, so the first solid block hit is the top of that column.
            int i = UnityEngine.Random.Range(0, Voxel.Config.ChunkX);
            int k = UnityEngine.Random.Range(0, Voxel.Config.ChunkZ);
            Vector2i v = chunk.Position;
            //扫描墙中是否有方块，要由顶向下扫描
            for (int j = Voxel.Config.ChunkY - 1; j >= 0; j--)
            {
                // Any nonzero block counts as solid; the animal goes 0.8 above that block, offset
                // by the chunk's position in x and z.
                if (chunk.GetBlock(i, j, k) != 0)
                {
                    string objName = Animals[index].name;
                    // A missing object manager or a failed Obtain abandons this spawn without
                    // retrying.
                    if (SingletonScript<GameObjectManager>.Instance == null)
                        return;
                    GameObject c = SingletonScript<GameObjectManager>.Instance.Obtain(objName);
                    if (c == null)
                        return;
                    // Parenting under this object is what CreateAnimals counts against its limit
                    // of 8.
                    c.transform.parent = transform;
                    c.transform.position = new Vector3(v.x + i, j + 0.8f, v.y + k).ToBlockCenter();
                    return;
                }
            }
        }
    }

    public void LoadNpcs(Vector2 v, float distance)
    {
        // Only Player.Level+1 slots are eligible, capped at npcPos.Length; e.g. level 2 allows
        // slots 0 to 2.
        int count = Math.Min(_Player.Level + 1, npcPos.Length);
        for (int i = 0; i < count; i++)
        {
            Vector2 pos = npcPos[i];
            if (Vector2.Distance(pos, v) < distance)
                CreateNpc(pos, i);
        }
    }

    private void CreateNpc(Vector2 pos, int index)
    {
        if (npcs[index] == null)
        {
            // The slot position is used as world x and z to find its chunk; while that chunk is
            // not ready the slot stays null, so a later LoadNpcs call retries.
            Voxel.World.Chunk chunk = ChunkManager.Get(new Vector3(pos.x, 0, pos.y).ToWorldPosition().ToChunkPos());
            if (!chunk.None && chunk.Ready)
            {
                int i = UnityEngine.Random.Range(0, Voxel.Config.ChunkX);
                int k = UnityEngine.Random.Range(0, Voxel.Config.ChunkZ);
                Vector2i v = chunk.Position;
                //扫描墙中是否有方块，要由顶向下扫描
                for (int j = Voxel.Config.ChunkY - 1; j >= 0; j--)
                {
                    if (chunk.GetBlock(i, j, k) != 0)
                    {
                        if (SingletonScript<GameObjectManager>.Instance == null)
                            return;
                        GameObject c = SingletonScript<GameObjectManager>.Instance.Obtain("cunmin");
                        if (c == null)
                            return;
                        c.transform.parent = transform;
                        c.transform.position = new Vector3(v.x + i, j + 0.8f, v.y + k).ToBlockCenter();
                        // The slot keeps the world position of the scanned column, which LoadNpcs
                        // compares with.
                        npcPos[index] = new Vector2(v.x + i, v.y + k);
                        npcs[index] = c;
                        return;
                    }
                }
            }
        }
        else if (npcs[index].activeSelf == false)
        {
            // An existing but inactive villager is switched back on instead of spawning another.
            npcs[index].SetActiveRecursively(true);
        }
    }

    void Update()
    {
        //每2秒执行一次
        deltaTime += Time.deltaTime;
        // Every 2 seconds, inactive villagers within 30 units of the player are reactivated; the
        // timer resets to zero and drops any leftover time.
        if (deltaTime > 2)
        {
            deltaTime = 0;
            for (int i = 0; i < npcs.Length; i++)
            {
                if (npcs[i] != null && npcs[i].activeSelf == false)
                {
                    if (Vector3.Distance(_Player.transform.position, npcs[i].transform.position) < 30)
                        npcs[i].SetActiveRecursively(true);
                }
            }
        }
    }

    private void OnDestroy()
    {
        // Only Infos is written here; TempInfos is not saved.
        Pref.SetObj("ActorInfos", Infos);
    }

    /// <summary>
    /// CreateRandomAnimal proceeds only when Random.value exceeds this, so 0.7 gives about a 30%
    /// chance per ready chunk.
    /// </summary>
    public float AnimalRate = 0.7f;
    /// <summary>
    /// Chunk positions already rolled for an animal, giving each chunk at most one attempt while
    /// this object lives.
    /// </summary>
    private HashSet<Vector2i> _createdChunks = new HashSet<Vector2i>();

    /// <summary> 随机创建动物 </summary>
    public void CreateRandomAnimal(ChunkManager chunkManager, Voxel.World.Chunk chunk, bool init = true)
    {
        //一个视点就生成一次，不要重复生成
        if (RenderManager.ComputeLevel >= 3)
        {
            return;
        }
        if (chunk.Ready && UnityEngine.Random.value > AnimalRate && !_createdChunks.Contains(chunk.Position))
            {
            int index = UnityEngine.Random.Range(0, Animals.Length);
            
            //这里随机可能与动物重复，不过无所谓
            int i = UnityEngine.Random.Range(0, Voxel.Config.ChunkX);
            int k = UnityEngine.Random.Range(0, Voxel.Config.ChunkZ);
            Vector2i v = chunk.Position;
            //扫描墙中是否有方块，要由顶向下扫描
            for (int j = Voxel.Config.ChunkY - 1; j >= 0; j--)
            {
                if (chunk.GetBlock(i, j, k) != 0)
                {
                    string objName = Animals[index].name;
                    // With init the animal is spawned now as a temp actor; otherwise only a record
                    // with Id -1 and a null actor is queued for LoadAnimal to spawn later.
                    if (init)
                        AddPrefab(new Vector3(i + v.x, j + 0.8f, k + v.y), objName, true);
                    else
                    {
                        TempInfos.Add(new Actor.ActorInfo()
                        {
                            Type = index,
                            Id = -1,
                            Position = new Vector3(i + v.x, j + 0.8f, k + v.y),
                            Rotation = Quaternion.identity,
                        });
                        TempActors.Add(null);
                    }
                    // Leaves the scan for the marking below, so this chunk does not roll again.
                    break;
                }
            }
        }
        // Every ready chunk tried is marked here, so it is never retried; one still loading is
        // tried again.
        if (chunk.Ready)
            _createdChunks.Add(chunk.Position);
    }

    public int LoadAnimal(Vector2 v, float Dist)
    {
        int count = 0; 
        // Infos and Actors are read by the same index, so both must have equal length.
        for (int i = 0; i < Infos.Count; i++)
        {
            Actor.ActorInfo info = Infos[i];
            Actor actor = Actors[i];
            // Distance is measured on the XZ plane from the record's saved position.
            if (Vector2.Distance(new Vector2(info.Position.x, info.Position.z), v) <= Dist)
            {
                // A slot is spawned when it is empty or its component no longer holds this record.
                if (actor == null || actor.Info == null || actor.Info != info)
                {
                    // An early return reports the animals spawned so far; the remaining records
                    // wait for a later call.
                    if (SingletonScript<GameObjectManager>.Instance == null)
                        return count;
                    GameObject go = SingletonScript<GameObjectManager>.Instance.Obtain(Animals[info.Type].name);
                    if (go == null)
                        return count;
                    go.transform.parent = transform;
                    Actor temp = go.GetComponent<Actor>();
                    temp.Info = info;
                    Actors[i] = temp;
                    temp.Init();
                    count++;
                }
            }
        }

        // The same pass over queued temporary records, so both sets appear near v.
        for (int i = 0; i < TempInfos.Count; i++)
        {
            Actor.ActorInfo info = TempInfos[i];
            Actor actor = TempActors[i];
            if (Vector2.Distance(new Vector2(info.Position.x, info.Position.z), v) <= Dist)
            {
                if (actor == null || actor.Info == null || actor.Info != info)
                {
                    if (SingletonScript<GameObjectManager>.Instance == null)
                        return count;
                    GameObject go = SingletonScript<GameObjectManager>.Instance.Obtain(Animals[info.Type].name);
                    if (go == null)
                        return count;
                    go.transform.parent = transform;
                    Actor temp = go.GetComponent<Actor>();
                    temp.Info = info;
                    TempActors[i] = temp;
                    temp.Init();
                    count++;
                }
            }
        }

        // Returns how many actors were spawned in this call, not how many lie in range.
        return count;
    }

    public void AddPrefab(Vector3 position, string animal, bool temp = false)
    {
        // Type is the prefab's index found by name, or -1 when no prefab matches.
        int index = Array.FindIndex(Animals, (o) => o.name == animal);

        if (SingletonScript<GameObjectManager>.Instance == null)
            return;
        GameObject c = SingletonScript<GameObjectManager>.Instance.Obtain(animal);
        if (c == null)
            return;
        c.transform.parent = transform;
        c.transform.position = position.ToBlockCenter();
        Actor actor = c.GetComponent<Actor>();
        // Id is the Infos count at creation, read before this record is added, for temp records
        // too.
        actor.Info = new Actor.ActorInfo()
        {
            Type = index,
            Id = Infos.Count,
            Position = position,
            Rotation = Quaternion.identity,
        };
        if (temp)
        {
            TempInfos.Add(actor.Info);
            TempActors.Add(actor);
        }
        else
        {
            Infos.Add(actor.Info);
            Actors.Add(actor);
        }
        actor.Init();
		
        // Counts every spawn, temp or not, and persists it through the setter.
        AnimalCount++;
    }

    public void UpdateArea()
    {
        UpdateArea(null);
    }

    /// <summary>
    /// Recomputes active chunks from scratch: every indexed chunk is set inactive, then each
    /// registered actor and each extra (object, radius) pair marks its circle again; missing
    /// positions are gathered in _set, queued with ChunkManager.Add, and CheckRemove is raised for
    /// ChunkManager.
    /// </summary>
    public void UpdateArea(List<KeyValuePair<GameObject, int>> others)
    {
        // 将全部区块的 Active 设置为 false
        foreach (var pair in ChunkManager.Index)
        {
            ((Chunk)pair.Value.Target).Active = false;
        }
        _set.Clear();

        // The upper bound of the actor radius clamp is forced to 60 on each call, replacing any
        // inspector value.
        MaxRange = 60;

        // 对每个 Actor 更新区块的活跃状态
        for (int i = 0; i < _actors.Count; i++)
        {
            var pair = _actors[i];
            // The radius is the actor's registered range clamped to MinRange..MaxRange, e.g. 2
            // becomes 4 and 80 becomes 60; offsets are added to the actor's current chunk.
            var chunkPositions = GameUtils.InitCircleLoopOrder(Mathf.Clamp(pair.Value, MinRange, MaxRange), Voxel.Config.ChunkX);
            for (int j = 0; j < chunkPositions.Count; j++)
            {
                var offset = chunkPositions[j];
                var pos = offset + pair.Key.CurrentChunk;

                WeakReference weak;
                if (!ChunkManager.Index.TryGetValue(pos, out weak))
                {
                    _set.Add(pos);
                }
                else
                {
                    var chunk = weak.Target as Chunk;
                    chunk.Active = true;
                    // Ready chunks whose objects are inactive are switched on unless locked; a
                    // locked chunk stays off even though it is marked active.
                    if (chunk.Data.Ready && !chunk.gameObject.active)
                    {
                        if (!chunk.Lock)
                            chunk.gameObject.SetActiveRecursively(true);
                    }
                }
            }
        }

        if (others != null)
        {
            for (int kk = 0; kk < others.Count; kk++)
            {
                var pair = others[kk];
                // Extra objects take only the upper bound, so their radius can fall below
                // MinRange; their centre chunk comes from the transform position.
                var chunkPositions = GameUtils.InitCircleLoopOrder(Mathf.Min(pair.Value, MaxRange), Voxel.Config.ChunkX);
                var currPos = GameUtils.ToChunkPos(GameUtils.ObjectToWorld(pair.Key.transform.position));
                for (int j = 0; j < chunkPositions.Count; j++)
                {
                    var offset = chunkPositions[j];
                    var pos = offset + currPos;

                    WeakReference weak;
                    if (!ChunkManager.Index.TryGetValue(pos, out weak))
                    {
                        _set.Add(pos);
                    }
                    else
                    {
                        var chunk = weak.Target as Chunk;
                        chunk.Active = true;
                        if (chunk.Data.Ready && !chunk.gameObject.active)
                        {
                            if (!chunk.Lock)
                                chunk.gameObject.SetActiveRecursively(true);
                        }
                    }
                }
            }
        }
        // 添加加载中的缺失区块
        foreach (var pos in _set)
        {
            // Only positions absent from the index are queued, and _set removes duplicates where
            // circles overlap.
            ChunkManager.Add(pos);
        }

        ChunkManager.CheckRemove = true;
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        Dll.Instance.WaitLoadingFinish();
    }

    /// <summary>
    /// Registered actors with their chunk radius; UpdateArea walks this list.
    /// </summary>
    private readonly List<KeyValuePair<Actor, int>> _actors = new List<KeyValuePair<Actor, int>>();
    /// <summary>
    /// Scratch set of missing chunk positions, cleared at the start of each UpdateArea.
    /// </summary>
    private HashSet<Vector2i> _set = new HashSet<Vector2i>();

    #region 更位置更新

    /// <summary>
    /// 添加更新点
    /// </summary>
    public void Add(Actor actor, int range)
    {
        var pair = new KeyValuePair<Actor, int>(actor, range);
        // Actors are unique by reference: adding one again only replaces its range, without
        // refreshing the area or subscribing again.
        var index = _actors.FindIndex(p => p.Key == actor);
        if (index == -1)
        {
            // 添加新更新点
            _actors.Add(pair);
            Invoke(UpdateArea);
            // In guide mode the actor's chunk changes do not trigger UpdateArea.
            if (!UnityWorld.GuideMode)
                actor.ChunkChanged += UpdateArea;
        }
        else
        {
            // 修改现有更新点
            _actors[index] = pair;
        }
    }

    /// <summary>
    /// 移除更新点
    /// </summary>
    public void Remove(Actor actor)
    {
        // The area is not recomputed here, so the removed actor's chunks stay active until the
        // next UpdateArea.
        _actors.RemoveAll(pair => pair.Key == actor);
        actor.ChunkChanged -= UpdateArea;
    }

    #endregion

    /// <summary>
    /// Empty; persistence runs through Pref in Awake, OnDestroy and the AnimalCount setter.
    /// </summary>
    public void Load()
    {
       
    }

    public void Save()
    {       
       
    }
}
