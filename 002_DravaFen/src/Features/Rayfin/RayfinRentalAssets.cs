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
        /// <summary>
        /// Loaded from rentalsFile, which is parsed with System.Text.Json.
        /// </summary>
        List<string> rayfinsList;
        readonly FileInfo rentalsFile;
        readonly StreamFunctionsService streamFunctionsService;
        #endregion
    }
}
