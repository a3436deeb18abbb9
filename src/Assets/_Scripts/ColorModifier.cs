/*
 * Sets a color property on each listed renderer's material, along with a half-brightness, opaque
 * ambient color.
 */
using UnityEngine;

public class ColorModifier : MonoBehaviour {
    public Renderer[] Objects;
    public string ColorProperty = "_Color";
    public string AmbientProperty = "_AmbientColor";

    public void SetColor(int c)
    {
        // Unpacks 0xRRGGBB: 16744448 (0xFF8000) gives red 255, green 128 and blue 0, each divided
        // by 255.
        SetColor(new Color((c >> 16 & 255) / 255f, (c >> 8 & 255) / 255f, (c & 255) / 255f));
    }

    public void SetColor(Color c)
    {
        for (int i = 0; i < Objects.Length; i++)
        {
            Objects[i].material.SetColor(ColorProperty, c);
            
            //amb
            Color ambColor = c;
            // Dividing also halves alpha, so alpha is reset to fully opaque.
            ambColor /= 2;
            ambColor.a = 1;
            Objects[i].material.SetColor(AmbientProperty, ambColor);
        }
    }
}
