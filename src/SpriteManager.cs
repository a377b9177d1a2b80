/*
 * Loads a sprite from Resources by path; Resources.Load gives null when no sprite is found.
 */
using UnityEngine;

public static class SpriteManager
{
    public static Sprite Load(string path)
    {
        return Resources.Load<Sprite>(path);
    }
}
