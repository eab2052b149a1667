/*
 * Runs calculation modules in repeated passes until no module offers further work. The constructor
 * builds a ProjectCalculations root from the repository and resources, initialises it with the
 * project, and creates a ChangeEmitter that executes through the repository's ExecuteAsync; the
 * same emitter is handed to a ProjectStateAdjuster. Calculate alternates between running the
 * candidates gathered in the previous pass and collecting new candidates by visiting the module
 * tree, and it wraps each failure with the module's name. Dispose releases the root calculations
 * only when they implement IDisposable.
 */
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ProjectState;
using RENMENO.EvbeZa.Domain.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RENMENO.EvbeZa.Domain.CalculationEngine
{
    public class CyclingCalculator : IDisposable, IManualCalculator
    {
        IManagedEntityRepository entityRepository;
        Project project;

        ProjectStateAdjuster stateAdjuster;

        public ISunnyCalculations StartCalculations { get; private set; }

        public Action<ICalculationModule> PreVisitAction { get; set; }
        public Action<ICalculationModule> PreCalculateStepAction { get; set; }
        public Action<ICalculationModule> PostVisitAction { get; set; }
        public Action PreCalculateAction { get; set; }
        public Action PostCalculateAction { get; set; }
        public IChangeEmitter ChangeEmitter { get; set; }
        public IGlobalEventDispatcher GlobalEventDispatcher { get; set; }
        
        public CyclingCalculator( IManagedEntityRepository entityRepository, Project project, 
            ICalculationResourceProvider resources, IGlobalEventDispatcher globalEventDispatcher)
        {
            this.ChangeEmitter = new ChangeEmitter(entityRepository.ExecuteAsync);
            this.entityRepository = entityRepository;
            this.project = project;
            // Calculate calls PreCalculateAction and PostCalculateAction without null checks, so
            // these start as no-op delegates rather than null.
            this.PreCalculateAction = () => { }; //Nothing
            this.PostCalculateAction = () => { }; //Nothing
            this.PreCalculateStepAction = x => { }; //Nothing
            this.PreVisitAction = x => { }; //Nothing
            this.PostVisitAction = x => { }; //Nothing
            var calc = new ProjectCalculations( entityRepository, resources);
            // The root is initialised with the project before it is stored, so the first Visit in
            // Calculate runs on an initialised object.
            calc.Init( project);
            this.StartCalculations = calc;

            stateAdjuster = new ProjectStateAdjuster(ChangeEmitter);
        }

        public void Calculate()
        {
            PreCalculateAction();

            // Starts empty, so the first pass calculates nothing and only gathers candidates.
            List<ICalculationModule> possibleCalculations = new List<ICalculationModule>();
            var validCalculations = new List<ICalculationModule>();
            bool retry = true;
            while (retry)
            {
                validCalculations.Clear();
                foreach (var item in possibleCalculations)
                {
                    // Both checks are read before any work. A module runs only when its sources
                    // are valid and its results are invalid, and only modules that ran count
                    // toward the loop check below.
                    var isSourceValid = item.IsSourceSetValid();
                    var isCalculationRequired = item.IsResultSetInvalid();
                    
                    if (isSourceValid)
                    {
                        if (isCalculationRequired)
                        {
                            try
                            {
                                // The result is calculated first and then applied, each in its own
                                // try so the wrapping message says which of the two steps failed;
                                // the module's ToString names it.
                                item.CalculateResultSet();
                            }
                            catch (Exception e)
                            {
                                throw new Exception(string.Format("Calculation error in module '{0}'", item), e);
                            }

                            try
                            {
                                item.ApplyResultSet();
                            }
                            catch (Exception e)
                            {
                                throw new Exception( string.Format( "Failed to apply result in Step '{0}'", item), e);
                            }
                            validCalculations.Add(item);
                        }
                    }
                }

                possibleCalculations.Clear();
                // Candidates are collected after this pass's results were applied, so modules
                // affected by those results can offer themselves again.
                this.StartCalculations.Visit( (x) => possibleCalculations.AddRange(x.GetCalculationCandidates()));

                //Stop if someone created an endless loop.
                if( possibleCalculations.Count > 0 && validCalculations.Count == possibleCalculations.Count )
                {
                    // Stops with an error when the next pass would repeat exactly the modules that
                    // just ran. For example, if A and B ran and the visit returns A and B again,
                    // the loop would never end, so their type names are listed in the exception.
                    if (validCalculations.All(x => possibleCalculations.Contains(x)))
                    {
                        string calculations = validCalculations.Aggregate( new StringBuilder(), (acc,x) => acc.AppendLine(x.GetType().ToString())).ToString();
                        throw new Exception("Infinite loop on the following calculation(s):\r\n" + calculations );
                    }
                }
               
                //Once no more module signals that it can be calculated we leave.
                retry = possibleCalculations.Count != 0;
            }

            try
            {
                // Runs once after the loop ends, with any error wrapped, and before
                // PostCalculateAction.
                PerformPostCalculationTasks();
            }
            catch (Exception e)
            {
                throw new Exception("Error in PerformPostCalculationTasks", e);
            }

            PostCalculateAction();
        }

        #region IManualCalculatorImplementation
        public Project GetProject()
        {
            return project;
        }

        public void ClearProject()
        {
            
        }

        #endregion

        #region Post calculation tasks
        void PerformPostCalculationTasks()
        {
        }
        #endregion

        public void Dispose()
        {
            if (this.StartCalculations is IDisposable)
                ((IDisposable)this.StartCalculations).Dispose();
        }
    }
}
