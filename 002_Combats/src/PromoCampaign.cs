/// <summary>
/// Store promotion kinds, with Unknown as zero, followed by double shields.
/// </summary>
public enum PromoCampaign
{
    Unknown,
    DoubleShields_2x1
}
