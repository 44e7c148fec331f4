using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;

#pragma warning disable SA1652 // disable warning "Enable XML documentation output" to be able to set localized strings as default values in some of the classes
namespace PdfCenter.UI.Helper
{
    /// <summary>
    /// Helper for resource operations.
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// Loads the image from the assembly.
        /// Set property "<code>Copy to output directory</code>" to the desired state to use the linked resource.
        /// Otherwise it will consume the default property of CopyToOutput.
        /// </summary>
        /// <param name="fileName">Name of the image.</param>
        /// <returns>
        /// Image from assembly resources.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "This method implements a fallback for invalid customization")]
        [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "Dynamically loaded image is transmitted to XAML, disposing is not possible.")]
        public static BitmapImage LoadImageFromResources(string fileName)
        {
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                var imgContainer = new Uri(
                    "pack://application:,,,/" +
                    Assembly.GetExecutingAssembly().GetName().Name +
                    ";component/Images/" +
                    fileName);
                return new BitmapImage(imgContainer);
            }

            // A null or blank name yields an empty image instead of an exception, so bindings
            // still get an object.
            return new BitmapImage();
        }
    }
}
#pragma warning restore SA1652 // enable warning "Enable XML documentation output" for further code
