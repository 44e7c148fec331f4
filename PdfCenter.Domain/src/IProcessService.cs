/*
 * Declares two process calls taking ProcessInformation, one returning bool and one returning an
 * int.
 */
namespace PdfCenter.Domain;

public interface IProcessService
{
  bool FireAndForget(ProcessInformation processInformation);

  int Run(ProcessInformation processInformation);
}
