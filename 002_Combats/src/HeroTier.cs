/// <summary>
/// Hero tiers Top, Middle and Bottom, with Top as zero.
/// </summary>
public enum HeroTier
{
    Top,
    Middle,
    Bottom
}
