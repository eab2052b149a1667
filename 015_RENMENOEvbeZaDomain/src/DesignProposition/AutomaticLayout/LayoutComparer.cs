using System.Collections.Generic;
using System.Linq;

namespace RENMENO.EvbeZa.Domain.DesignProposition.AutomaticLayout
{
    /// <summary>
    /// Two layouts count as equal when every subinstallation configuration of x appears in y and
    /// every one of y appears in x. The test runs both ways, so neither may contain extra configurations.
    /// </summary>
    public class LayoutComparer : IEqualityComparer<SubprojectLayout>
    {
        public bool Equals(SubprojectLayout x, SubprojectLayout y)
        {
            return x.SubinstallationConfigurations.All(item => y.SubinstallationConfigurations.Contains(item))
                && y.SubinstallationConfigurations.All(item => x.SubinstallationConfigurations.Contains(item));
        }

        public int GetHashCode(SubprojectLayout obj)
        {
            // Returns the comparer's own hash, not one derived from obj, so every layout gets the
            // same value and hashed lookups fall back to Equals.
            return base.GetHashCode();
        }
    }
}
