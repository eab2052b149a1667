/*
 * Contract for importers that read a file at a path, with caller-supplied parameters, into an
 * object described by DataType.
 */
using System;

namespace EvbeZa.Data.Import
{
    public interface IDataImport
    {
        Type DataType { get; }

        string FileExtension { get; }

        string FileDescription { get; }

        object Import(string path, object parameters);
    }
}
