/*
 * Exposes a module manufacturer's values as bindable properties on top of the shared single-entity
 * adapter base: a Guid, an integer ID, a name and a user-defined flag. Each setter stores the new
 * value and then raises a change notification for its own property. The class adds no collections,
 * measured values or setup steps of its own.
 */
using System;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    /// <summary>
    /// Module manufacturer presentation adapter.
    /// </summary>
    public class ModuleManufacturerPresentationAdapter : AbstractSingleEntityPresentationAdapter<ModuleManufacturerPresentationAdapter>
    {
        /// <summary>
        /// Hands the managed id, release callback and adapter source straight to the base class and
        /// sets no state of its own.
        /// </summary>
        public ModuleManufacturerPresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory)
            : base(managedId, releaseCallback, factory)
        {
        }

        /// <summary>
        /// Answers false whenever the base class asks whether auto-commit may be overridden for
        /// this adapter.
        /// </summary>
        protected override bool IsAutoCommitOverridable()
        {
            return false;
        }

        /// <summary>
        /// Left empty, so nothing runs for this adapter beyond the base class setup.
        /// </summary>
        protected override void AdditionalInitialization()
        {
        }

        private Guid modulemanufacturerID;
        /// <summary>
        /// No old-versus-new comparison is made here or in the other setters, so assigning an equal
        /// value still raises the notification.
        /// </summary>
        public Guid ModuleManufacturerID
        {
            get
            {
                return this.modulemanufacturerID;
            }

            set
            {
                this.modulemanufacturerID = value;
                this.OnPropertyChanged(() => this.ModuleManufacturerID);
            }
        }

        private int iD;
        public int ID
        {
            get
            {
                return this.iD;
            }

            set
            {
                this.iD = value;
                this.OnPropertyChanged(() => this.ID);
            }
        }

        private string name;
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
                this.OnPropertyChanged(() => this.Name);
            }
        }

        private bool isUserDefined;
        public bool IsUserDefined
        {
            get
            {
                return this.isUserDefined;
            }

            set
            {
                this.isUserDefined = value;
                this.OnPropertyChanged(() => this.IsUserDefined);
            }
        }
    }
}
