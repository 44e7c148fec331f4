/*
 * Exposes four parameterless Action events in two pairs: connection check invalid or valid, and
 * selected service not supported or supported.
 */
using System;

namespace PdfCenter.Domain.Network;

public interface ICloudServiceStatusService
{
  event Action CloudServiceConnectionCheckInvalidEvent;

  event Action CloudServiceConnectionCheckValidEvent;

  event Action SelectedCloudServiceIsNotSupportedEvent;

  event Action SelectedCloudServiceIsSupportedEvent;
}
