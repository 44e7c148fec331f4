/*
 * Holds and checks the name, vehicle id and order number entered for a collection. The name is
 * compared against a fixed list of existing collection names. Validate gathers every problem into
 * one text and reports success only when that text is empty.
 */
using PdfCenter.Domain;
using PdfCenter.Infrastructure.FS;
using PdfCenter.UI.Base;
using PdfCenter.UI.Properties;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace PdfCenter.UI.ViewModel;

public class CollectionAttributesViewModel : Notifier
{
    #region explicit constructors

    public CollectionAttributesViewModel(string? collectionName, string? vehicleId, string? orderNumber,
        ImmutableList<string> knownCollectionNames)
    {
        _knownCollectionNames = knownCollectionNames;

        _vehicleId = vehicleId ?? string.Empty;
        _orderNumber = orderNumber ?? string.Empty;
        // A missing name defaults to the localized collection label followed by an underscore.
        _collectionName = collectionName ?? $"{Resources.Label_Collection}_";
    }

    #endregion

    #region properties

    /// <summary>
    /// Unlike OrderNumber and VehicleId, the name is stored without trimming.
    /// </summary>
    public string CollectionName
    {
        get => _collectionName;

        set
        {
            _collectionName = value;
            RaisePropertyChanged(() => CollectionName);
        }
    }

    public string OrderNumber
    {
        get => _orderNumber;

        set
        {
            // Trimmed before storing, so surrounding whitespace never reaches validation.
            _orderNumber = value.Trim();
            RaisePropertyChanged(() => OrderNumber);
        }
    }

    public string VehicleId
    {
        get => _vehicleId;

        set
        {
            _vehicleId = value.Trim();
            RaisePropertyChanged(() => VehicleId);
        }
    }

    #endregion

    #region methods

    [SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", MessageId = "Validate",
        Justification = "Don't know how to change the field name (-->needs resource change)")]
    public OperationResultProxy<string> Validate()
    {
        var validationErrors = new StringBuilder();

        if (string.IsNullOrWhiteSpace(CollectionName))
        {
            validationErrors.AppendLine(Resources.MessageBox_CollectionNameIsMissing);
        }

        // Exact, case-sensitive match using default string equality. AppendFormat adds no line
        // break, so the next message continues on the same line.
        if (_knownCollectionNames.Contains(CollectionName))
        {
            validationErrors.AppendFormat(Resources.Label_FileAlreadyExistsInfo, CollectionName);
        }

        // Vehicle id and order number are optional; only non-blank values must be usable as file
        // names.
        if (!string.IsNullOrWhiteSpace(VehicleId) && !VehicleId.IsValidFileName())
        {
            validationErrors.AppendLine(Resources.MessageBox_VehicleIdIsNotAValidFileName);
        }

        if (!string.IsNullOrWhiteSpace(OrderNumber) && !OrderNumber.IsValidFileName())
        {
            validationErrors.AppendLine(Resources.MessageBox_OrderNumberIsNotAValidFileName);
        }

        // Example: a blank name plus an invalid vehicle id gives two lines and false. With no
        // problems the result is an empty string and true.
        return validationErrors.Length > 0
            ? new OperationResultProxy<string>(validationErrors.ToString(), false)
            : new OperationResultProxy<string>(validationErrors.ToString(), true);
    }

    #endregion

    #region fields

    private readonly ImmutableList<string> _knownCollectionNames;
    private string _collectionName;
    private string _orderNumber;
    private string _vehicleId;

    #endregion
}
