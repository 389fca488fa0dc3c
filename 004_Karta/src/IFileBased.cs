/*
 * An object stored in a file: Save takes a destination and a list for generated files, and IsSaved
 * and the Saved event report its state.
 */
using System;
using System.Collections.Generic;

namespace Karta
{
    public interface IFileBased
    {
        #region Properties

        string FileName { get; set; }

        bool IsSaved { get; }

        #endregion

        #region Events

        event EventHandler<FileBasedSavedEventArgs> Saved;

        #endregion

        #region Functions

        void Save(string destinationFileName, IList<string> generatedFiles);

        #endregion
    }
}
