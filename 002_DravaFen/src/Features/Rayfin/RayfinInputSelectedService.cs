using DravaFen.Services;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.ViewModels;
using System;
using System.ComponentModel;

namespace DravaFen.Features.Rayfin
{
    public class RayfinInputSelectedService
    {
        #region Members
        #region Services
        readonly PriorityVideoService priorityVideoService;
        readonly RayfinDetectionService rayfinDetection;
     
        #endregion
        /// <summary>
        /// Handlers here only write a blank console line.
        /// </summary>
        private void InputService_IsStartedChanged(object? sender, bool? e)
        {
            Console.WriteLine();

        }
        private void Ims_SelectedInputTypeChanged(object? sender, IPreviewInputVM e)
        {
            Console.WriteLine();

        }
        private void PriorityVideoService_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            Console.WriteLine();

        }
        #endregion
    }
}
