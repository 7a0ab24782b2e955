namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents a banner ad position.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Represents the top of the screen .
        /// </summary>
        Top,
        /// <summary>
        /// Represents the bottom of the screen.
        /// </summary>
        Bottom,
        /// <summary>
        /// Represents the top left of the screen.
        /// </summary>
        TopLeft,
        /// <summary>
        /// Represents the top right of the screen.
        /// </summary>
        TopRight,
        /// <summary>
        /// Represents the bottom left of the screen.
        /// </summary>
        BottomLeft,
        /// <summary>
        /// Represents the bottom right of the screen.
        /// </summary>
        BottomRight,
        /// <summary>
        /// Represents the center of the screen.
        /// </summary>
        Center,
    }
}
