/*
 * Pairs a parent type with one of its property names, with no logic.
 */
using System;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.Configuration
{
    internal class ComponentInfo
    {
        public Type ParentType { get; set; }
        public string PropertyName { get; set; }
    }
}
