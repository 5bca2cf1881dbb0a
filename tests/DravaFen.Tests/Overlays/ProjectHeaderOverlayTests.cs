/*
 * Checks that one toggle command draws the shared project header on every overlay, redraws it when
 * a header field changes afterwards, and clears it on the second toggle.
 */
using DravaFen.Features.Overlays;
using SymeBex.FenreRia.Models;
using SymeBex.Overlay.ViewModels;
using Xunit;

namespace DravaFen.Tests.Overlays;

public class ProjectHeaderOverlayTests
{
    [Fact]
    public void TheToggle_DrawsTheHeaderOnEveryPreview_FollowsItsText_AndTakesItOffAgain()
    {
        var header = new ShowProjectHeaderOverlayVM { ProjectName = "Pipeline survey", Client = "Northsea Gas" };
        var overlays = new[] { new SoldeNiaOverlayVM(new SoldeNiaPreview(), header), new SoldeNiaOverlayVM(new SoldeNiaPreview(), header) };
        var service = new ProjectHeaderOverlayService(overlays);

        service.ToggleProjectHeaderOverlayCommand.Execute(null);
        header.Location = "Block 7";

        // The expected text joins project name, location and client with " | ", so the location
        // set after the toggle must reach both drawings.
        Assert.All(overlays, o => Assert.Equal("Pipeline survey | Block 7 | Northsea Gas", o.DrawnTexts[0]));
        service.ToggleProjectHeaderOverlayCommand.Execute(null);
        Assert.All(overlays, o => Assert.Null(o.DrawnTexts[0]));
    }
}
