using UnityEngine;

public class ShieldsBundleIllustrationData : ScriptableObject 
{
  /// <summary>
  /// The sprite names will be ShieldsBundleIconSmall + bundle number + "Detail" + ilustration number.
  /// </summary>
  public const int NAME_OFFSET = -1;

  /// <summary>
  /// Illustration available.
  /// </summary>
  public Sprite[] sprites;

  /// <summary>
  /// Look for a sprite given a name.
  /// </summary>
  public Sprite GetSprite(string name)
  {
    return System.Array.Find(sprites, x => x.name == name);
  }
 }
