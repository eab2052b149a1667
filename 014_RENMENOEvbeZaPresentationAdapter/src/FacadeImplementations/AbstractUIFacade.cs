/*
 * Base for UI facades: it holds the business facade and the presentation adapter repository passed
 * in at construction, and gives both to subclasses as protected properties that only this
 * constructor sets.
 */
using RENMENO.EvbeZa.Business;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;

namespace RENMENO.EvbeZa.PresentationAdapter.FacadeImplementations
{
    #region Using Directives

    #endregion

    public abstract class AbstractUIFacade
    {
        #region Constructors

        /// <summary>
        /// Arguments are stored as given; subclasses such as InverterTypeFacade pass theirs
        /// straight through.
        /// </summary>
        public AbstractUIFacade(IBusinessFacade businessFacade, IPresentationAdapterRepository presentationAdapterFactory)
        {
            BusinessFacade = businessFacade;
            PresentationAdapterFactory = presentationAdapterFactory;
        }

        #endregion

        #region Properties

        protected IBusinessFacade BusinessFacade { get; private set; }

        protected IPresentationAdapterRepository PresentationAdapterFactory { get; private set; }

        #endregion
    }
}
