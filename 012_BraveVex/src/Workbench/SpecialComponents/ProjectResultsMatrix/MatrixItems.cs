/*
 * Defines the cell types of a project results matrix, each an ExtendedMatrixItem subclass that
 * only fixes what its constructor takes and stores it as Value. Row headers are pinned to column 0
 * and column headers to row 0. Every class overrides Clone to rebuild its own concrete type,
 * casting Value back to the constructor's parameter type, then calls Copy so spans, flags and
 * bound selection states carry over. Without the override a clone would fall back to the base
 * type.
 */
using System.Windows;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.PresentationAdapter.ResultValues;
using BraveVex.UserControls.MatrixGrid;

namespace BraveVex.Workbench.SpecialComponents.ProjectResultsMatrix
{
    /// <summary>
    /// Adds no members; it differs from its base only in its concrete type, which its Clone keeps.
    /// </summary>
    public class ExtendedMatrixItemWithLeftBorder : ExtendedMatrixItem
    {
        public ExtendedMatrixItemWithLeftBorder(int row, int col, object item)
            : base(row, col, item)
        {
        }

        public override object Clone()
        {
            ExtendedMatrixItemWithLeftBorder m = new ExtendedMatrixItemWithLeftBorder(GridRow, GridColumn, Value);
            m.Copy(this);

            return m;
        }
    }

    /// <summary>
    /// Stellt einen Zeilenkopf für ein Projekt dar.
    /// </summary>
    public class RowHeaderProjectItem : ExtendedMatrixItem
    {
        /// <summary>
        /// The project adapter becomes Value, and the column is always 0.
        /// </summary>
        public RowHeaderProjectItem(int row, ProjectPresentationAdapter project)
          : base(row, 0, project)
        {
        }

        public override object Clone()
        {
            // Value is cast back to the project adapter; if it was replaced by another type after
            // construction this cast throws, while null passes through.
            RowHeaderProjectItem m = new RowHeaderProjectItem(GridRow, (ProjectPresentationAdapter)Value);
            m.Copy(this);

            return m;
        }
    }

    /// <summary>
    /// Stellt einen Zeilenkopf für ein Teilprojekt dar.
    /// </summary>
    public class RowHeaderSubprojectItem : ExtendedMatrixItem
    {
        /// <summary>
        /// Same pattern as the project header, with a subproject adapter in column 0.
        /// </summary>
        public RowHeaderSubprojectItem(int row, SubprojectPresentationAdapter subproject)
          : base(row, 0, subproject)
        {
        }

        public override object Clone()
        {
            RowHeaderSubprojectItem m = new RowHeaderSubprojectItem(GridRow, (SubprojectPresentationAdapter)Value);
            m.Copy(this);

            return m;
        }
    }

    public class RowHeaderSubinstallationItem : ExtendedMatrixItem
    {
        /// <summary>
        /// Column 0 again, holding a subinstallation adapter as Value.
        /// </summary>
        public RowHeaderSubinstallationItem(int row, SubinstallationPresentationAdapter subinstallation)
            : base(row, 0, subinstallation)
        {
        }

        public override object Clone()
        {
            RowHeaderSubinstallationItem m = new RowHeaderSubinstallationItem(GridRow, (SubinstallationPresentationAdapter)Value);
            m.Copy(this);

            return m;
        }
    }

    /// <summary>
    /// Stellt einen Spaltenkopf für ein ResultField dar.
    /// </summary>
    public class ResultFieldHeaderItem : ExtendedMatrixItem
    {
        /// <summary>
        /// Only the column varies: row 0 is the header row, and the ResultIdentifier is Value.
        /// </summary>
        public ResultFieldHeaderItem(int col, ResultIdentifier resultIdentifier)
          : base(0, col, resultIdentifier)
        {
        }

        public override object Clone()
        {
            ResultFieldHeaderItem m = new ResultFieldHeaderItem(GridColumn, (ResultIdentifier)Value);
            m.Copy(this);

            return m;
        }
    }

    public class PhasesHeaderItem : ExtendedMatrixItem
    {
        /// <summary>
        /// Value is null, so Clone needs only the column to rebuild it.
        /// </summary>
        public PhasesHeaderItem(int col)
            : base(0, col, null)
        {
        }

        public override object Clone()
        {
            PhasesHeaderItem m = new PhasesHeaderItem(GridColumn);
            m.Copy(this);

            return m;
        }
    }

    public class EmptyHeaderItem : ExtendedMatrixItem
    {
        /// <summary>
        /// Same shape as PhasesHeaderItem, with row 0 and a null Value; only the type tells the two
        /// apart.
        /// </summary>
        public EmptyHeaderItem(int col)
            : base(0, col, null)
        {
        }

