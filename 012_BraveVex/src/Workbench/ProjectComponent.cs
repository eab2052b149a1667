/*
 * Generic workbench tree node that wraps a presentation adapter, exposes expand and selection
 * state for the view, and records which kind of entity it wraps. When a node becomes selected, the
 * selection is propagated through the workbench before the property change notification goes out.
 * Derived nodes can compute a numbered name for a copied entity from the names of the other
 * entities in the model tree.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace BraveVex.Workbench
{
    public class ProjectComponent<T> : WorkbenchModel<T> where T : class, IManagedEntityPresentationAdapter
    {
        /* Declaration */

        #region IsExpanded

        private bool isExpanded = false;
        /// <summary>
        /// The constructor sets this to true, so new nodes start expanded.
        /// </summary>
        public bool IsExpanded
        {
            get { return this.isExpanded; }
            set
            {
                this.isExpanded = value;
                this.OnPropertyChanged(() => IsExpanded);
            }
        }

        #endregion IsExpanded

        #region IsSelected

        private bool isSelected = false;
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                this.isSelected = value;
                this.OnPropertyChanged(() => IsSelected);
            }
        }

        #endregion IsSelected

        #region Type

        public EntityType Type { get; private set; }

        #endregion Type

        /* Constructor */

        public ProjectComponent(T model, IWorkbenchModel parent) : base(model, parent)
        {
            // The checks run one after another with no early return. An adapter that matches none
            // of them leaves Type at its default value.
            if (this.Model is ProjectPresentationAdapter)
            {
                this.Type = EntityType.Project;
            }
            if (this.Model is SubprojectPresentationAdapter)
            {
                this.Type = EntityType.Subproject;
            }
            if (this.Model is GeneratorPresentationAdapter)
            {
                this.Type = EntityType.Generator;
            }
            if (this.Model is SubinstallationPresentationAdapter)
            {
                this.Type = EntityType.Subinstallation;
            }
            this.IsExpanded = true;
        }

        /* Methods */

        protected string GetAdjustedName<TMember>(TMember projectItem, Func<TMember, String> nameExpression) where TMember : IManagedEntityPresentationAdapter
        {
            // The match is a substring test, so a base name "Sub" also collects names such as
            // "Subproject 2".
            var name = nameExpression(projectItem);
            var similarNames = new List<string>();
            // The visited node that is projectItem itself is skipped, so similarNames holds the
            // names of the other nodes that contain the base name.
            this.Model.Visit(x =>
            {
                if ((object)x == (object)projectItem)
                {
                    return;
                }
                // Nodes whose adapter is not a TMember are ignored, so only entities of the same
                // kind count toward the numbering.
                if (x is TMember && nameExpression((TMember)x).Contains(name))
                {
                    similarNames.Add(nameExpression((TMember)x));
                }
            });
            return StringTools.NumberSequentially(name, similarNames);
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            // Only a change to true is propagated; clearing the selection goes straight to the
            // base notification.
            if (propertyName == "IsSelected" && this.IsSelected)
            {
                this.PropagateSelectionChange(this);
            }
            base.OnPropertyChanged(propertyName);
        }
    }
}
