// Working replacement for NGUI's NGUITools (NGUI itself can't be had here): the member that the
// game's scripts call.
using UnityEngine;

public static class NGUITools
{
    /// <summary> Activates or deactivates the object and its children. </summary>
    public static void SetActive(GameObject go, bool state)
    {
        go.SetActiveRecursively(state);
    }
}
