namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents a user's gender.
    /// </summary>
    public enum Gender { Unknown, Male, Female }
}
