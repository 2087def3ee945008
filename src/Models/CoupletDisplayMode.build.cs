/*
 * Public counterpart of CoupletDisplaySide with identical values; Both is zero, so the default
 * value selects Both.
 */
using System;

#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [Windows.Foundation.Metadata.Version(16777216)]
    public enum CoupletDisplayMode
    {
        Both = 0,
        LeftOnly = 1,
        RightOnly = 2,
    }
}
