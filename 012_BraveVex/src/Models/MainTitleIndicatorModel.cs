/*
 * Builds the main window title from the current project's name and the facade's dirty flag, and
 * publishes it through ProjectTitle change notifications. The title is recomputed when Project is
 * set, when the facade raises ProjectDirtyStateChanged, and when the project reports a change to
 * its Name property. Dispose detaches both subscriptions so the model stops reacting to either
 * source.
 */
using System;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.PresentationAdapter.Facades;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace BraveVex.Models
{
    public class MainTitleIndicatorModel : AbstractChangeNotifying, IDisposable
    {
        private IProjectFacade projectFacade;
        private ProjectPresentationAdapter project;
        private string projectTitle;

        #region public properties

        public ProjectPresentationAdapter Project
        {
            get { return project; }
            set
            {
                // SetProject moves the Name subscription from the old project to the new one
                // before the title is recomputed, so events from a replaced project no longer
                // change the title.
                SetProject(value);
                OnPropertyChanged(() => Project);
                SetProjectTitle();
            }
        }

        public string ProjectTitle
        {
            get { return projectTitle; }
            private set
            {
                projectTitle = value;
                OnPropertyChanged(() => ProjectTitle);
            }
        }

        #endregion public properties

        #region construction
        public MainTitleIndicatorModel(IProjectFacade facade)
        {
            projectFacade = facade;

            facade.ProjectDirtyStateChanged += SetProjectTitle;

            // Project is still null at this point, so the first title is the fixed prefix alone.
            SetProjectTitle();
        }
        #endregion construction

        #region private methods
        private void SetProject(ProjectPresentationAdapter project)
        {
            if (this.project != null)
                this.project.PropertyChanged -= OnProjectPropertyChanged;

            this.project = project;

            if (project != null)
                project.PropertyChanged += OnProjectPropertyChanged;
        }

        private void SetProjectTitle()
        {
            if (project != null && !string.IsNullOrEmpty(project.Name))
            {
                // Example: a project named Roof with unsaved changes yields the prefix, " - Roof"
                // and a trailing asterisk; a null project or an empty name yields the prefix
                // alone.
                string title = projectFacade.IsProjectDirty ? "Sunny Design - {0}*" : "Sunny Design - {0}";
                ProjectTitle = string.Format(title, Project.Name);
            }
            else
                ProjectTitle = "Sunny Design";

        }
        #endregion private methods

        #region event handling

        private void OnProjectPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
                SetProjectTitle();

        }

        #endregion event handling


        #region IDisposable members

        public void Dispose()
        {
            projectFacade.ProjectDirtyStateChanged -= SetProjectTitle;
            if (project != null)
                project.PropertyChanged -= OnProjectPropertyChanged;
            project = null;
        }

        #endregion IDisposable members
    }
}
