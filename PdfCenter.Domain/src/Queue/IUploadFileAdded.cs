/*
 * Single-event contract for subscribers to learn that an upload file was added.
 */
using PdfCenter.Domain.Model;
using System;

namespace PdfCenter.Domain.Queue
{
    public interface IUploadFileAdded
    {
        event EventHandler<BaseFileEventArgs> UploadFileAdded;
    }
}
