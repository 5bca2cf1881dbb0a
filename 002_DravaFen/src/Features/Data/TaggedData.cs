namespace DravaFen.Features.Data
{
    /// <summary>
    /// The latest live data: its date and time, the telemetry position and the data itself.
    /// </summary>
    public class TaggedData
    {
        public string Date { get; set; }

        public string Time { get; set; }

        public string TelemLat { get; set; }

        public string TelemLon { get; set; }

        public string LiveData { get; set; }
    }
}
