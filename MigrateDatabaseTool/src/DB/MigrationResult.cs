/*
 * Carries the outcome of a user settings migration as two nullable values. The parameterless
 * constructor leaves both null, which Flags treats as no result at all.
 */
using PdfCenter.Infrastructure.FS.ApplicationFlags;

namespace MigrateDatabaseTool.DB
{
    public class MigrationResult
    {
        private readonly UserSettingsMigrationType? _type;

        private readonly bool? _success;

        public MigrationResult()
        {
            _success = null;
            _type = null;
        }

        public MigrationResult(bool success, UserSettingsMigrationType type)
        {
            _success = success;
            _type = type;
        }

        public bool? Success => _success;

        public UserSettingsMigrationType? Type => _type;
    }
}
