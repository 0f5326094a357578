
/// <summary>
/// Names for FeatureType values.
/// </summary>
public static class Feature
{
	public const FeatureType Feature_NONE = FeatureType.NONE;
}
