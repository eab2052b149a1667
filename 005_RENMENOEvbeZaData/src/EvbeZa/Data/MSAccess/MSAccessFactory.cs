/*
 * Maps each data-access interface to a constructor of its database-file class and applies it to
 * the path kept from construction. Get and Exists both look the requested interface up in that
 * table and build a new access on every call. Exists also asks the new access whether its table is
 * in the file.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Data.DataAccess;

namespace EvbeZa.Data.MSAccess
{
    /// <summary>
    /// Hands out the data accesses of the database file at a path; an access exists when the file
    /// holds its table.
    /// </summary>
    public class MSAccessFactory : IDataAccessFactory
    {
        /// <summary>
        /// The table is static, so every factory shares it. An interface not listed here makes Get
        /// throw and Exists return false.
        /// </summary>
        private static readonly Dictionary<Type, Func<string, IDataAccess>> accesses = new Dictionary<Type, Func<string, IDataAccess>>
        {
            { typeof(ICountryDataAccess), x => new CountryDataAccess(x) },
            { typeof(IRegionDataAccess), x => new RegionDataAccess(x) },
            { typeof(ILocationDataAccess), x => new LocationDataAccess(x) },
            { typeof(IInverterTypeDataAccess), x => new InverterTypeDataAccess(x) },
            { typeof(ILoadProfileDataAccess), x => new LoadProfileDataAccess(x) },
            { typeof(IModuleManufacturerAccess), x => new ModuleManufacturerDataAccess(x) },
            { typeof(IModuleTypeAccess), x => new ModuleTypeDataAccess(x) },
            { typeof(IPictureSetDataAccess), x => new PictureSetDataAccess(x) },
            { typeof(IPowerGridAccess), x => new PowerGridDataAccess(x) },
            { typeof(IGlobalSettingsDataAccess), x => new GlobalSettingsDataAccess(x) }
        };

        private readonly string path;

        public MSAccessFactory(string path)
        {
            this.path = path;
        }

        public T Get<T>() where T : IDataAccess
        {
            Func<string, IDataAccess> create;
            if (!accesses.TryGetValue(typeof(T), out create))
            {
                throw new InvalidOperationException("Unknown Data Access Type!");
            }
            // Nothing is cached: two calls give two access objects, and each one opens the store
            // in its constructor.
            return (T)create(path);
        }

        public bool Exists<T>() where T : IDataAccess
        {
            Func<string, IDataAccess> create;
            // The check short-circuits, so an unknown type builds nothing. The cast holds for
            // every listed class, since each derives from MSDataAccess.
            return accesses.TryGetValue(typeof(T), out create) && ((MSDataAccess)create(path)).Exists;
        }
    }
}
