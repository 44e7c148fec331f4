/*
 * Asynchronously fetches the current vehicle's data as a VehicleDto, taking no input.
 */
using System.Threading.Tasks;
using PdfCenter.Domain.Model;

namespace PdfCenter.Domain.DiagnosisApplication;

public interface IVehicleDataService
{
  Task<VehicleDto> GetCurrentVehicleData();
}
