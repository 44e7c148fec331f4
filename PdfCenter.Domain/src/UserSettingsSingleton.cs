using System.Reflection;

using Common.Logging;

using PdfCenter.Domain.Model;

// ReSharper disable once CheckNamespace
namespace PdfCenter.Domain;

/// <summary>
///     Provides the global user settings list.
///     In the GUI you only receive a UserSettingsModelList for easier transportation over WCF.
///     To access a specific setting, fetch the List and use a "SpecificUserSettingsModelList".
///     Usage: UserSettingsSingleton.Instance().CurrentSettings.SpecificUserSettingsModelList;
/// </summary>
public sealed class UserSettingsSingleton
{
    private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

    private static readonly object Padlock = new object();

    // Singleton class - thread safe
    private static UserSettingsSingleton _instance;


    /// <summary>
    ///     Private constructor to avoid accidentally overriding the singleton.
    /// </summary>
    /// <param name="model">UserSettingsModel to assign.</param>
    private UserSettingsSingleton(UserSettingsModel model = null)
    {
        if (model != null)
        {
            this.CurrentSettings = model;
            return;
        }

        Logger.Error("Beware: You need to call Initialize before first usage of UserSettingsSingleton!");
    }

    /// <summary>
    ///     Gets current settings.
    /// </summary>
    public UserSettingsModel CurrentSettings { get; private set; }

    /// <summary>
    ///     Initializes the global user settings model.
    /// </summary>
    /// <param name="model">UserSettingsModel to initialize with.</param>
    public static void Initialize(UserSettingsModel model)
    {
        lock (Padlock)
        {
            if (_instance == null)
            {
                _instance = new UserSettingsSingleton(model);
            }
            else if (_instance.CurrentSettings == null)
            {
                _instance.CurrentSettings = model;
            }
        }
    }

    /// <summary>
    ///     Returns the current UserSettingsSingleton instance.
    /// </summary>
    /// <returns>The UserSettingsSingleton instance.</returns>
    public static UserSettingsSingleton Instance()
    {
        lock (Padlock)
        {
            if (_instance == null)
            {
                _instance = new UserSettingsSingleton();
            }

            return _instance;
        }
    }

    /// <summary>
    ///     Assigns the new user setting object to the global user settings model.
    /// </summary>
    /// <param name="model">UserSettingModel to assign.</param>
    public void UserSettingsUpdatedInPersistenceLayer(UserSettingsModel model)
    {
        this.CurrentSettings = model;
    }
}
