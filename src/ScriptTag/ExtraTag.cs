/// <summary>
/// Extra kind of a tagged asset (AssetTag.extraAssetTag); None for ordinary assets
/// </summary>
public enum ExtraTag
{
    None,
    Door,
    Phone
}
