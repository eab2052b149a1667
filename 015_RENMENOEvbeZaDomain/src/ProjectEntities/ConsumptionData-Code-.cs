namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;
    using RENMENO.EvbeZa.Contracts.Types;
    using Convert = System.Convert;

    /// <summary>
    /// Represents Load Profile Data.
    /// </summary>   
    public partial class ConsumptionData
    {    
    }
}
