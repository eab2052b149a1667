/*
 * Presents a project's DC and AC1 cable losses as two matrix grid sources. The constructor creates
 * one builder per side, subscribes to its property changes and starts it. Whenever a builder
 * reports a new MatrixGridSource, the matching public property is replaced and raises its own
 * change notification for the view. Dispose unsubscribes and disposes both builders before the
 * base cleanup runs.
 */
using System.ComponentModel;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using BraveVex.UserControls.MatrixGrid;
using BraveVex.Workbench.SpecialComponents.CableLossesMatrix;

namespace BraveVex.Workbench.SpecialComponents
{
    /// <summary>
    /// Shows the project's DC and AC1 cable losses as two matrices, rebuilt on every project change.
    /// </summary>
    public class CableLosses : WorkbenchModel<ProjectPresentationAdapter>
    {
        private DcMatrixBuilder _dcMatrixBuilder;
        private Ac1MatrixBuilder _ac1MatrixBuilder;
        private IMatrixGridSource dcMatrixGridSource;
        private IMatrixGridSource ac1MatrixGridSource;

        public IMatrixGridSource DcMatrixGridSource
        {
            get { return dcMatrixGridSource; }
            set
            {
                dcMatrixGridSource = value;
                OnPropertyChanged(() => DcMatrixGridSource);
            }
        }

        public IMatrixGridSource Ac1MatrixGridSource
        {
            get { return ac1MatrixGridSource; }
            set
            {
                ac1MatrixGridSource = value;
                OnPropertyChanged(() => Ac1MatrixGridSource);
            }
        }

        public CableLosses(ProjectPresentationAdapter model, IWorkbenchModel parent)
            : base(model, parent)
        {
            // The handler is attached before Start, so a grid source published while starting
            // already reaches OnMatrixChanged.
            _dcMatrixBuilder = new DcMatrixBuilder(Model);
            _dcMatrixBuilder.PropertyChanged += OnMatrixChanged;
            _dcMatrixBuilder.Start();

            _ac1MatrixBuilder = new Ac1MatrixBuilder(Model);
            _ac1MatrixBuilder.PropertyChanged += OnMatrixChanged;
            _ac1MatrixBuilder.Start();
        }

        void OnMatrixChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other builder properties are ignored. Any sender that is not the DC builder is
            // treated as the AC1 builder.
            if (e.PropertyName != "MatrixGridSource")
                return;
            if (sender == _dcMatrixBuilder)
                DcMatrixGridSource = _dcMatrixBuilder.MatrixGridSource;
            else
                Ac1MatrixGridSource = _ac1MatrixBuilder.MatrixGridSource;
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // The handlers are removed before each builder is disposed, so the builders no
                // longer hold a reference to this model.
                _dcMatrixBuilder.PropertyChanged -= OnMatrixChanged;
                _dcMatrixBuilder.Dispose();
                _ac1MatrixBuilder.PropertyChanged -= OnMatrixChanged;
                _ac1MatrixBuilder.Dispose();
            }
            base.Dispose(isDisposing);
        }
    }
}
