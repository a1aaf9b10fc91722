using UnityEngine;

/// <summary>
/// Base of a component that the scene holds once. Instance is the scene's T, null when it has none.
/// </summary>
public class SingletonScript<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance
    {
        get { return (T)FindObjectOfType(typeof(T)); }
    }
}
