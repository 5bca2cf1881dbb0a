/*
 * An empty class: it declares no members of its own.
 */
using DravaFen.ViewModels;
using System.Windows;

namespace DravaFen.Services
{
    public class OverlaySettingsService
    {
    }
}
