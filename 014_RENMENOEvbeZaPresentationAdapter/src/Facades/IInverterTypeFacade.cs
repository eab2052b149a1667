/*
 * Declares lookups for inverter type adapters by numeric id or by managed id, plus an index of int
 * and string pairs.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace RENMENO.EvbeZa.PresentationAdapter.Facades
{
	public interface IInverterTypeFacade
	{
		IList<InverterTypePresentationAdapter> GetInverterTypes();
		InverterTypePresentationAdapter GetInverterType(int inverterTypeId);
		InverterTypePresentationAdapter GetInverterTypeManagedId(long managedId);
		IList<Tuple<int, string>> GetInverterTypeIndex();
	}
}
