/*
 * Holds one Texture2D reference, set by the constructor, inside a plain class.
 */
using UnityEngine;

public class TextureWrapper
{
    public Texture2D Texture;

    public TextureWrapper(Texture2D texture)
    {
        Texture = texture;
    }
}
