/*
 * Backs a dialog for editing a module type. The constructor loads the manufacturer index,
 * materials and translated grounding labels, then builds a table of formulas keyed by model
 * property name and derives the absolute tolerances. Each model property change either recomputes
 * EtaMod or runs the formula keyed by that property, which writes its target property by
 * reflection. The _fieldChanging marker stops a write from running its reverse formula. Confirming
 * commits and validates the model, requires a manufacturer, resolves or creates it by name, then
 * stores the module type.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Common.Reflection;
using RENMENO.EvbeZa.Domain.ObjectIndices;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Validation;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using BraveVex.ApplicationState;
using BraveVex.ErrorModels;

#endregion

namespace BraveVex.Dialogs
{
  public class EditModuleTypeDialog
    : DialogModel<ModuleTypePresentationAdapter>
  {
    #region Fields

    private string selectedManufacturer;

    private ModuleTypeErrorModel errorModel;

    private bool hasErrors;

    #endregion

    #region Default constructors

    public EditModuleTypeDialog( ModuleTypePresentationAdapter model )
      : base( model )
    {
      ErrorModel = new ModuleTypeErrorModel();
      // Trailing '*' is trimmed so keys compare equal to SelectedManufacturer; two names that
      // match after trimming make ToDictionary throw.
      this.ModuleManufacturers = BusinessAccess.ModuleFacade.GetModuleManufacturerIndex()
        .ToDictionary( x => x.Name.TrimEnd( '*' ), x => x.ID );

      // SelectedManufacturer is preset only when the model already references a manufacturer;
      // otherwise it stays null until the user picks or types one.
      if( !GuidTools.IsEmpty( base.Model.ModuleManufacturerID ) )
      {
        var guid = base.Model.ModuleManufacturerID;
        ModuleManufacturerPresentationAdapter m = BusinessAccess.ModuleFacade.GetModuleManufacturer( guid );
        this.SelectedManufacturer = m.Name.TrimEnd( '*' );
      }

      this.Material = BusinessAccess.ModuleFacade.GetMaterial();

      this.Groundings = Enum.GetValues( typeof( Grounding ) )
        .OfType<Grounding>()
        .ToDictionary( x => x, x => Translator.TranslateObject( x ) );

      // The formula table must exist before CalculateInitialValues reads its keys.
      InitializeCalculations();
      CalculateInitialValues();

      Title = Translator.TranslateString( "dlgModInfoText" );
    }

    #endregion

    #region Methods

    private void InitializeCalculations()
    {
      // Each key is the property whose change triggers the formula; the expression names the
      // property written. With ToleranceModU0abs = 1.2 and UMod0 = 40, ToleranceModU0 becomes 1.2
      // / 40 * 100 = 3, and the reverse gives 40 / 100 * 3 = 1.2. With UModMPP = 30 and
      // TempModUMPPrel = -0.4, TempModUMPP becomes 0.3 * -0.4 * 1000 = -120. The UModMPP, UMod0
      // and IModSC entries recompute the absolute temperature coefficient when the base value
      // changes.
      calculations =
        new Dictionary<string, ICalculation>
          {
            {
              "ToleranceModU0abs",
              Calculation.Create( base.Model, x => x.ToleranceModU0,
                                  x => ( x.ToleranceModU0abs ?? 0 ) / x.UMod0 * 100 )
            },
            {
              "ToleranceModUMPPabs",
              Calculation.Create( base.Model, x => x.ToleranceModUMPP,
                                  x => ( x.ToleranceModUMPPabs ?? 0 ) / x.UModMPP * 100 )
            },
            { "ToleranceModIMPPabs",
                Calculation.Create( base.Model, x => x.ToleranceModIMPP,
                                  x => ( x.ToleranceModIMPPabs ?? 0 ) / x.IModMPP * 100 )
            },
            {
              "ToleranceModISCabs",
              Calculation.Create( base.Model, x => x.ToleranceModISC,
                                  x => ( x.ToleranceModISCabs ?? 0 ) / x.IModSC * 100 )
            },
            {
              "ToleranceModU0",
              Calculation.Create( base.Model, x => x.ToleranceModU0abs,
                                  x => ( x.UMod0 / 100 ) * ( x.ToleranceModU0 ?? 0 ) )
            },
            {
              "ToleranceModUMPP",
              Calculation.Create( base.Model, x => x.ToleranceModUMPPabs,
                                  x => ( x.UModMPP / 100 ) * ( x.ToleranceModUMPP ?? 0 ) )
            },
            {
              "ToleranceModIMPP",
              Calculation.Create( base.Model, x => x.ToleranceModIMPPabs,
                                  x => ( x.IModMPP / 100 ) * ( x.ToleranceModIMPP ?? 0 ) )
            },
            {
              "ToleranceModISC",
              Calculation.Create( base.Model, x => x.ToleranceModISCabs,
                                  x => ( x.IModSC / 100 ) * ( x.ToleranceModISC ?? 0 ) )
            },
            {
              "TempModUMPPrel",
              Calculation.Create( base.Model, x => x.TempModUMPP,
                                  x => ( x.UModMPP / 100 ) * ( x.TempModUMPPrel ?? 0 ) * 1000 )
            },
            {
              "TempModUMPP",
              Calculation.Create( base.Model, x => x.TempModUMPPrel,
                                  x => ( x.TempModUMPP ?? 0 ) / 1000 / x.UModMPP * 100 )
            },
            {
              "TempModU0rel",
              Calculation.Create( base.Model, x => x.TempModU0,
                                  x => ( x.UMod0 / 100 ) * x.TempModU0rel * 1000 )
            },
            {
              "TempModU0",
              Calculation.Create( base.Model, x => x.TempModU0rel,
                                  x => ( x.TempModU0 / 1000 ) / x.UMod0 * 100 )
            },
            {
              "TempModISCrel",
              Calculation.Create( base.Model, x => x.TempModISC,
                                  x => ( x.IModSC / 100 ) * ( x.TempModISCrel ?? 0 ) * 1000 )
            },
            {
              "TempModISC",
              Calculation.Create( base.Model, x => x.TempModISCrel,
                                  x => ( x.TempModISC ?? 0 ) / 1000 / x.IModSC * 100 )
            },
            {
              "UModMPP",
              Calculation.Create( base.Model, x => x.TempModUMPP,
                                  x => ( x.UModMPP / 100 ) * ( x.TempModUMPPrel ?? 0 ) * 1000 )
            },
            {
              "UMod0",
              Calculation.Create( base.Model, x => x.TempModU0,
                                  x => ( x.UMod0 / 100 ) * x.TempModU0rel * 1000 )
            },
            {
              "IModSC",
              Calculation.Create( base.Model, x => x.TempModISC,
                                  x => ( x.IModSC / 100 ) * ( x.TempModISCrel ?? 0 ) * 1000 )
            }
          };
    }

    private void CalculateInitialValues()
    {
      // The keys matched here are the four percent tolerances, whose formulas write the absolute
      // values, so the absolutes are derived from the stored percentages when the dialog opens.
      IEnumerable<string> initialCalculations =
        calculations.Keys.Where( x => x.Contains( "Tolerance" ) && !x.Contains( "abs" ) );

      foreach( string valueName in initialCalculations )
      {
        CalculateDependency( valueName );
      }
    }

    protected override void OnDialogConfirmed()
    {
      // Validation
      var result = base.Model.Commit();
      // Commit's validation messages go into ErrorModel; the manufacturer is checked separately
      // because it is held on the dialog, not on the model.
      ValidationConverter.Convert( result, ErrorModel );
      if( SelectedManufacturer.IsNullOrEmpty() )
      {
        string message = "Bitte Hersteller angeben, oder auswählen";
        ErrorModel.ModuleManufacturer = new ValidationMessage( "ModuleManufacturer", message, ValidationMessageType.ERROR );
      }

      // Checking for errors
      if( !result.HasErrors && ErrorModel.ModuleManufacturer == null )
      {
        // Clears any error flag left by an earlier failed confirm.
        HasErrors = false;

        using( MouseStateIndicator.Wait )
        {
          // A name not in the index is taken as a new manufacturer, and the ID returned by
          // NewModuleManufacturer is assigned.
          if( !this.ModuleManufacturers.ContainsKey( SelectedManufacturer ) )
          {
            base.Model.ModuleManufacturerID =
              BusinessAccess.ModuleFacade.NewModuleManufacturer( SelectedManufacturer );
          }
          else
          {
            base.Model.ModuleManufacturerID = this.ModuleManufacturers[SelectedManufacturer];
          }

          base.Model.Manufacturer = SelectedManufacturer;
          // Commits again after the manufacturer fields are set, before the model is stored.
          base.Model.Commit();
          // The ID returned by the store is written back to the model.
          base.Model.ModuleTypeID = BusinessAccess.ModuleFacade.StoreModuleType( base.Model );
        }

        // Base handling runs only on success; on failure HasErrors is raised instead.
        base.OnDialogConfirmed();
      }
      else
      {
        HasErrors = true;
      }
    }

    protected override void OnModelPropertyChanged( string propertyName )
    {
      switch( propertyName )
      {
      case "PModMPP":
      case "ModuleLength":
      case "ModuleWidth":
        {
          if( _fieldChanging != "EtaMod" )
          {
            this._fieldChanging = propertyName;
            // The value is rounded to 5 decimals. With PModMPP = 250, ModuleLength = 1650 and
            // ModuleWidth = 990, it is 25000000 / 1633500, which rounds to 15.30456.
            base.Model.EtaMod = Math.Round
              ( base.Model.PModMPP * 100000
              / ( base.Model.ModuleLength * base.Model.ModuleWidth ), 5 );
            this._fieldChanging = String.Empty;
          }
        }
        break;

      default:
        {
          this.CalculateDependency( propertyName );
          break;
        }
      }
    }

    private void CalculateDependency( string valueName )
    {
      // A formula is skipped when its target is the property currently being changed. For example,
      // a change to ToleranceModU0abs writes ToleranceModU0 with _fieldChanging set to
      // "ToleranceModU0abs". If that write reports back as a change, the ToleranceModU0 entry
      // targets ToleranceModU0abs, so it stops instead of writing back.
      if( calculations.ContainsKey( valueName ) && this._fieldChanging != calculations[valueName].Target )
      {
        this._fieldChanging = valueName;
        calculations[valueName].Calculate();
        // Resetting to empty lets the next user edit trigger formulas again.
        this._fieldChanging = String.Empty;
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Holds the name of the property whose formula or EtaMod update is running, and is empty
    /// otherwise.
    /// </summary>
    private string _fieldChanging
    { get; set; }

    /// <summary>
    /// Maps trimmed manufacturer names to IDs; OnDialogConfirmed uses it to decide between an
    /// existing and a new manufacturer.
    /// </summary>
    public IDictionary<string, Guid> ModuleManufacturers
    { get; private set; }

    /// <summary>
    /// May hold a typed name that is not in ModuleManufacturers.
    /// </summary>
    public string SelectedManufacturer
    {
      get { return this.selectedManufacturer; }
      set
      {
        selectedManufacturer = value;
        this.OnPropertyChanged( () => this.SelectedManufacturer );
      }
    }

    public IDictionary<int, string> Material
    { get; private set; }

    public IDictionary<Grounding, string> Groundings
    { get; private set; }

    public ModuleTypeErrorModel ErrorModel
    {
      get { return errorModel; }
      set { errorModel = value; OnPropertyChanged( () => ErrorModel ); }
    }

    public bool HasErrors
    {
      get { return hasErrors; }
      set { hasErrors = value; OnPropertyChanged( () => HasErrors ); }
    }

    #endregion

    #region IDisposable and AbstractBusinessObject Members

    /// <summary>
    /// On managed disposal the formula table is emptied, releasing the closures that hold the
    /// model.
    /// </summary>
    protected override void Dispose( bool isDisposing )
    {
      if( isDisposing )
      {
        calculations.Clear();
      }

      base.Dispose( isDisposing );
    }

    #endregion

    #region Nested types

    /// <summary>
    /// Binds one model instance, a target property name resolved from an expression, and a formula
    /// evaluated against that instance.
    /// </summary>
    internal class Calculation<T, TValue> : ICalculation
    {
      #region Fields

      private T entity;

      private PropertyInfo propertyInfo;

      private Func<T, TValue> calculate;

      #endregion

      #region Default constructors

      public Calculation( T entity, System.Linq.Expressions.Expression<Func<T, TValue>> property,
                          Func<T, TValue> calculation )
      {
        this.entity = entity;
        this.Target = ReflectionHelper.ResolveMember( property );
        this.calculate = calculation;
      }

      #endregion

      #region ICalculation Members

      public string Target
      { get; private set; }

      public void Calculate()
      {
        if( propertyInfo == null )
        {
          // The PropertyInfo is looked up by name once, on the first Calculate, and cached.
          propertyInfo = typeof( T ).GetProperty( Target );
        }

        TValue value = calculate( entity );
        // An infinite result, such as a division by a zero base value, is replaced by the default
        // value, so no infinity is stored.
        if( Double.IsInfinity( Convert.ToDouble( value ) ) )
        {
          propertyInfo.SetValue( entity, default( TValue ), null );
        }
        else
        {
          propertyInfo.SetValue( entity, value, null );
        }
      }

      #endregion
    }

    /// <summary>
    /// Lets one dictionary hold formulas of different generic value types.
    /// </summary>
    internal interface ICalculation
    {
      #region Properties

      string Target { get; }

      #endregion

      #region Methods

      void Calculate();

      #endregion
    }

    internal static class Calculation
    {
      #region Static methods

      /// <summary>
      /// Lets the generic arguments be inferred from the model and the lambdas, so callers need not
      /// write them out.
      /// </summary>
      public static Calculation<T, TValue> Create<T, TValue>( T entity,
                                                              System.Linq.Expressions.Expression<Func<T, TValue>
                                                                > property,
                                                              Func<T, TValue> calculation )
      {
        return new Calculation<T, TValue>( entity, property, calculation );
      }

      #endregion
    }

    #endregion Nested types

    #region Additional Declarations

    /// <summary>
    /// Filled in the constructor and cleared in Dispose; keys are model property names.
    /// </summary>
    private IDictionary<string, ICalculation> calculations;

    #endregion Additional Declarations
  }
}
