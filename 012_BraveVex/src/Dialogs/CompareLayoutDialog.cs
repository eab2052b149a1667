using System;
using System.Linq;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.WpfCommon.Commands;
using BraveVex.UserControls.MatrixGrid;
using BraveVex.Dialogs.CompareLayout;
using BraveVex.Commands;
using System.Windows.Controls;
using System.Collections.Specialized;

namespace BraveVex.Dialogs
{
    /// <summary>
    /// Dialog model for the compare layout dialog.
    /// </summary>
    public class CompareLayoutDialog : ResizeableDialogModel
    {
        private ProjectPresentationAdapter _project;
        private SubprojectPresentationAdapter _comparedSubproject;
        private CompareLayoutMatrixBuilder _matrixBuilder;
        private IMatrixGridSource matrixGridSource;
        private bool hasVirtualSubprojects;
        private MatrixItem selectedMatrixItem;

        /// <summary>
        /// Gets the title for which the subprojects are compared.
        /// </summary>
        /// <value>The name of the comparison.</value>
        public string CompareName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the matrix grid source for the comparison grid.
        /// </summary>
        /// <value>The matrix grid source.</value>
        public IMatrixGridSource MatrixGridSource
        {
            get { return this.matrixGridSource; }
            private set
            {
                matrixGridSource = value;
                OnPropertyChanged(() => MatrixGridSource);
            }
        }

        /// <summary>
        /// Indicates if there are any virtual subprojects available in the project.
        /// </summary>
        /// <value><c>true</c> if any compare subprojects available; otherwise, <c>false</c>.</value>
        public bool HasVirtualSubprojects
        {
            get { return this.hasVirtualSubprojects; }
            private set
            {
                hasVirtualSubprojects = value;
                OnPropertyChanged(() => HasVirtualSubprojects);
            }
        }

        /// <summary>
        /// Gets or sets the selected matrix item.
        /// </summary>
        /// <value>The selected matrix item.</value>
        public MatrixItem SelectedMatrixItem
        {
            get { return this.selectedMatrixItem; }
            set
            {
                selectedMatrixItem = value;
                OnPropertyChanged(() => SelectedMatrixItem);
            }
        }    

        /// <summary>
        /// Initializes a new instance of the <see cref="CompareLayoutDialog"/> class.
        /// </summary>
        /// <param name="subproject">Current subproject</param>
        public CompareLayoutDialog(SubprojectPresentationAdapter subproject)
        {
            Initialize();

            _comparedSubproject = subproject;
            // The comparison name is set only for a subproject that has subinstallations, matching
            // the branch that builds a matrix around it.
            if(subproject != null && subproject.Subinstallations.Count > 0)
            {
                CompareName = subproject.Name;
            }
            BuildComparisonMatrix();

            InitialHeight = 550;
            InitialWidth = 800;
            MinHeight = 400;
            MinWidth = 600;
        }

        private void Initialize()
        {            
            _project = BusinessAccess.ProjectFacade.GetProject();
            // Subscribed here and removed in Dispose, so this dialog must be disposed to stop
            // receiving collection changes.
            _project.Subprojects.CollectionChanged += OnSubprojectsChanged;
            _matrixBuilder = new CompareLayoutMatrixBuilder(_project);
            Title = Translator.TranslateString("dlgAuslegungVerglText");
            HasVirtualSubprojects = _project.Subprojects.Any(x => x.IsVirtual == true);
        }

        private void BuildComparisonMatrix()
        {
            // Without a subproject that has subinstallations the matrix is built from the project
            // alone, with no compared layout.
            if (_comparedSubproject != null && _comparedSubproject.Subinstallations.Count > 0)
            {
                MatrixGridSource = _matrixBuilder.BuildMatrixData(_comparedSubproject);
            }
            else
            {
                MatrixGridSource = _matrixBuilder.BuildMatrixData();
            }
        }

        /// <summary>
        /// Overrides the base method to set the commands of the dialog
        /// </summary>
        /// <param name="commandHandler">The command handler.</param>
        protected override void SetCommands(ICommandHandler commandHandler)
        {
            // Only virtual subprojects can be deleted from the grid, so the compared real
            // subproject can never be removed here.
            commandHandler.Register<SubprojectPresentationAdapter>(ProjectCommands.DeleteSubproject,
                                                                  x => x.IsVirtual == true,
                                                                  DeleteSubproject);

            commandHandler.Register<InverterTypePresentationAdapter>(SubinstallationCommands.ShowInverterInfoDialog,
                                                                     x => x != null,
                                                                    ShowInverterInfoDialog);

            base.SetCommands(commandHandler);
        }

        private void ShowInverterInfoDialog(InverterTypePresentationAdapter inverterType)
        {
            new InverterInfoDialog(inverterType).RunOnce();
        }
        
        private void DeleteSubproject(SubprojectPresentationAdapter subproject)
        {
            BusinessAccess.ProjectOperations.RemoveSubproject(subproject.ManagedEntityId);
        }
        
        /// <summary>
        /// Called when the view checks the input before the dialog is stopped.
        /// </summary>
        /// <returns>True if the input is valid; otherwise, False.</returns>
        protected override bool OnInputValidated()
        {
            var selectedItem = SelectedMatrixItem as CompareMatrixItem;
            // Confirmation is blocked until a compare cell with a subproject is selected; header
            // cells or empty cells keep the dialog open.
            if ( selectedItem != null && selectedItem.Subproject != null && _comparedSubproject != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called when the dialog is confirmed.
        /// </summary>
        protected override void OnDialogConfirmed()
        {          
            // The cast cannot fail here because OnInputValidated only passes when the selected
            // item is a CompareMatrixItem with a subproject and a compared subproject exists.
            var selectedSubproject = ((CompareMatrixItem)SelectedMatrixItem).Subproject;
            // Closing comes before the swap so the dialog is gone before the project changes, and
            // the swap only runs if the user accepts the replace query.
            Action dialogQuery = delegate()
            {
                OnCloseRequested();
                BusinessAccess.ProjectOperations.SwapVirtualSubproject(_comparedSubproject, selectedSubproject);
            }; 

            // With no subinstallations there is no existing layout to lose, so the alternative is
            // applied directly instead of swapped and no confirmation is asked.
            if(_comparedSubproject.Subinstallations.Count == 0)
            {
                //Closes the dialog without sending a query to the user.
                OnCloseRequested();
                BusinessAccess.ProjectOperations.ApplyVirtualSubproject(_comparedSubproject, selectedSubproject);
                return;
            }

            //Ask for replace layout 
            BusinessAccess.MessageDispatcher.TriggerUserDecision((TranslationKey)"Check_ReplaceDesign", dialogQuery, false, false);
        }

        private void OnSubprojectsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add or removal of subprojects, including deletes from this dialog, recomputes
            // the flag; the grid is rebuilt only while alternatives remain, otherwise the old
            // source is kept.
            HasVirtualSubprojects = _project.Subprojects.Any(x => x.IsVirtual == true);
            if (HasVirtualSubprojects == true)
            {
                BuildComparisonMatrix();
            }
            // The selection is cleared in every case because the previous item may belong to a
            // removed subproject or a replaced grid.
            SelectedMatrixItem = null;
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Unsubscribing releases the project's reference to this dialog; without it the
                // handler would keep firing after the dialog closes.
                _project.Subprojects.CollectionChanged -= OnSubprojectsChanged;
            }
            base.Dispose(isDisposing);
        }
    }
}
