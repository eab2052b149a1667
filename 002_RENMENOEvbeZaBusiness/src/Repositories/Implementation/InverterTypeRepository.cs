/*
 * Loads inverter types from the data access layer, attaches picture images to them, and writes
 * inverter types back. Each read through GetInverterType or GetInverterTypes sets LargeImage and
 * SmallImage from the inverter's picture set. When no picture set is found, it falls back to
 * default images that are loaded lazily from picture set 0 and kept on this instance.
 * GetUpdatedEntity and UpdateInverter reconcile a project's inverter with the stored one.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.Business.Repositories.Implementation
{
    internal class InverterTypeRepository : AbstractRepository<IInverterTypeDataAccess>, IInverterTypeRepository
    {
        /// <summary>
        /// Cached default images, null until the first inverter without its own picture set is
        /// seen.
        /// </summary>
        private byte[] defaultImageLarge;
        private byte[] defaultImageSmall;

        public InverterTypeRepository(IRepositoryFactory factory, IInverterTypeDataAccess dataAccess)
            : base(factory, dataAccess)
        {
        }

        public InverterType GetInverterType(int id)
        {
            var result = DataAccess.GetInverterType(id);

            if (result != null)
            {
                SetInverterTypeImages(result);
            }

            return result;
        }

        public IList<InverterType> GetInverterTypes()
        {
            var result = DataAccess.GetInverterTypes();

            foreach (var item in result)
            {
                SetInverterTypeImages(item);
            }

            return result;
        }

        private void SetInverterTypeImages(InverterType inverter)
        {
            var pictureSet = LoadPictureSet(inverter.PictureSetID);

            if (pictureSet != null)
            {
                inverter.LargeImage = pictureSet.LargeImage;
                inverter.SmallImage = pictureSet.SmallImage;
            }
            else
            {
                SetDefaultImages(inverter);
            }
        }

        private void SetDefaultImages(InverterType inverter)
        {
            // Reloads while either image is still null, so if picture set 0 cannot be found, the
            // lookup repeats for each such inverter and its images are set to null.
            if (defaultImageLarge == null || defaultImageSmall == null)
            {
                LoadDefaultImages();
            }

            inverter.LargeImage = defaultImageLarge;
            inverter.SmallImage = defaultImageSmall;
        }

        private void LoadDefaultImages()
        {
            var defaultPictureSet = LoadPictureSet(0);

            if (defaultPictureSet != null)
            {
                defaultImageLarge = defaultPictureSet.LargeImage;
                defaultImageSmall = defaultPictureSet.SmallImage;
            }
        }

        public IList<Tuple<int, string>> GetInverterTypeIndex(IInverterTypeFilterSettings filterSettings, Country country, GridCode restrictingGridCode)
        {
            var result = new List<Tuple<int, string>>();

            // Reads straight from DataAccess, so no images are attached here; only ID and Name go
            // into the result.
            var inverterTypes = DataAccess.GetInverterTypes();

            var filter = new InverterTypeFilter();

            IEnumerable<InverterType> filteredTypes = null;

            // Without a country, the filter overload that takes no WrLandID is used.
            if (country != null)
            {
                filteredTypes = filter.Filter(inverterTypes, filterSettings, country.WrLandID, restrictingGridCode);
            }
            else
            {
                filteredTypes = filter.Filter(inverterTypes, filterSettings, restrictingGridCode);
            }

            foreach (var iType in filteredTypes)
            {
                result.Add(new Tuple<int, string>(iType.ID, iType.Name));
            }

            return result;
        }

        public InverterType GetUpdatedEntity(InverterType inverter)
        {
            // GetInverterType also attaches images to the loaded record.
            var dbInverterType = GetInverterType(inverter.ID);

            // Example: with no stored record, or a stored stamp earlier than the inverter's, the
            // given inverter is written and returned. An equal or later stored stamp returns the
            // stored copy instead of the given one.
            if (dbInverterType == null || dbInverterType.LastUpdate < inverter.LastUpdate)
            {
                UpdateInverter(inverter);
            }
            else
            {
                inverter = dbInverterType;
            }

            return inverter;
        }

        public void UpdateInverter(InverterType inverter)
        {
            // Chooses between insert and update by existence alone; no timestamp comparison
            // happens here.
            var update = GetInverterType(inverter.ID);

            if (update != null)
            {
                DataAccess.UpdateInverterType(inverter);
            }
            else
            {
                DataAccess.AddInverterType(inverter);
            }
        }
    }
}
