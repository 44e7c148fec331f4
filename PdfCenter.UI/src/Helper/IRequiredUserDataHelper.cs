using System;
using System.Threading.Tasks;
using PdfCenter.Domain.Model;

namespace PdfCenter.UI.Helper
{
    /// <summary>
    /// Asks the user for data an upload needs but the document lacks.
    /// </summary>
    public interface IRequiredUserDataHelper
    {
        event EventHandler<EventArgs> UploadFallbackValuesNeeded;

        Task<BaseFileModel> GetFallbackDataForRequiredFields(BaseFileModel model);
    }
}
