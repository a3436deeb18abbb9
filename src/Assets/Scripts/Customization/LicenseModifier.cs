/*
 * Writes the same text onto every plate TextMesh of a vehicle.
 */
using UnityEngine;

public class LicenseModifier : MonoBehaviour
{
    public TextMesh[] Plates;

    public void SetPlateText(string t)
    {
        for (int i = 0; i < Plates.Length; i++)
            Plates[i].text = t;
    }
}
