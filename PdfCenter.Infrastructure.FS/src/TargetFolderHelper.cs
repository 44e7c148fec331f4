using Common.Logging;
using PdfCenter.Domain;
using PdfCenter.Domain.Model.Enum;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace PdfCenter.Infrastructure.FS
{
    /// <summary>
    /// Builds the output folder path from up to three configured sub-levels beneath the base path.
    /// </summary>
    public class TargetFolderHelper
    {
        private const string InvariantDateTimeFormatInfo = "yyyy-MM-dd";

        private static readonly ILog Logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        private readonly IFolderOperations _folderOperations;
        private readonly UserSettingsSingleton _userSettings;

        public TargetFolderHelper(UserSettingsSingleton userSettings, IFolderOperations folderOperations)
        {
            _userSettings = userSettings;
            _folderOperations = folderOperations;
        }

        /// <summary>
        /// Example with levels Date then OrderNumber: base "D:\Out", date 2020-01-31, order " 42 "
        /// gives "D:\Out\2020-01-31\42". A level whose value is empty adds no segment, because
        /// Path.Combine with "" returns the left part.
        /// </summary>
        public string GetTargetPathForSelectedFolderSystemOption(
            DateTime? receivedDate, string vehicleId, string baseTargetPath, string orderNumber)
        {
            var dateLevelFolder = baseTargetPath;
            // Order number and vehicle id are trimmed and passed through GetValidFileName only
            // when not blank; otherwise they stay empty.
            var orderNumberLevelFolder = orderNumber ?? string.Empty;
            if (!string.IsNullOrWhiteSpace(orderNumber))
            {
                orderNumberLevelFolder = orderNumber.Trim().GetValidFileName();
            }

            string receivedDateString = string.Empty;
            if (receivedDate.HasValue)
            {
                // The fixed yyyy-MM-dd pattern keeps folder names the same regardless of culture
                // and sorts them by date.
                receivedDateString = receivedDate.Value.ToString(InvariantDateTimeFormatInfo);
            }

            vehicleId ??= string.Empty;
            var vehicleIdLevelFolder = vehicleId;
            if (!string.IsNullOrWhiteSpace(vehicleId))
            {
                vehicleIdLevelFolder = vehicleId.Trim().GetValidFileName();
            }

            // Each level builds on the result of the previous one, so the order of the levels sets
            // the nesting. An option that is not handled adds no level.
            switch (_userSettings.CurrentSettings.PdfOutputPathSubLevelOne)
            {
                case FolderLevelOptions.Date:
                    dateLevelFolder = Path.Combine(baseTargetPath, receivedDateString);
                    break;

                case FolderLevelOptions.VehicleId:
                    dateLevelFolder = Path.Combine(baseTargetPath, vehicleIdLevelFolder);
                    break;

                case FolderLevelOptions.VehicleIdAsPart:
                    // The AsPart options reuse an existing folder whose name contains the value,
                    // rather than always creating an exact-name folder.
                    dateLevelFolder = AssembleTargetPath(baseTargetPath, vehicleIdLevelFolder);
                    break;

                case FolderLevelOptions.OrderNumber:
                    dateLevelFolder = Path.Combine(baseTargetPath, orderNumberLevelFolder);
                    break;

                case FolderLevelOptions.OrderNumberAsPart:
                    dateLevelFolder = AssembleTargetPath(baseTargetPath, orderNumberLevelFolder);
                    break;
            }

            switch (_userSettings.CurrentSettings.PdfOutputPathSubLevelTwo)
            {
                case FolderLevelOptions.Date:
                    dateLevelFolder = Path.Combine(dateLevelFolder, receivedDateString);
                    break;

                case FolderLevelOptions.VehicleId:
                    dateLevelFolder = Path.Combine(dateLevelFolder, vehicleIdLevelFolder);
                    break;

                case FolderLevelOptions.VehicleIdAsPart:
                    dateLevelFolder = AssembleTargetPath(dateLevelFolder, vehicleIdLevelFolder);
                    break;

                case FolderLevelOptions.OrderNumber:
                    dateLevelFolder = Path.Combine(dateLevelFolder, orderNumberLevelFolder);
                    break;

                case FolderLevelOptions.OrderNumberAsPart:
                    dateLevelFolder = AssembleTargetPath(dateLevelFolder, orderNumberLevelFolder);
                    break;
            }

            switch (_userSettings.CurrentSettings.PdfOutputPathSubLevelThree)
            {
                case FolderLevelOptions.Date:
                    dateLevelFolder = Path.Combine(dateLevelFolder, receivedDateString);
                    break;

                case FolderLevelOptions.VehicleId:
                    dateLevelFolder = Path.Combine(dateLevelFolder, vehicleIdLevelFolder);
                    break;

                case FolderLevelOptions.VehicleIdAsPart:
                    dateLevelFolder = AssembleTargetPath(dateLevelFolder, vehicleIdLevelFolder);
                    break;

                case FolderLevelOptions.OrderNumber:
                    dateLevelFolder = Path.Combine(dateLevelFolder, orderNumberLevelFolder);
                    break;

                case FolderLevelOptions.OrderNumberAsPart:
                    dateLevelFolder = AssembleTargetPath(dateLevelFolder, orderNumberLevelFolder);
                    break;
            }

            return dateLevelFolder;
        }

        /// <summary>
        /// <para>
        /// Assemble the final target path using the base path and a subfolder.
        /// </para>
        /// <para>
        /// This will also look for an existing subfolder and return that path if found. If the subfolder is blank, searching for subfolders caused an exception or no matching folder was found, the assembled path will be returned.
        /// </para>
        /// </summary>
        /// <param name="baseTargetPath">The base path to use when assembling the target path.</param>
        /// <param name="subFolder">The name of the subfolder that the target files should be moved to.</param>
        /// <returns>Returns the assembled path. If a matching existing subfolder was found, the path of that subolfder will be returned.</returns>
        private string AssembleTargetPath(string baseTargetPath, string subFolder)
        {
            var defaultFolder = Path.Combine(baseTargetPath, subFolder);
            // A blank value would match every subfolder, so no search is made for it.
            if (string.IsNullOrWhiteSpace(subFolder))
            {
                return defaultFolder;
            }

            try
            {
                var matches = _folderOperations.GetDirectories(baseTargetPath, $"*{subFolder}*", SearchOption.TopDirectoryOnly).ToArray();

                if (matches.Any())
                {
                    // With several matches, the most recently created folder wins.
                    var result = matches.OrderByDescending(d => d.CreationTimeUtc).First().FullName;
                    Logger.Debug($"{matches.Length} possible target folder(s) found. Will use the one with the newest creation time: '{result}'.");
                    return result;
                }
                else
                {
                    Logger.Info($"Could not find a subfolder with '{subFolder}' in '{baseTargetPath}'. Will return default assembled path '{defaultFolder}'.");
                    return defaultFolder;
                }
            }
            catch (Exception e)
            {
                Logger.Error($"Something went wrong when handling the matches. Will return default assembled path '{defaultFolder}'.", e);
                return defaultFolder;
            }
        }
    }
}
