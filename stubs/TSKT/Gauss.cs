// Stand-in for the TSKT camera blur effect. The battle only sets the blur strength on its field,
// which nothing assigns, so the stand-in is a plain value that keeps it; nothing is drawn.
namespace TSKT
{
	public struct Gauss
	{
		public float maxBlurSize;
	}
}
