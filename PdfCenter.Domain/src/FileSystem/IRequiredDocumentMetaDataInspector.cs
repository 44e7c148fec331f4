/*
 * Reports which DocumentMetaData items a setting needs, for three settings: file name structure,
 * folder system and upload. For each setting, one method returns the required items and another
 * returns the items a given BaseFileModel lacks.
 */
using System.Collections.Generic;
using PdfCenter.Domain.Model;

namespace PdfCenter.Domain.FileSystem;

public enum DocumentMetaData
{
  DealerCode,
  OrderNumber,
  VehicleId
}

public interface IRequiredDocumentMetaDataInspector
{
  IEnumerable<DocumentMetaData> GetListOfMissingDataForSelectedFileNameStructure(BaseFileModel documentWithMetaData);
  
  IEnumerable<DocumentMetaData> GetListOfMissingDataForSelectedFolderSystemOption(BaseFileModel documentWithMetaData);
  
  IEnumerable<DocumentMetaData> GetListOfMissingDataForSelectedUploadOption(BaseFileModel documentWithMetaData);

  IEnumerable<DocumentMetaData> GetListOfRequiredDataForSelectedFileNameStructure();

  IEnumerable<DocumentMetaData> GetListOfRequiredDataForSelectedFolderSystemOption();

  IEnumerable<DocumentMetaData> GetListOfRequiredDataForSelectedUploadOption();
}
