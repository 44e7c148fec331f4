/*
 * Declares the contract for loading and saving ApplicationFlags, plus an enum naming two
 * user-settings migration kinds, Save and SaveAndPrint.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using SystemInterface.IO;

using PdfCenter.Infrastructure.FS;
using PdfCenter.Domain;
using PdfCenter.Domain.Model;

namespace PdfCenter.Infrastructure.FS.ApplicationFlags
{
    public enum UserSettingsMigrationType
    {
        Save,
        SaveAndPrint
    }

    public interface IApplicationFlagService
    {
        ApplicationFlags LoadApplicationFlags();
        void SaveApplicationFlags(ApplicationFlags applicationFlags);
    }
}
