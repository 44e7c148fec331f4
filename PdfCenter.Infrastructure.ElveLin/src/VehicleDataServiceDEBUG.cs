/*
 * An IVehicleDataService that never touches the network: every call returns a new VehicleDto whose
 * fields hold fixed text beginning with "Debug_". Warnings are logged before and after, so the
 * mode is visible in the log.
 */
using Common.Logging;
using PdfCenter.Domain.DiagnosisApplication;
using PdfCenter.Domain.Model;
using System.Reflection;
using System.Threading.Tasks;

namespace PdfCenter.Infrastructure.ElveLin
{
    public class VehicleDataServiceDEBUG : IVehicleDataService
    {
        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        public async Task<VehicleDto> GetCurrentVehicleData()
        {
            Logger.Warn($"Enter GetCurrentVehicleData in DEBUG MODE. A fix data set will be returned!");
            // Task.Run moves the object creation onto the thread pool, giving the async method a
            // task to await.
            VehicleDto vehicleData = await Task.Run(CreateDebugVehicleData);
            Logger.Warn($"Result: {vehicleData}");
            return vehicleData;
        }

        /// <summary>
        /// Every property here is set to text, Odometer included; nothing is read from settings or
        /// earlier calls.
        /// </summary>
        private VehicleDto CreateDebugVehicleData()
        {
            return new VehicleDto()
            {
                ModelRangeName = "Debug_ModelRangeName",
                Brand = "Debug_Brand",
                CabinModel = "Debug_CabinModel",
                EcuDiogenesName = "Debug_EcuDiogenesName",
                EngineModel = "Debug_EngineModel",
                Fin = "Debug_Fin",
                GearModel = "Debug_GearModel",
                LicensePlate = "Debug_LicensePlate",
                ModelList = "Debug_ModelList",
                ModelRange = "Debug_ModelRange",
                Path = "Debug_Path",
                Vin = "Debug_Vin",
                ProductGroup = "Debug_ProductGroup",
                Odometer = "Debug_Odometer"
            };
        }
    }
}
