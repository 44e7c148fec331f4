/*
 * Builds IncomingDocumentModel instances for detected files. The base variant derives its fields
 * from the path and the file name through the property extractor and copies the print and save
 * overwrites. The extended variant first builds the base model, then overlays dealer and order
 * data from the user DTO and vehicle data from the vehicle DTO, skipping either DTO when it is
 * null.
 */
using System.IO;
using PdfCenter.Domain.DiagnosisApplication;
using PdfCenter.Domain.DiagnosisFile;
using PdfCenter.Domain.Model;

namespace PdfCenter.Infrastructure.FS
{
    public class IncomingDocumentBuilder
    {
        private readonly IDiagnosisFilePropertyExtractor _diagnosisFilePropertyExtractor;

        public IncomingDocumentBuilder(
            IDiagnosisFilePropertyExtractor diagnosisFilePropertyExtractor)
        {
            _diagnosisFilePropertyExtractor = diagnosisFilePropertyExtractor;
        }

        public IncomingDocumentModel BuildIncomingDocumentModelWithBaseMetadata(string path,
            OutputInstructions outputInstructions)
        {
            // Most extractor calls read only this file name; the print date is the one value taken
            // from the full path.
            var filename = Path.GetFileName(path);
            return new IncomingDocumentModel
            {
                Filename = filename,
                FileExtension = Path.GetExtension(path),
                DiagnosisFileType = _diagnosisFilePropertyExtractor.GetDiagnosisFileTypeFromFileName(filename),
                SourcePath = path,
                SourceApplication = _diagnosisFilePropertyExtractor.GetSourceApplicationFromFileName(filename),
                ReceivedDate = _diagnosisFilePropertyExtractor.GetPrintDateFromPath(path),
                VehicleId = _diagnosisFilePropertyExtractor.GetVehicleIdFromFileName(filename),
                UserInput = _diagnosisFilePropertyExtractor.GetUserInputFromFileName(filename),
                OverwritePrintSetting = outputInstructions.PrintOverwrite,
                OverwriteSaveSetting = outputInstructions.SaveOverwrite
            };
        }

        public IncomingDocumentModel BuildIncomingDocumentModelWithExtendedMetadata(string path, VehicleDto vehicleDto,
            DiagnosisUserDto diagnosisUserDto, OutputInstructions outputInstructions)
        {
            // Building the base model first means every base field is present before the DTO
            // values overwrite some of them.
            var incomingDocumentModel = BuildIncomingDocumentModelWithBaseMetadata(path, outputInstructions);

            // With a null user DTO, DealerCode and OrderNumber keep their defaults.
            if (diagnosisUserDto != null)
            {
                incomingDocumentModel.DealerCode = diagnosisUserDto.WsCode;
                incomingDocumentModel.OrderNumber = diagnosisUserDto.OrderNr;
            }

            if (vehicleDto != null)
            {
                // Vin takes precedence over Fin. For example, Vin "" and Fin "X" gives VehicleId
                // "X". If both are empty, the id parsed from the file name stays.
                if (!string.IsNullOrEmpty(vehicleDto.Vin))
                {
                    incomingDocumentModel.VehicleId = vehicleDto.Vin;
                }
                else if (!string.IsNullOrEmpty(vehicleDto.Fin))
                {
                    incomingDocumentModel.VehicleId = vehicleDto.Fin;
                }

                // Unlike VehicleId, these fields are copied as they are, null values included.
                incomingDocumentModel.ModelRangeName = vehicleDto.ModelRangeName;
                incomingDocumentModel.Brand = vehicleDto.Brand;
                incomingDocumentModel.ModelList = vehicleDto.ModelList;
                incomingDocumentModel.EcuDiogenesName = vehicleDto.EcuDiogenesName;
                incomingDocumentModel.Odometer = vehicleDto.Odometer;
            }

            return incomingDocumentModel;
        }
    }
}
