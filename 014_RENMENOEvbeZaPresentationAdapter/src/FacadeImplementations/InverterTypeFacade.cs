/*
 * Serves inverter types to the UI. Each method reads domain inverter types from the inverter type
 * repository that the business facade supplies, and then either wraps them in presentation
 * adapters looked up by managed id or returns a filtered index. Adapter lookups go through the
 * presentation adapter repository, and single lookups use its IPresentationAdapterSource side
 * without auto commit. The index filter comes from the current project when there is one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Business;
using RENMENO.EvbeZa.Business.Repositories;
using RENMENO.EvbeZa.Domain.Utilities;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.PresentationAdapter.Facades;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace RENMENO.EvbeZa.PresentationAdapter.FacadeImplementations
{
       /// <summary>
    /// Implementation of the <see cref="IInverterTypeFacade"/>.
    /// </summary>
    public class InverterTypeFacade : AbstractUIFacade, IInverterTypeFacade
    {
        #region Constructors

        public InverterTypeFacade(IBusinessFacade businessAccess, IPresentationAdapterRepository presentationAdapterFactory) : base(businessAccess, presentationAdapterFactory)
        {
        }

        #endregion

        #region IInverterTypeFacade Members

        
        public IList<InverterTypePresentationAdapter> GetInverterTypes()
        {
            var domainInverterTypes = BusinessFacade.GetRepository<IInverterTypeRepository>().GetInverterTypes();
            // Only the managed ids of the domain types are handed to CreateList, in the order the
            // repository returned them; the adapters are built from those ids.
            IList<InverterTypePresentationAdapter> presAdapters = PresentationAdapterFactory.CreateList<InverterTypePresentationAdapter>(domainInverterTypes.Select(i=>i.ManagedId.Value).ToArray());
            return presAdapters;
        }

        public InverterTypePresentationAdapter GetInverterType(int inverterTypeId)
        {
            var domainInverterType = BusinessFacade.GetRepository<IInverterTypeRepository>().GetInverterType(inverterTypeId);
            // The cast requires the repository to also implement IPresentationAdapterSource,
            // otherwise it throws InvalidCastException. The domain entity is looked up only to get
            // its managed id.
            return ((IPresentationAdapterSource)PresentationAdapterFactory).GetAdapterNoAutoCommit<InverterTypePresentationAdapter>(domainInverterType.ManagedId.Value);
        }

        /// <summary>
        /// Skips the domain repository: the caller already holds the managed id, so the adapter
        /// comes straight from the adapter source.
        /// </summary>
        public InverterTypePresentationAdapter GetInverterTypeManagedId(long managedId)
        {
            return ((IPresentationAdapterSource)PresentationAdapterFactory).GetAdapterNoAutoCommit<InverterTypePresentationAdapter>(managedId);
        }

        /// <summary>
        /// Filters by the project's filter settings, country and grid code. Without a project,
        /// default filter settings, a null country and GridCode.None are used. With a project
        /// but no power grid, the grid code stays Unknown.
        /// </summary>
        public IList<Tuple<int, string>> GetInverterTypeIndex()
        {
             
            // Each default is overwritten only on the project path below, so in the no-project
            // case the repository still receives a non-null filter settings object.
            IInverterTypeFilterSettings filterSetting = new InverterTypeFilterSettings();
            Country country = null;
            GridCode gridCode = GridCode.None;
            Project project = BusinessFacade.ProjectAccess.GetProject();

            if (project != null)
            {
                filterSetting = project.InvFilterSettings;
                country = BusinessFacade.ProjectAccess.GetProject().Country;
                if (project.PowerGrid != null)
                {
                    gridCode = project.PowerGrid.GridCode;
                }
            }

            return BusinessFacade.GetRepository<IInverterTypeRepository>().GetInverterTypeIndex(filterSetting, country, gridCode);
        }
        #endregion
    }
}
