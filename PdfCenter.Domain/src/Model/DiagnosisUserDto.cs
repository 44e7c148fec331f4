/*
 * Mutable holder for user and company identifiers whose ToString writes a multi-line summary that
 * hides nearly every value.
 */
using System.Text;

namespace PdfCenter.Domain.Model;

public class DiagnosisUserDto
{
  public string CompanyId { get; set; }
  public string OrderNr { get; set; }
  public string OutletId { get; set; }
  public string RetailerId { get; set; }
  public string UserEMail { get; set; }
  public string UserFirstName { get; set; }
  public string UserId { get; set; }
  public string UserLastName { get; set; }
  public string UserTelno { get; set; }
  public string WsCode { get; set; }

  /// <summary>
  /// Each masked line only says whether its value is null or empty, so UserId "" gives "UserId: not
  /// set". OrderNr is the one value written in full, inside single quotes, so a null OrderNr prints
  /// as ''.
  /// </summary>
  public override string ToString()
  {
    StringBuilder output = new StringBuilder();
    output.AppendLine("class UserDataDto {");
    output.AppendLine(" UserId: " + GenerateStatusString(UserId));
    output.AppendLine(" UserFirstName: " + GenerateStatusString(UserFirstName));
    output.AppendLine(" UserLastName: " + GenerateStatusString(UserLastName));
    output.AppendLine(" UserEMail: " + GenerateStatusString(UserEMail));
    output.AppendLine(" UserTelno: " + GenerateStatusString(UserTelno));
    output.AppendLine(" WsCode: " + GenerateStatusString(WsCode));
    output.AppendLine(" OrderNr: '" + OrderNr + "'");
    output.AppendLine(" RetailerId: " + GenerateStatusString(RetailerId));
    output.AppendLine(" OutletId: " + GenerateStatusString(OutletId));
    output.AppendLine(" CompanyId: " + GenerateStatusString(CompanyId));
    // The closing brace uses Append, so the result has no trailing newline, unlike
    // UserSettingsModel.ToString.
    output.Append("}");
    return output.ToString();
  }

  /// <summary>
  /// Reduces a value to one of two fixed phrases: null or empty gives "not set", and anything else,
  /// even whitespace, gives "set, but not displayed".
  /// </summary>
  private string GenerateStatusString(string value)
  {
    return string.IsNullOrEmpty(value) ? "not set" : "set, but not displayed";
  }
}
