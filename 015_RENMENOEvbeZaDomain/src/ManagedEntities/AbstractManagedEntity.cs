/*
 * Base managed entity carrying a nullable ManagedId that XML serialization skips, settable
 * internally or through the explicit IInternalManagedEntity setter.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using RENMENO.EvbeZa.Common;

namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    public abstract class AbstractManagedEntity : AbstractChangeNotifying, IManagedEntity, IInternalManagedEntity
    {
        [XmlIgnore]
        public Nullable<long> ManagedId { get; internal set; }

        Nullable<long> IInternalManagedEntity.ManagedId
        {
            set { ManagedId = value; }
        }
    }
}
