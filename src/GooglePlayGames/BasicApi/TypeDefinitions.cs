namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// For getting metadata about data available from listener. Can be from a cache or from the
    /// network.
    /// </summary>
    public enum DataSource
    {
        // If data is available from cache, use it. Otherwise go to the network to get it.
        ReadCacheOrNetwork  = 0,
        // Do not go to the cache. Request the data from the network only.
        ReadNetworkOnly     = 1,
    }

    /// <summary>
    /// Gravity used to position the achievement/game popup windows.
    /// </summary>
    public enum Gravity
    {
        /** Push object to the top of its container, not changing its size. */
        TOP = 0x30,
        /** Push object to the bottom of its container, not changing its size. */
        BOTTOM = 0x50,
        /** Push object to the left of its container, not changing its size. */
        LEFT = 0x03,
        /** Push object to the right of its container, not changing its size. */
        RIGHT = 0x05,
        /** Place object in the horizontal center of its container, not changing its size. */
        CENTER_HORIZONTAL = 0x01
    }
}
