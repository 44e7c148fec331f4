using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Simulation
{
    /// <summary>
    /// View model to visualize simulated response of Garritec document service
    /// </summary>
    public class ApiFakeResultViewModel : ViewModelBase
    {
        private readonly SimulationControllerService _simulationControllerService;
        private bool _isHttpResultStateSet;
        private bool _isSelected;
        private ApiFakeResults _simulatedResponse;
        private string? _simulatedResponseLabel;

        /// <summary>
        /// Initializes a new instance of <see cref="ApiFakeResultViewModel"/> class.
        /// </summary>
        /// <param name="simulatedResponseLabel">Description of simulated response</param>
        /// <param name="simulatedResponse">Simulated response value for the next X Http requests</param>
        /// <param name="apiFakeController">API fake controller which needs to be set</param>
        public ApiFakeResultViewModel(string simulatedResponseLabel, ApiFakeResults simulatedResponse, ApiFakeController? apiFakeController)
        {
            _simulatedResponseLabel = simulatedResponseLabel;
            _simulatedResponse = simulatedResponse;
            // The controller may be null; the null-forgiving operator only silences the compiler
            // warning, it does not guard against null.
            _simulationControllerService = new SimulationControllerService(apiFakeController!);
            SelectResponseCommand = new RelayCommand(OnSelectResponse);
        }

        /// <summary>
        /// Indicates the response model selected in UI.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                Set(ref _isSelected, value);
                // Raised by hand because IsSelectedResponseSet is computed and Set only notifies
                // IsSelected.
                RaisePropertyChanged((() => IsSelectedResponseSet));
            }
        }

        /// <summary>
        /// Indicates if response model is selected and Http request state is set.
        /// </summary>
        public bool IsSelectedResponseSet => IsSelected && _isHttpResultStateSet;
        
        /// <summary>
        /// Command that selects this simulated response and sets it to the mock API.
        /// </summary>
        public RelayCommand SelectResponseCommand { get; }

        /// <summary>
        /// Simulated response value for the next X Http requests.
        /// </summary>
        public ApiFakeResults SimulatedResponse
        {
            get => _simulatedResponse;
            set => Set(ref _simulatedResponse, value);
        }

        /// <summary>
        /// Label displayed in UI for the simulated response model.
        /// </summary>
        public string? SimulatedResponseLabel
        {
            get => _simulatedResponseLabel;
            set => Set(ref _simulatedResponseLabel, value);
        }

        /// <summary>
        /// Handles the execution of <see cref="SelectResponseCommand"/>.
        /// </summary>
        private void OnSelectResponse()
        {
            IsSelected = true;
            // Reset before sending the state, so IsSelectedResponseSet stays false until the mock
            // API has accepted it.
            _isHttpResultStateSet = false;
            OnSetHttpCommand();
        }

        /// <summary>
        /// Sets simulated Http response to mock API.
        /// </summary>
        private void OnSetHttpCommand()
        {
            _simulationControllerService.SetHttpResultState(SimulatedResponse);
            // Set only after SetHttpResultState returns; if it throws, the selection is shown as
            // not applied.
            _isHttpResultStateSet = true;
            RaisePropertyChanged((() => IsSelectedResponseSet));
        }
    }
}
