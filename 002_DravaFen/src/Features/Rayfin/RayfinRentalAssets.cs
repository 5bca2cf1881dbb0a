/*
 * Tells whether a camera serial number belongs to the rental list read from a JSON file.
 */
using GalaSoft.MvvmLight;
using SoldeNia.WPF.Infrastructure.Settings;
using DravaFen.Models;
using DravaFen.Services;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace DravaFen.Features.Rayfin
{
    public class RayfinRentalAssets
    {
        #region Members
        List<string> rentalSerialNumbers;
        readonly FileInfo rentalsFile;
        readonly StreamFunctionsService streamFunctionsService;
        #endregion

        /// <param name="rentalsFile">A JSON list of the rental cameras' serial numbers; none are rentals without it.</param>
        public RayfinRentalAssets(FileInfo rentalsFile, StreamFunctionsService streamFunctionsService)
        {
            this.rentalsFile = rentalsFile;
            this.streamFunctionsService = streamFunctionsService;
            // The file is read once here, so later edits to it take effect only in a new instance.
            rentalSerialNumbers = rentalsFile.Exists ? JsonSerializer.Deserialize<List<string>>(File.ReadAllText(rentalsFile.FullName)) : new List<string>();
        }

        /// <summary>
        /// Exact, case-sensitive match: "ab12" and "AB12" are different serial numbers.
        /// </summary>
        public bool IsRentalAsset(string serialNumber) => rentalSerialNumbers.Contains(serialNumber);
    }
}
