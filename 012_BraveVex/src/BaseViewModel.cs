using RENMENO.EvbeZa.Contracts.ServiceInterfaces;
using RENMENO.EvbeZa.PresentationAdapter.Dependencies;
using RENMENO.EvbeZa.WpfCommon.CommandService;

namespace BraveVex
{
    /// <summary>
    /// For view models with no model; the base class receives null.
    /// </summary>
    public abstract class BaseViewModel : BaseViewModel<object>
    {
        public BaseViewModel() : base(null)
        {
            
        }
    }
}
