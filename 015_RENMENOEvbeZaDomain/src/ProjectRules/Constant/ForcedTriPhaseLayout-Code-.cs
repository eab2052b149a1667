namespace RENMENO.EvbeZa.Domain.ProjectRules.Constant
{
    using System.Diagnostics.CodeAnalysis;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Reflection.Emit;
    using RENMENO.EvbeZa.Contracts.Types;
    using RENMENO.EvbeZa.Domain.Infrastructure;
    using RENMENO.EvbeZa.Domain.ProjectRules;
    using RENMENO.EvbeZa.Domain.ProjectEntities;

    public partial class ForcedTriPhaseLayout : AbstractRule
    {
    }

}
