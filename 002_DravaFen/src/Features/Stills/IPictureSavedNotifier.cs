/*
 * Lets implementers announce through a single event that a picture was saved.
 */
using System;
using System.Reflection.Metadata;

namespace DravaFen.Features.Stills
{
    public interface IPictureSavedNotifier
    {
        event EventHandler<PictureSavedEventArgs> PictureSaved;
    }
}
