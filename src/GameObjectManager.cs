using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of objects made from Prefabs, found by the prefab's name.
/// </summary>
public class GameObjectManager : SingletonScript<GameObjectManager>
{
    public GameObject[] Prefabs;
    private readonly List<GameObject> _made = new List<GameObject>();

    /// <summary>
    /// An active object named like its prefab: an inactive one made earlier, else a new instance.
    /// Null for a name that has no prefab.
    /// </summary>
    public GameObject Obtain(string name)
    {
        GameObject go = _made.Find(o => o.name == name && !o.activeSelf);
        if (go != null)
        {
            go.SetActiveRecursively(true);
            return go;
        }
        GameObject prefab = Array.Find(Prefabs, p => p.name == name);
        if (prefab == null)
            return null;
        go = (GameObject)Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
        _made.Add(go);
        return go;
    }
}
