/*
 * Which sides of a couplet ad are shown; Both is zero, so a default value selects Both.
 */
using System;

#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [Windows.Foundation.Metadata.Version(16777216)]
    enum CoupletDisplaySide
    {
        Both = 0,
        LeftOnly = 1,
        RightOnly = 2,
    }
}
