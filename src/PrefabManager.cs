using UnityEngine;

public static class PrefabManager
{
    /// <summary>
    /// A new instance of the prefab registered as name; the instance keeps that name.
    /// </summary>
    public static GameObject New(string name)
    {
        GameObject go = Object.Instantiate(Resources.Load<GameObject>(name));
        go.name = name;
        return go;
    }
}
