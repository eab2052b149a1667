/*
 * Where updates come from: it reports events or messages for a version and lists the packages
 * newer than the installed one.
 */
namespace RENMENO.EvbeZa.Update
{
    using System;
    using System.Collections.Generic;

    public interface IUpdateSource
    {
        UpdateType Type { get; }

        void Notify(Version version, UpdateEvents infoKey);

        void Notify(Version version, string msg);

        IList<IUpdatePackage> GetUpdatePackages(Version versionInstalled);
    }
}
