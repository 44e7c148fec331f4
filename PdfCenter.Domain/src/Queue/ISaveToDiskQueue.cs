/*
 * Contract for a queue that accepts file models singly or as a list and is driven through Run.
 */
using System;
using System.Collections.Generic;
using PdfCenter.Domain.Model;

namespace PdfCenter.Domain.Queue
{
    public interface ISaveToDiskQueue
    {
        void AddDiagnosisFileListToQueue(List<BaseFileModel> baseFileModels);
        void AddDiagnosisFileToQueue(BaseFileModel baseFileModel);
        /// <summary>
        /// Run takes a callback that maps a file model to a model.
        /// </summary>
        void Run(Func<BaseFileModel, BaseFileModel> getUserInputForSaveToDiskFreestyleOption);
    }
}
