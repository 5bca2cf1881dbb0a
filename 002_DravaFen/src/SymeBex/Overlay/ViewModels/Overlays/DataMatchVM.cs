/*
 * A saved setting that links one input to a Matcher. While an input is selected, each line it
 * receives becomes LatestData and goes to the matcher with the current header, expression, match
 * type and format. The matcher's result becomes LatestMatch and is raised again as MatchUpdated.
 * The choice of input is saved by name and looked up in InputCollection.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using SoldeNia.WPF.Infrastructure.Communication;
using SoldeNia.WPF.Infrastructure.Settings;
using SoldeNia.WPF.Shared.Abstractions;
using SoldeNia.WPF.Shared.Unsorted;
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Reflection;
using System.Text.Json.Serialization;
using System.Windows.Controls;

namespace SymeBex.Overlay.ViewModels.Overlays;

[Obfuscation(Exclude = true)]
public class DataMatchVM : ObservableObject, ISetting, IId
{
    readonly Matcher matcher;
    string expressionToMatch;
    string format;
    string headerToMatch;
    string latestData;
    string latestMatch;
    MatchTypes matchType;
    ISenderReceiver<CommunicationData> selected;
    string selectedName;

    RelayCommand<SelectionChangedEventArgs> selectionChangedCmd;
    public event EventHandler<string> MatchUpdated;

    /// <summary>
    /// The JSON constructor passes null here, so that copy can never resolve a name and attaches no
    /// collection handler.
    /// </summary>
    public DataMatchVM(DataIOCollectionVM inputCollection)
    {
        InputCollection = inputCollection;
        matcher = new Matcher();
        matcher.MatchUpdated += Matcher_MatchUpdated;
        if (inputCollection is not null)
        {
            // A saved input that joins after the setting is restored is chosen as it joins.
            inputCollection.CollectionChanged += (s, e) =>
            {
                // Once an input is selected, later collection changes leave it selected, even if
                // it is removed.
                if (selected is null)
                {
                    SelectedCommunicatorName = selectedName;
                }
            };
        }
    }

    /// <summary>
    /// The copy that the settings store reads back.
    /// </summary>
    [JsonConstructor]
    private DataMatchVM()
        : this(null)
    {
    }

    public string Format
    {
        get => format;
        set => Set(ref format, value);
    }

    [JsonIgnore]
    public string LatestMatch
    {
        get => latestMatch;
        private set => Set(ref latestMatch, value);
    }

    public Matcher Matcher
    {
        get => matcher;
    }

    public MatchTypes MatchType
    {
        get => matchType;
        set => Set(ref matchType, value);
    }

    [JsonIgnore]
    public DataIOCollectionVM InputCollection { get; }

    [JsonIgnore]
    public string LatestData
    {
        get => latestData;
        private set => Set(ref latestData, value);
    }

    [JsonIgnore]
    public ISenderReceiver<CommunicationData> Selected
    {
        get => selected;
    }

    /// <summary>
    /// Saved in place of Selected, as DataTimeSourceVM does: the saved choice is found again among
    /// the inputs by its name.
    /// </summary>
    public string SelectedCommunicatorName
    {
        // While no input has been found, the stored name is returned, so an unresolved choice is
        // still saved.
        get => selected?.ToString() ?? selectedName;
        set
        {
            selectedName = value;
            // Inputs are compared by their ToString text and the first equal one is chosen; with
            // no match, only the name is kept.
            if (InputCollection?.FirstOrDefault(x => x.ToString() == value) is { } input)
            {
                SelectionChanged(new[] { input });
            }
        }
    }

    public string ExpressionToMatch
    {
        get => expressionToMatch;
        set => Set(ref expressionToMatch, value);
    }

    public string HeaderToMatch
    {
        get => headerToMatch;
        set => Set(ref headerToMatch, value);
    }

    /// <summary>
    /// Built on first use; it hands the view's added items, or null, to SelectionChanged.
    /// </summary>
    [JsonIgnore]
    public RelayCommand<SelectionChangedEventArgs> SelectionChangedCmd => selectionChangedCmd ??= new RelayCommand<SelectionChangedEventArgs>(e => SelectionChanged(e?.AddedItems));

    [PrimaryKey]
    public int Id { get; set; }

    void Matcher_MatchUpdated(object sender, string e)
    {
        // LatestMatch is set before the event, so handlers already see the new value.
        this.LatestMatch = e;
        MatchUpdated?.Invoke(this, e);
    }

    /// <summary>
    /// The first input added becomes the one whose lines are matched.
    /// </summary>
    internal void SelectionChanged(IList addedItems)
    {
        // A null or empty list leaves the current input selected.
        if (addedItems?.Count > 0)
        {
            if (selected is not null)
            {
                // Unhooking the old input stops its lines from reaching the matcher.
                selected.DataReceived -= Selected_DataReceived;
            }
            // Only the first item is used, and the cast throws if it is another type.
            selected = (ISenderReceiver<CommunicationData>)addedItems[0];
            selected.DataReceived += Selected_DataReceived;
            RaisePropertyChanged(nameof(Selected));
        }
    }

    void Selected_DataReceived(object sender, string line)
    {
        LatestData = line;
        // The fields are read as each line arrives, so edits apply from the next line.
        matcher.Match(line, headerToMatch, expressionToMatch, matchType, format);
    }
}
