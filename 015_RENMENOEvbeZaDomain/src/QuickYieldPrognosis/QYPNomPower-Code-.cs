namespace RENMENO.EvbeZa.Domain.QuickYieldPrognosis
{
    using System.Diagnostics.CodeAnalysis;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using RENMENO.EvbeZa.Contracts.Types;

    public partial class QYPNomPower : QYPBase
    {
    }
}
