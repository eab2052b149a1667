/*
 * Contract for a calculator run on demand. Calculate performs the run and GetProject returns the
 * project. Settable callbacks hook in before and after the whole run and around each calculation
 * module.
 */
using System;
using RENMENO.EvbeZa.Domain.CalculationEngine;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.ProjectManager
{
    public interface IManualCalculator 
    {
        void Calculate();
        Project GetProject();

        Action<ICalculationModule> PreVisitAction { get; set; }
        Action<ICalculationModule> PreCalculateStepAction { get; set; }
        Action<ICalculationModule> PostVisitAction { get; set; }
        Action PreCalculateAction { get; set; }
        Action PostCalculateAction { get; set; }

    }
}
