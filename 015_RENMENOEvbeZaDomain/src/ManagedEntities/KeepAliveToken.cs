/*
 * Wraps a managed entity and identifies it by its ManagedId, so tokens with the same id are equal
 * and have the same hash.
 */
namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    /// <summary>
    /// This class represtents a token for an <see cref="IManagedEntity"/>.
    /// </summary>
    public class KeepAliveToken
    {
        private IManagedEntity entity;

        public long Value { get; private set; }

        public KeepAliveToken(IManagedEntity entity)
        {
            // The entity must already have a ManagedId. A null id throws InvalidOperationException
            // here.
            this.Value = entity.ManagedId.Value;
            this.entity = entity;
        }
        
        public override bool Equals(object obj)
        {
            // An exact type match is required, so a derived token never equals a base token with
            // the same id.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            return this.Value.Equals(((KeepAliveToken) obj).Value);
        }

        public override int GetHashCode()
        {
            return this.Value.GetHashCode();
        }

        /// <summary>
        /// Lets a token be used as its long id. A null token throws here.
        /// </summary>
        public static implicit operator long(KeepAliveToken token)
        {
            return token.Value;
        }
    }
}
