/*
 * Ad layout choices; Banner is zero, so an unset layout value reads as Banner.
 */
using System;

#pragma warning disable 108 // disable the "new keyword hiding" warning
#pragma warning disable 114 // disable the "new keyword hiding" warning
namespace SeldaLor.Models
{
    [Windows.Foundation.Metadata.Version(16777216)]
    enum AdLayout
    {
        Banner = 0,
        Table = 1,
        CoupletLeft = 2,
        CoupletRight = 3,
    }
}
