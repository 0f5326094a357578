
/// <summary>
/// Names for FeatureType values: NORMAL and NONE are a unit without a feature.
/// </summary>
public static class eFeature
{
	public const FeatureType NONE	= FeatureType.NONE;
	public const FeatureType NORMAL	= FeatureType.NONE;
}
