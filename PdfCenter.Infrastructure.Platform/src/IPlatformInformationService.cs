/*
 * Defines the device information that PlatformInformationService reads from the diagnosis
 * platform. InstallationDate and InstallationUnixDate describe the same moment, the first as a
 * local DateTime and the second as seconds since the Unix epoch. In that implementation, failing
 * vendor calls surface as PlatformInformationServiceException or
 * NoDiagnosisApplicationsLanguageFoundException.
 */
using System;

namespace PdfCenter.Infrastructure.Platform
{
    public interface IPlatformInformationService
    {
        /// <summary>
        /// Gets the configured language for the diagnosis applications.
        /// </summary>
        /// <returns>The configured language ISO identifier string.</returns>
        string CountryIso { get; }

        /// <summary>
        /// Gets the date of the last installation of every diagnosis application.
        /// </summary>
        /// <returns>A date/time object.</returns>
        DateTime InstallationDate { get; }

        /// <summary>
        /// Gets the date of the last installation of every diagnosis application.
        /// </summary>
        /// <returns>A unix timestamp. See: https://en.wikipedia.org/wiki/Unix_time </returns>
        long InstallationUnixDate { get; }

        /// <summary>
        /// Gets the ID of the current platform.
        /// </summary>
        /// <returns>The platform ID.</returns>
        int PlatformId { get; }

        /// <summary>
        /// Gets the indicator if device is a PAD member
        /// </summary>
        /// <returns>A boolean indicator.</returns>
        bool DeviceIsAPad { get; }
    }
}
