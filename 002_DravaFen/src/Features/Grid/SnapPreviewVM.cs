using GalaSoft.MvvmLight;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Unsorted;
using SymeBex.FenreRia.ViewModels;
using SymeBex.SubCUI.Controls;
using System;
using System.Reflection;
using System.Text.Json.Serialization;
using System.Windows;

namespace DravaFen.Features.Grid
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class SnapPreviewVM : ObservableObject, ISetting, IId
    {
        private Rect gridPosition;
        private SnapItem snapItem;

        public event EventHandler<bool?>? IsStartedChanged;

        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// A Rect is serialized through RectJsonConverter.
        /// </summary>
        [JsonConverter(typeof(RectJsonConverter))]
        public Rect GridPosition => gridPosition;

        /// <summary>
        /// Runtime bindings are not persisted; only Id and GridPosition are saved.
        /// </summary>
        [JsonIgnore]
        public SnapItem SnapItem => snapItem;
        [JsonIgnore]
        public PreviewVM Preview { get; private set; }
    }
}
