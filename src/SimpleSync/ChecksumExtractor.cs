/*
 * Keeps one shared world extractor in a static field; Init must run before GetEncodedChecksum,
 * which passes that extractor's checksum through ssUtils.GetMd5Sum.
 */
namespace SimpleSync
{
	public abstract class ChecksumExtractor
	{
		protected abstract string GetChecksum();

		protected SimpleSyncWorldManager m_WorldManager;

		public ChecksumExtractor(SimpleSyncWorldManager _worldManager)
		{
			m_WorldManager = _worldManager;
		}

		private static WorldChecksumExtractor worldExtractor;

		/// <summary>
		/// Calling Init again replaces the shared extractor.
		/// </summary>
		public static void Init(SimpleSyncWorldManager _worldManager)
		{
			worldExtractor = new WorldChecksumExtractor(_worldManager);
		}

		public static string GetEncodedChecksum()
		{
			return ssUtils.GetMd5Sum(worldExtractor.GetChecksum());
		}
	}
}
