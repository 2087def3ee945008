namespace SeldaLor.Models
{
    /// <summary>
    /// Ad item click args class.
    /// </summary>
    public sealed partial class AdClickEventArgs
    {
    }
}
