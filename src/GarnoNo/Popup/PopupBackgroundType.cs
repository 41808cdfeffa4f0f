namespace GarnoNo.Popup
{
    /// <summary>
    /// None is 0, so an unset field means no background.
    /// </summary>
    public enum PopupBackgroundType
    {
        None,
        /// <summary>
        /// Blur + Dark background
        /// </summary>
        WithBlur,

        /// <summary>
        /// Dark background only
        /// </summary>
        WithDarkBG,
    }
}
