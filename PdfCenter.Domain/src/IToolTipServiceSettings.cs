/*
 * Exposes two read-only paths: a tooltip document path and a tooltip tool path.
 */
namespace PdfCenter.Domain;

public interface IToolTipServiceSettings
{
  string ToolTipToolDocumentPath { get; }

  string ToolTipToolPath { get; }
}
