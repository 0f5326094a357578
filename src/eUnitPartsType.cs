/// <summary>
/// Names for FeatureType values: NONE is a unit without a feature.
/// </summary>
public static class eUnitPartsType
{
	public const FeatureType NONE = FeatureType.NONE;
}
