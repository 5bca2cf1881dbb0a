/*
 * Offers the bit rates, frame sizes and frame rates that a stream may use.
 */
using System.Drawing;
using System.Collections.Generic;

namespace DravaFen.Features.Output;

public interface IStreamConfiguration
{
    IEnumerable<int> BitRates { get; }
    IEnumerable<Size> Resolutions { get; }
    IEnumerable<double> FrameRates { get; }
}
