/*
 * Builds a world fingerprint string by appending each world object's Checkum() output followed by
 * '|' in list order, so the same objects in another order give a different string.
 */
using System.Text;
using System.Collections.Generic;

namespace SimpleSync
{
    public class WorldChecksumExtractor : ChecksumExtractor
    {
        StringBuilder _stringBuilder = new StringBuilder();
        public WorldChecksumExtractor( SimpleSyncWorldManager _worldManager ) : base(_worldManager) {}

        protected override string GetChecksum()
        {
            // Resetting Length reuses the builder's buffer across calls.
            _stringBuilder.Length = 0;

            List<SimpleSyncObject> objects = m_WorldManager.GetWorld().GetObjectList();
            for (int i = 0; i < objects.Count; ++i)
            {
                SimpleSyncObject obj = objects[i];
                _stringBuilder.Append( obj.Checkum() );
                _stringBuilder.Append("|");
            }
            
            return _stringBuilder.ToString();
        }
    }
}
