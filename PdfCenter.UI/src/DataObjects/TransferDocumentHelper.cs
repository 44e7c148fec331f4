/*
 * Finds a document's vehicle identifier, first from its file name and, failing that, from a
 * sidecar file named like the document with an added ".fin" suffix.
 */
using PdfCenter.Domain.DiagnosisFile;
using PdfCenter.UI.Helper;
using System.IO;

namespace PdfCenter.UI.DataObjects;

public static class TransferDocumentHelper
{
    #region methods

    public static string GetFinForDocument(FileInfo documentFileInfo)
    {
        var diagnosisFilePropertyExtractor = new DiagnosisFilePropertyExtractor();
        var fin = diagnosisFilePropertyExtractor.GetVehicleIdFromFileName(documentFileInfo.Name);
        if (!string.IsNullOrEmpty(fin))
        {
            return fin;
        }

        // Used only when the name yields null or empty; with no sidecar, the name's result is
        // returned as it was.
        if (File.Exists(documentFileInfo.FullName + ".fin"))
        {
            fin = MetaFileHelper.GetValueFromMetaFile(documentFileInfo.FullName + ".fin");
        }

        return fin;
    }

    #endregion
}
