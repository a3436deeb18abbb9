/*
 * Assigns one material to every listed renderer through sharedMaterial, not per-renderer
 * instances.
 */
using UnityEngine;

public class MaterialModifier : MonoBehaviour
{

    public Renderer[] RenderObjects;

    public void SetMaterial(Material m)
    {
        for (int i = 0; i < RenderObjects.Length; i++)
            RenderObjects[i].sharedMaterial = m;
    }
}
