/*
 * Shows one decal sprite at a time across a set of sprite renderer faces, and can blank all of
 * them.
 */
using UnityEngine;

/// <summary>
/// Modifies the material texture of the spriterenderer with the matching index
/// </summary>
public class DecalModifier : MonoBehaviour
{
    public SpriteRenderer[] DecalFaces;

    private int currentGroup = 0;
    private int currentSelectedDecal = 0;

    public int CurrentDecalGroup { get { return currentGroup; } }
    public int CurrentSelectedDecal { get { return currentSelectedDecal; } }

    public void SetDecal(int index, Sprite sprite)
    {
        Debug.Log(" Changing local");

        // An out-of-range index is clamped, so 7 with four faces becomes 3; the previously used
        // face is blanked first, so at most one face shows a decal.
        index = Mathf.Clamp(index, 0, DecalFaces.Length - 1);

        DecalFaces[currentSelectedDecal].sprite = null;
        DecalFaces[index].sprite = sprite;

        currentSelectedDecal = index;
    }

    public void Clear()
    {
        for(int i = 0; i < DecalFaces.Length; i++)
            DecalFaces[i].sprite = null;
    }
}
