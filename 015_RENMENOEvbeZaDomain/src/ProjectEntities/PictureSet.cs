/*
 * Managed entity holding one numbered picture in a small and a large byte-array form with a
 * last-update time; both arrays start empty rather than null.
 */
using System;
using System.Linq.Expressions;
using System.Xml.Serialization;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public class PictureSet : AbstractManagedEntity
    {
        public int PictureID { get; set; }

        public byte[] SmallImage { get; set; }
        public byte[] LargeImage { get; set; }

        public DateTime LastUpdate { get; set; }

        public PictureSet()
        {
            this.SmallImage = new byte[0];
            this.LargeImage = new byte[0];
        }
    }
}
