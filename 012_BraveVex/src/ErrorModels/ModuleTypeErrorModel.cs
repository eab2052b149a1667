namespace BraveVex.ErrorModels
{
  using RENMENO.EvbeZa.Domain.Validation;

  /// <summary>
  /// Represents the error model.
  /// </summary>
  public class ModuleTypeErrorModel : AbstractErrorModel
  {
    /// <summary>
    /// The error for module manufacturer.
    /// </summary>
    private ValidationMessage moduleManufacturer;

    /// <summary>
    /// The error for name.
    /// </summary>
    private ValidationMessage name;

    /// <summary>
    /// The error for cell technology.
    /// </summary>
    private ValidationMessage cellTechnologyID;

    /// <summary>
    /// The error for maximum power point.
    /// </summary>
    private ValidationMessage pModMPP;

    /// <summary>
    /// The error for voltage at maximum power point.
    /// </summary>
    private ValidationMessage uModMPP;

    /// <summary>
    /// The error for the current at maximum power point.
    /// </summary>
    private ValidationMessage iModMPP;

    /// <summary>
    /// The error for the uOC cell.
    /// </summary>
    private ValidationMessage uMod0;

    /// <summary>
    /// The error for the short circuit cell.
    /// </summary>
    private ValidationMessage iModSC;

    /// <summary>
    /// The error for the maximum voltage.
    /// </summary>
    private ValidationMessage uModMax;

    /// <summary>
    /// The error for module length.
    /// </summary>
    private ValidationMessage moduleLength;

    /// <summary>
    /// The error for module width.
    /// </summary>
    private ValidationMessage moduleWidth;

    /// <summary>
    /// The error for the relative temperature error for voltage at maximum power point.
    /// </summary>
    private ValidationMessage tempModUMPPrel;

    /// <summary>
    /// The error for the temperature error for voltage at maximum power point.
    /// </summary>
    private ValidationMessage tempModUMPP;

    /// <summary>
    /// The error for the relative temperature error for the uOC cell.
    /// </summary>
    private ValidationMessage tempModU0rel;

    /// <summary>
    /// The error for the temperature error for the uOC cell.
    /// </summary>
    private ValidationMessage tempModU0;

    /// <summary>
    /// The error for the relative temperature error for the short circuit cell.
    /// </summary>
    private ValidationMessage tempModISCrel;

    /// <summary>
    /// The error for the temperature error for the short circuit cell.
    /// </summary>
    private ValidationMessage tempModISC;

    /// <summary>
    /// Gets or sets the error for module manufacturer.
    /// </summary>
    /// <value>
    /// The error for module manufacturer.
    /// </value>
    public ValidationMessage ModuleManufacturer
    {
      get
      {
        // Holds the current message for this field; it may be null, which the getter returns as
        // is.
        return this.moduleManufacturer;
      }

      set
      {
        // The notice is raised on every assignment, even when the same message is set again.
        this.moduleManufacturer = value;
        this.OnPropertyChanged(() => this.ModuleManufacturer);
      }
    }

    /// <summary>
    /// Gets or sets the error for name.
    /// </summary>
    /// <value>
    /// The error for name.
    /// </value>
    public ValidationMessage Name
    {
      get
      {
        return this.name;
      }

      set
      {
        // The notice is raised on every assignment, without an equality check.
        this.name = value;
        this.OnPropertyChanged(() => this.Name);
      }
    }

    /// <summary>
    /// Gets or sets the error for cell technology.
    /// </summary>
    /// <value>
    /// The error for cell technology.
    /// </value>
    public ValidationMessage CellTechnologyID
    {
      get
      {
        return this.cellTechnologyID;
      }

      set
      {
        // Assigning always raises a change notice so bound error displays refresh.
        this.cellTechnologyID = value;
        this.OnPropertyChanged(() => this.CellTechnologyID);
      }
    }

    /// <summary>
    /// Gets or sets the error for maximum power point.
    /// </summary>
    /// <value>
    /// The error for maximum power point.
    /// </value>
    public ValidationMessage PModMPP
    {
      get
      {
        return this.pModMPP;
      }

      set
      {
        // Assigning always raises a change notice so bound error displays refresh.
        this.pModMPP = value;
        this.OnPropertyChanged(() => this.PModMPP);
      }
    }

    /// <summary>
    /// Gets or sets the error for voltage at maximum power point.
    /// </summary>
    /// <value>
    /// The error for voltage at maximum power point.
    /// </value>
    public ValidationMessage UModMPP
    {
      get
      {
        return this.uModMPP;
      }

      set
      {
        // Assigning always raises a change notice so bound error displays refresh.
        this.uModMPP = value;
        this.OnPropertyChanged(() => this.UModMPP);
      }
    }

    /// <summary>
    /// Gets or sets the error for the current at maximum power point.
    /// </summary>
    /// <value>
    /// The error for the current at maximum power point.
    /// </value>
    public ValidationMessage IModMPP
    {
      get
      {
        return this.iModMPP;
      }

      set
      {
        // Assigning always raises a change notice so bound error displays refresh.
        this.iModMPP = value;
        this.OnPropertyChanged(() => this.IModMPP);
      }
    }

    /// <summary>
    /// Gets or sets the error for the uOC cell.
    /// </summary>
    /// <value>
    /// The error for the uOC cell.
    /// </value>
    public ValidationMessage UMod0
    {
      get
      {
        return this.uMod0;
      }

      set
      {
        // Assigning always raises a change notice so bound error displays refresh.
        this.uMod0 = value;
        this.OnPropertyChanged(() => this.UMod0);
      }
    }

    /// <summary>
    /// Gets or sets the error for the short circuit cell.
    /// </summary>
    /// <value>
    /// The error for the short circuit cell.
    /// </value>
    public ValidationMessage IModSC
    {
      get
      {
        return this.iModSC;
      }

      set
      {
        // Assigning always raises a change notice so bound error displays refresh.
        this.iModSC = value;
        this.OnPropertyChanged(() => this.IModSC);
      }
    }

    /// <summary>
    /// Gets or sets the error for the maximum voltage.
    /// </summary>
    /// <value>
    /// The error for the maximum voltage.
    /// </value>
    public ValidationMessage UModMax
    {
      get
      {
        return this.uModMax;
      }

      set
      {
        // Assigning always raises a change notice so bound error displays refresh.
        this.uModMax = value;
        this.OnPropertyChanged(() => this.UModMax);
      }
    }

    /// <summary>
    /// Gets or sets the error for module length.
    /// </summary>
    /// <value>
    /// The error for module length.
    /// </value>
    public ValidationMessage ModuleLength
    {
      get
      {
        return this.moduleLength;
      }

      set
      {
        // Assigning always raises a change notice so bound error displays refresh.
        this.moduleLength = value;
        this.OnPropertyChanged(() => this.ModuleLength);
      }
    }

    /// <summary>
    /// Gets or sets the error for module width.
    /// </summary>
    /// <value>
    /// The error for module width.
    /// </value>
    public ValidationMessage ModuleWidth
    {
      get
      {
        return this.moduleWidth;
      }

      set
      {
        // Assigning always raises a change notice so bound error displays refresh.
        this.moduleWidth = value;
        this.OnPropertyChanged(() => this.ModuleWidth);
      }
    }

    /// <summary>
    /// Gets or sets the error for the relative temperature error for voltage at maximum power point.
    /// </summary>
    /// <value>
    /// The error for the relative temperature error for voltage at maximum power point.
    /// </value>
    public ValidationMessage TempModUMPPrel
    {
      get
      {
        return this.tempModUMPPrel;
      }

      set
      {
        // Assigning always raises a change notice so bound error displays refresh.
        this.tempModUMPPrel = value;
        this.OnPropertyChanged(() => this.TempModUMPPrel);
      }
    }

    /// <summary>
    /// Gets or sets the error for the temperature error for voltage at maximum power point.
    /// </summary>
    /// <value>
    /// The error for the temperature error for voltage at maximum power point.
    /// </value>
    public ValidationMessage TempModUMPP
    {
      get
      {
        return this.tempModUMPP;
      }

      set
      {
        // Assigning always raises a change notice so bound error displays refresh.
        this.tempModUMPP = value;
        this.OnPropertyChanged(() => this.TempModUMPP);
      }
    }

    /// <summary>
    /// Gets or sets the error for the relative temperature error for the uOC cell.
    /// </summary>
    /// <value>
    /// The error for the relative temperature error for the uOC cell.
    /// </value>
    public ValidationMessage TempModU0rel
    {
      get
      {
        return this.tempModU0rel;
      }

      set
      {
        // Assigning always raises a change notice so bound error displays refresh.
        this.tempModU0rel = value;
        this.OnPropertyChanged(() => this.TempModU0rel);
      }
    }

    /// <summary>
    /// Gets or sets the error for temperature error for the uOC cell.
    /// </summary>
    /// <value>
    /// The error for temperature error for the uOC cell.
    /// </value>
    public ValidationMessage TempModU0
    {
      get
      {
        return this.tempModU0;
      }

      set
      {
        // Assigning always raises a change notice so bound error displays refresh.
        this.tempModU0 = value;
        this.OnPropertyChanged(() => this.TempModU0);
      }
    }

    /// <summary>
    /// Gets or sets the error for the relative temperature error for the short circuit cell.
    /// </summary>
    /// <value>
    /// The error for the relative temperature error for the short circuit cell.
    /// </value>
    public ValidationMessage TempModISCrel
    {
      get
      {
        return this.tempModISCrel;
      }

      set
      {
        // Assigning always raises a change notice so bound error displays refresh.
        this.tempModISCrel = value;
        this.OnPropertyChanged(() => this.TempModISCrel);
      }
    }

    /// <summary>
    /// Gets or sets the temperature error for the short circuit cell.
    /// </summary>
    /// <value>
    /// The temperature error for the short circuit cell.
    /// </value>
    public ValidationMessage TempModISC
    {
      get
      {
        return this.tempModISC;
      }

      set
      {
        // Assigning always raises a change notice so bound error displays refresh.
        this.tempModISC = value;
        this.OnPropertyChanged(() => this.TempModISC);
      }
    }
  }
}
