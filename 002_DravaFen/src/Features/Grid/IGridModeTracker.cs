/*
 * Reports through IsActive whether the grid mode is currently active.
 */
using DravaFen.Features.Grid;
using DravaFen.ViewModels;

namespace DravaFen.Features.Grid;

public interface IGridModeTracker
{
    bool IsActive { get; }

}
