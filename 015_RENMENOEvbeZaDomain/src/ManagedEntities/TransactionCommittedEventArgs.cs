/*
 * Carries the items committed by a transaction as an EntityEventLookup. It is built either from
 * tuples of an object with its property-name/value pairs, or from a lookup that already exists.
 */
using System;
using System.Collections.Generic;

namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
  public class TransactionCommittedEventArgs : EventArgs
  {
    #region Fields and Properties

    public EntityEventLookup CommitedItems { get; private set; }

    #endregion

    #region Constructors

    public TransactionCommittedEventArgs(IEnumerable<System.Tuple<object, IEnumerable<System.Tuple<string, object>>>> commitedItems)
    {
      CommitedItems = new EntityEventLookup(commitedItems);
    }

    public TransactionCommittedEventArgs(EntityEventLookup commitedItems)
    {
      CommitedItems = commitedItems;
    }

    #endregion

  }
}
