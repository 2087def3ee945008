/*
 * Declares an empty ad command type marked for data-contract serialization.
 */
using System.Runtime.Serialization;

namespace SeldaLor.Models
{
    [DataContract]
    public sealed class AdCommand
    {
    }
}
