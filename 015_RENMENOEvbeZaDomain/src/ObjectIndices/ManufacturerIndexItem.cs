namespace RENMENO.EvbeZa.Domain.ObjectIndices
{
    using System.Diagnostics.CodeAnalysis;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using RENMENO.EvbeZa.Domain.ProjectEntities;

    /// <summary>
    /// Represents an item of a ManufacturerIndex.
    /// </summary>
    public partial class ManufacturerIndexItem
    {
    }
}
