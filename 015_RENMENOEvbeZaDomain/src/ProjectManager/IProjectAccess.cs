/*
 * Contract for working on the held project. It gets, sets or clears the project, runs a
 * calculation, and edits its subprojects, generators, subgenerators and subinstallations. IsDirty
 * and DirtyStateChanged expose an unsaved-change flag. The GetNew…WithProposals and GetCloned…
 * methods return new entity instances.
 */
namespace RENMENO.EvbeZa.Domain.ProjectManager {
    using System;
    using RENMENO.EvbeZa.Contracts.Types;
    using RENMENO.EvbeZa.Domain.DesignProposition;
    using RENMENO.EvbeZa.Domain.Infrastructure;
    using RENMENO.EvbeZa.Domain.ProjectEntities;

    public interface IProjectAccess {
        IGlobalEventDispatcher GlobalEventDispatcher { get; set; }

        IManualCalculator ActiveCalculator { get; }

        bool IsDirty { get; set; }

        /// <summary>
        /// Raised with no arguments, so handlers must read IsDirty to learn the new state.
        /// </summary>
        event Action DirtyStateChanged;

        Project GetProject();

        void SetProject(Project propject);

        void ClearProject();

        void Calculate();

        /// <summary>
        /// When the last argument is omitted, applyOrientationProposal is true.
        /// </summary>
        void SetCountryAndLocation(Country country, Location location, bool applyOrientationProposal = true);
        void SetPowerGrid(PowerGrid powerGrid);
        void SetLoadProfile(LoadProfile profile);
        void AddSubproject(Subproject subproject);
        void RemoveSubproject(Subproject subproject);
        void AddVirtualSubproject(Subproject subproject);
        /// <summary>
        /// Swap and Apply both pair a subproject with a virtual subproject, the kind
        /// AddVirtualSubproject accepts.
        /// </summary>
        void SwapVirtualSubproject(Subproject subproject, Subproject virtualSubproject);
        void ApplyVirtualSubproject(Subproject subproject, Subproject virtualSubproject);
        /// <summary>
        /// Unlike ApplySubprojectLayout, this returns the resulting Subinstallation.
        /// </summary>
        Subinstallation ApplySubinstallationLayout(Subproject subproject, SubinstallationConfig configuration);
        void ApplySubprojectLayout(Subproject subproject, SubprojectLayout layout);
        double GetEstimatedPowerFactor(Subproject subproject);
        void AddGenerator(Subproject subproject, Generator generator);
        void RemoveGenerator(Generator generator);
        void ConnectSubgenerator(Subgenerator subgenerator, MPPTracker mppTracker, Generator generator);
        Subgenerator CreateConnectedSubgenerator(MPPTracker mppTracker, Generator generator);
        void DisconnectSubgenerator(Subgenerator subgenerator);
        void AddSubinstallation(Subproject subproject, Subinstallation subinstallation);
        /// <summary>
        /// powerFactor is nullable, so callers may pass null when they have no value, for example
        /// one from GetEstimatedPowerFactor.
        /// </summary>
        Subinstallation CreateConnectedSubinstallation(Generator generator, InverterType inverterType, double? powerFactor);
        void SetInverterTypeOnSubinstallation(Subinstallation subinstallation, InverterType inverterType);
        void RemoveSubinstallation(Subinstallation subinstallation); 
        
        Generator GetNewGeneratorWithProposals();
        Subgenerator GetNewSubgeneratorWithProposals(MPPTracker targetTracker, Generator targetedGenerator);
        Subinstallation GetNewSubinstallationWithProposals(InverterType inverterType);
        Subproject GetClonedSubproject(Subproject source);
        Generator GetClonedGenerator(Generator source);
        Subinstallation GetClonedSubinstallation(Subinstallation source);

        void ApplySuggestesCablesOnSubinstallationAndTrackers(Subinstallation subinstallation);
    }
}
