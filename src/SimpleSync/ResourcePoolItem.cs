namespace SimpleSync
{
    /// <summary>
    /// プールで管理されるアイテム
    /// </summary>
    public interface ResourcePoolItem
    {
        /// <summary>
        /// Pooled items are reused, so CleanUp must clear any state the next use could see.
        /// </summary>
        void CleanUp();
    }
}
