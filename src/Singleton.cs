using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public static T Instance { get; private set; }

    /// <summary>
    /// Overrides must call base.Awake, or Instance stays unset. The latest instance to wake
    /// replaces any earlier one.
    /// </summary>
    protected virtual void Awake()
    {
        Instance = (T)this;
    }
}
