/*
 * Lets callers switch which canned answer the shared ApiFakeController gives; the new state
 * applies to every later upload call on fake clients that share that controller.
 */
namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Simulation
{
    using System.Diagnostics.CodeAnalysis;

    [ExcludeFromCodeCoverage]
    public class SimulationControllerService
    {
        private readonly ApiFakeController _apiFakeController;

        public SimulationControllerService(ApiFakeController apiFakeController)
        {
            this._apiFakeController = apiFakeController;
        }

        public void SetHttpResultState(ApiFakeResults state)
        {
            _apiFakeController.ApiFakeResult = state;
        }
    }
}
