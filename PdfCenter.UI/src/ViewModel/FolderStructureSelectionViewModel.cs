/*
 * Backs a dialog for choosing up to three sub-folder levels below the PDF output path, and
 * previews the resulting path. Each level setter raises a change for SettingAsExample, which
 * rebuilds the sample path by appending one segment per level, in the order one, two, three.
 * LevelOptions supplies the labels for the choices; it is built on first read and cached. Cancel
 * and confirm record the outcome in Cancelled and then raise CloseEvent.
 */
namespace PdfCenter.UI.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Common.Logging;

    using Domain.Model;
    using Domain.Model.Enum;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;

    using Properties;

    public class FolderStructureSelectionViewModel : ViewModelBase
    {
        private readonly string _currentPdfOutputPath;

        /// <summary>
        /// Tilde-wrapped samples mark the "as part" options, where the value appears within a
        /// folder name rather than as the whole name.
        /// </summary>
        private const string FixedExampleForOrderNumberAsPart = "~123456~";

        private const string FixedExampleForVehicleId = "WDD2054141F770221";

        private const string FixedExampleForVehicleIdAsPart = "~WDD2054141F770221~";

        /// <summary>
        /// Custom pattern giving a four-digit year, two-digit month and two-digit day joined by
        /// hyphens.
        /// </summary>
        private const string InvariantDateTimeFormatInfo = "yyyy-MM-dd";

        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        private RelayCommand _cancelCommand;

        private RelayCommand _confirmStructureCommand;

        /// <summary>
        /// Filled on the first read of LevelOptions and kept for the lifetime of the instance.
        /// </summary>
        private Dictionary<FolderLevelOptions, string> _levelOptions;

        private FolderLevelOptions _selectedAsLevelOne;

        private FolderLevelOptions _selectedAsLevelThree;

        private FolderLevelOptions _selectedAsLevelTwo;

        public FolderStructureSelectionViewModel(
            FolderLevelOptions currentPdfOutputPathSubLevelOne,
            FolderLevelOptions currentPdfOutputPathSubLevelTwo,
            FolderLevelOptions currentPdfOutputPathSubLevelThree,
            string currentPdfOutputPath)
        {
            // The base path is stored before the level setters run, so the preview notifications
            // they raise already include it.
            _currentPdfOutputPath = currentPdfOutputPath;

            SelectedAsLevelOne = currentPdfOutputPathSubLevelOne;
            SelectedAsLevelTwo = currentPdfOutputPathSubLevelTwo;
            SelectedAsLevelThree = currentPdfOutputPathSubLevelThree;
        }

        public FolderStructureSelectionViewModel()
        {
        }

        public event EventHandler CloseEvent;

        public RelayCommand CancelCommand => _cancelCommand ??= new RelayCommand(OnCancel);

        public bool Cancelled { get; private set; }

        public RelayCommand ConfirmStructureCommand => _confirmStructureCommand ??= new RelayCommand(OnConfirm);

        /// <summary>
        /// Rebuilt only when null or empty. The builder returns six entries, so in practice it is
        /// built once per instance, with labels taken from Resources at that first read.
        /// </summary>
        public Dictionary<FolderLevelOptions, string> LevelOptions
        {
            get
            {
                if (_levelOptions == null || !_levelOptions.Any())
                {
                    _levelOptions = ConvertFolderLevelOptionsToDictionary();
                }

                return _levelOptions;
            }
        }

        public FolderLevelOptions SelectedAsLevelOne
        {
            get
            {
                return _selectedAsLevelOne;
            }

            set
            {
                _selectedAsLevelOne = value;
                RaisePropertyChanged(() => SelectedAsLevelOne);
                RaisePropertyChanged(() => this.SettingAsExample);
            }
        }

        public FolderLevelOptions SelectedAsLevelThree
        {
            get
            {
                return _selectedAsLevelThree;
            }

            set
            {
                _selectedAsLevelThree = value;
                RaisePropertyChanged(() => SelectedAsLevelThree);
                RaisePropertyChanged(() => this.SettingAsExample);
            }
        }

        public FolderLevelOptions SelectedAsLevelTwo
        {
            get
            {
                return _selectedAsLevelTwo;
            }

            set
            {
                _selectedAsLevelTwo = value;
                RaisePropertyChanged(() => SelectedAsLevelTwo);
                RaisePropertyChanged(() => this.SettingAsExample);
            }
        }

        /// <summary>
        /// Starts from the output path, or empty when it is null, and appends one
        /// backslash-prefixed segment for each level. Nothing, or any unmatched value, adds no
        /// segment, so a level can be skipped. Example: base "C:\Out", level one VehicleId, level
        /// two Nothing and level three Date give "C:\Out", then the fixed vehicle id sample, then
        /// today's date.
        /// </summary>
        public string SettingAsExample
        {
            get
            {
                // A null base makes the result start with a backslash, because every segment is
                // prefixed by one.
                var examplePath = _currentPdfOutputPath ?? "";
                switch (SelectedAsLevelOne)
                {
                    case FolderLevelOptions.Date:
                        examplePath = $"{examplePath}\\{GetExampleDate()}";
                        break;
                    case FolderLevelOptions.OrderNumber:
                        examplePath = $"{examplePath}\\{Resources.Label_ExampleForOrderNumber}";
                        break;
                    case FolderLevelOptions.OrderNumberAsPart:
                        examplePath += $"\\{FixedExampleForOrderNumberAsPart}";
                        break;
                    case FolderLevelOptions.VehicleId:
                        examplePath += $"\\{FixedExampleForVehicleId}";
                        break;
                    case FolderLevelOptions.VehicleIdAsPart:
                        examplePath += $"\\{FixedExampleForVehicleIdAsPart}";
                        break;
                }

                switch (SelectedAsLevelTwo)
                {
                    case FolderLevelOptions.Date:
                        examplePath = $"{examplePath}\\{GetExampleDate()}";
                        break;
                    case FolderLevelOptions.OrderNumber:
                        examplePath = $"{examplePath}\\{Resources.Label_ExampleForOrderNumber}";
                        break;
                    case FolderLevelOptions.OrderNumberAsPart:
                        examplePath += $"\\{FixedExampleForOrderNumberAsPart}";
                        break;
                    case FolderLevelOptions.VehicleId:
                        examplePath += $"\\{FixedExampleForVehicleId}";
                        break;
                    case FolderLevelOptions.VehicleIdAsPart:
                        examplePath += $"\\{FixedExampleForVehicleIdAsPart}";
                        break;
                }

                switch (SelectedAsLevelThree)
                {
                    case FolderLevelOptions.Date:
                        examplePath = $"{examplePath}\\{GetExampleDate()}";
                        break;
                    case FolderLevelOptions.OrderNumber:
                        examplePath = $"{examplePath}\\{Resources.Label_ExampleForOrderNumber}";
                        break;
                    case FolderLevelOptions.OrderNumberAsPart:
                        examplePath += $"\\{FixedExampleForOrderNumberAsPart}";
                        break;
                    case FolderLevelOptions.VehicleId:
                        examplePath += $"\\{FixedExampleForVehicleId}";
                        break;
                    case FolderLevelOptions.VehicleIdAsPart:
                        examplePath += $"\\{FixedExampleForVehicleIdAsPart}";
                        break;
                }

                // Collapses a doubled backslash into one. This happens, for example, when the base
                // path ends in "\" and the first segment adds another.
                return examplePath.Replace(@"\\", "\\");
            }
        }

        /// <summary>
        /// Six entries mapping each listed option to its display label; Nothing is shown with a
        /// hyphen label.
        /// </summary>
        private Dictionary<FolderLevelOptions, string> ConvertFolderLevelOptionsToDictionary()
        {
            return new Dictionary<FolderLevelOptions, string>
                   {
                       { FolderLevelOptions.Date, Resources.Label_Date },
                       { FolderLevelOptions.VehicleId, Resources.Label_VehicleIdExclusive },
                       { FolderLevelOptions.VehicleIdAsPart, Resources.Label_VehicleIdInclusive },
                       { FolderLevelOptions.OrderNumber, Resources.Label_OrderNumberExclusive },
                       { FolderLevelOptions.OrderNumberAsPart, Resources.Label_OrderNumberInclusive },
                       { FolderLevelOptions.Nothing, Resources.Label_Hyphen },
                   };
        }

        /// <summary>
        /// Reads the local clock on every call, so the preview date follows the current day each
        /// time SettingAsExample is read.
        /// </summary>
        private string GetExampleDate()
        {
            return DateTime.Now.ToString(InvariantDateTimeFormatInfo);
        }
        
        /// <summary>
        /// Cancelled is set before CloseEvent fires, so handlers see the final outcome.
        /// </summary>
        private void OnCancel()
        {
            Logger.Debug("User cancelled dialog.");
            Cancelled = true;
            RaiseCloseEvent();
        }

        /// <summary>
        /// Resets Cancelled to false, so a reused instance reports a confirm after an earlier
        /// cancel.
        /// </summary>
        private void OnConfirm()
        {
            Logger.Debug("User confirmed selection.");
            Cancelled = false;
            RaiseCloseEvent();
        }

        private void RaiseCloseEvent()
        {
            CloseEvent?.Invoke(this, new EventArgs());
        }
    }
}
