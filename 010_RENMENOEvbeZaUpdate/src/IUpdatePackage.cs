/*
 * One update to install: its name, version, type, size in bytes and content stream.
 */
namespace RENMENO.EvbeZa.Update
{
    using System;
    using System.IO;

    public interface IUpdatePackage
    {
        string Name { get; }

        Version Version { get; }

        UpdateType Type { get; }

        long Size { get; }

        Stream Stream { get; }
    }
}
