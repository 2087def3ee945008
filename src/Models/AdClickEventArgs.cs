namespace SeldaLor.Models
{
    /// <summary>
    /// Ad item click args class.
    /// </summary>
    public sealed partial class AdClickEventArgs
    {
        /// <summary>
        /// The ad unit (placement) id of the clicked ad.
        /// </summary>
        public string AdUnit { get; set; }

        /// <summary>
        /// The key of the clicked ad.
        /// </summary>
        public string AdKey { get; set; }
    }
}