        public override object Clone()
        {
            EmptyHeaderItem m = new EmptyHeaderItem(GridColumn);
            m.Copy(this);

            return m;
        }
    }

    /// <summary>
    /// Enthält einen Text.
    /// </summary>
    public class TextItem : ExtendedMatrixItem
    {
        public TextItem(int row, int col, string text)
          : base(row, col, text)
        {
        }

        public override object Clone()
        {
            // Value must still be a string or null for this cast to succeed.
            TextItem m = new TextItem(GridRow, GridColumn, (string)Value);
            m.Copy(this);

            return m;
        }
    }

    /// <summary>
    /// Stellt einen Wert eines zu vergleichenden Feldes dar (z.B. AC-Leistung).
    /// </summary>
    public class MeasuredValueItem : ExtendedMatrixItem
    {
        public MeasuredValueItem(int row, int col, IValueContainer measuredValue)
          : base(row, col, measuredValue)
        {
        }

        public override object Clone()
        {
            // The clone receives the same value container object, cast back to IValueContainer.
            MeasuredValueItem m = new MeasuredValueItem(GridRow, GridColumn, (IValueContainer)Value);
            m.Copy(this);

            return m;
        }
    }

    /// <summary>
    /// Gibt den Summenwert der Wirkleistung je Phase der Parallelvariante an mit einem Warnsymbol falls die Unsymetrie zu groß ist.
    /// </summary>
    public class ImbalanceLoadWithWarningItem : ExtendedMatrixItem
    {
        /// <summary>
        /// Takes the adapter first, then row and column, unlike the base order of row, column,
        /// value; Clone passes its arguments in this same order.
        /// </summary>
        public ImbalanceLoadWithWarningItem(ProjectPresentationAdapter adapter, int row, int col)
            : base(row, col, adapter)
        {
        }

        public override object Clone()
        {
            var m = new ImbalanceLoadWithWarningItem((ProjectPresentationAdapter)Value, GridRow, GridColumn);
            m.Copy(this);

            return m;
        }
    }

    /// <summary>
    /// Diese Klasse ist der MatrixItem welches die Summennennleistung eines RENMENO-Wechselrichter für die Phasen mit einem einheitlichen Text repreasentiert.
    /// </summary>
    public class PhasesPowerDisplayItem : ExtendedMatrixItem
    {
        /// <summary>
        /// Accepts any managed-entity adapter, so Clone casts Value to the interface rather than to
        /// a concrete adapter.
        /// </summary>
        public PhasesPowerDisplayItem(IManagedEntityPresentationAdapter adapter, int row, int col)
            : base(row, col, adapter)
        {
        }

        public override object Clone()
        {
            var m = new PhasesPowerDisplayItem((IManagedEntityPresentationAdapter)Value, GridRow, GridColumn);
            m.Copy(this);
            return m;
        }
    }

    /// <summary>
    /// Diese Klasse ist der MatrixItem welches die Leistungsverteilung eines RENMENO-Wechselrichter für die Phasen mit einem einheitlichen Text repreasentiert.
    /// </summary>
    public class PhasesDistributionItem : ExtendedMatrixItem
    {
        /// <summary>
        /// Same constructor shape as PhasesPowerDisplayItem, but limited to subinstallation
        /// adapters.
        /// </summary>
        public PhasesDistributionItem(SubinstallationPresentationAdapter adapter, int row, int col)
            : base(row, col, adapter)
        {
        }

        public override object Clone()
        {
            var m = new PhasesDistributionItem((SubinstallationPresentationAdapter)Value, GridRow, GridColumn);
            m.Copy(this);
            return m;
        }
    }

    /// <summary>
    /// Diese Klasse ist der MatrixItem welches die Leistungsverteilung eines Tri-Power RENMENO-Wechselrichter für die Phasen mit einem einheitlichen Text repreasentiert.
    /// </summary>
    public class PhasesDistributionTriPowerItem : ExtendedMatrixItem
    {
        /// <summary>
        /// Identical in shape to PhasesDistributionItem; the separate type is what distinguishes
        /// the two cells.
        /// </summary>
        public PhasesDistributionTriPowerItem(SubinstallationPresentationAdapter adapter, int row, int col)
            : base(row, col, adapter)
        {
        }

        public override object Clone()
        {
            var m = new PhasesDistributionTriPowerItem((SubinstallationPresentationAdapter)Value, GridRow, GridColumn);
            m.Copy(this);
            return m;
        }
    }
}
