/*
 * Event data holding a string array, whatever the type argument is.
 */
using System;

namespace PdfCenter.UI.Helper
{
    public class GenericEventArgs<TEventDataType>
        : EventArgs
    {
        public string[] Data { get; set; }
    }
}
