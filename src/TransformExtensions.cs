using UnityEngine;

public static class TransformExtensions
{
    /// <summary>
    /// Searches every descendant, depth first, for the first one with the given name; null when none
    /// matches.
    /// </summary>
    public static Transform FindDeepChild(this Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            if (child.name == name)
            {
                return child;
            }

            Transform found = child.FindDeepChild(name);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }
}
