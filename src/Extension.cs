/*
 * Adds Transform helpers that destroy every child, either deferred or immediately.
 */
using UnityEngine;

public static class Extension
{
    public static void RemoveAllChildren(this Transform content)
    {
        // Walks from the last index down, so children removed at once by DestroyImmediate never
        // shift the indices still to visit.
        for (int i = content.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(content.GetChild(i).gameObject);
        }
    }

    // 立即移除所有子对象（编辑器模式下使用）
    public static void RemoveAllChildrenImmediate(this Transform content)
    {
        for (int i = content.childCount - 1; i >= 0; i--)
        {
            Object.DestroyImmediate(content.GetChild(i).gameObject);
        }
    }
}
