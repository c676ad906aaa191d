/*
 * Declares two Flags enums built from power-of-two bits, so Editor | RuntimeForward is 3, and
 * FrameRangeOverlap, whose negative values mark a miss.
 */
using System;

namespace Flux
{
    [Flags]
    public enum CacheMode
    {
        Editor = 1,
        RuntimeForward = 2,
        RuntimeBackwards = 4,
    }

    [Flags]
    public enum FTrackCacheType
    {
        None = 0,
        Editor = 1,
        Runtime = 2,
    }

    public enum FrameRangeOverlap
    {
        MissOnLeft = -2,
        MissOnRight = -1,
        IsContained = 0,
        ContainsFull = 1,
        ContainsStart = 2,
        ContainsEnd = 3,
    }
}
