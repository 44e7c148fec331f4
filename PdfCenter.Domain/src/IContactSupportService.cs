/*
 * Declares a precondition check and a builder for a ProcessStartInfo.
 */
using System.Diagnostics;

namespace PdfCenter.Domain;

public interface IContactSupportService
{
  bool PreconditionsFulFilled();

  ProcessStartInfo AssembleProcessStartInfo();
}
