/*
 * Turns the states that ValidationBase's project walk reports into a list of validation messages.
 * The constructor wires one private handler to each of the six Handle...State hooks, and Validate
 * runs CheckProject, which calls those handlers in its fixed order. Each handler maps a state to a
 * message string, sometimes with its own text or a different state, and AddValidationMessage keeps
 * at most one message per state. The list lives as long as the validator and is never cleared, so
 * a second Validate call returns the same list with the earlier messages still in it.
 */
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Business.Repositories;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.ProjectValidation
{
    public class ProjectValidator : ValidationBase
    {
        /// <summary>
        /// Created once in the constructor and returned by reference from Validate, so callers see
        /// every later addition.
        /// </summary>
        private IList<ValidationMessage> messageList;

        public ProjectValidator(IRepositoryFactory repositories, IManagedEntityFactory factory)
            : base(repositories, factory)
        {
            messageList = new List<ValidationMessage>();

            // All six hooks must be set here, because ValidationBase invokes them without checking
            // for null.
            HandleLocationState = ValidateProjectLocation;
            HandlePowerGridState = ValidateProjectPowerGrid;
            HandleModuleManufacturerState = ValidateModuleManufacturer;
            HandleModuleTypeState = ValidateModuleType;
            HandleInverterTypeState = ValidateInverterType;
            HandleLoadProfileState = ValidateLoadProfile;
        }

        public IList<ValidationMessage> Validate(Project project)
        {
            CheckProject(project);

            return messageList;
        }

        private void ValidateProjectLocation(Project project, ValidationState state)
        {
            // Missing weather data is recorded under ObsoleteEntity instead of IncompleteData, so
            // it does not take the IncompleteData slot that the default text uses.
            if (state == ValidationState.IncompleteData)
            {
                AddValidationMessage(ValidationState.ObsoleteEntity, "FehlerTxt34");
            }
            else
            {
                AddDefaultValidationMessage(state);
            }
        }

        private void ValidateProjectPowerGrid(Project project, ValidationState state)
        {
            AddDefaultValidationMessage(state);
        }

        private void ValidateModuleManufacturer(Generator generator, ValidationState state)
        {
            // IncompleteData (no manufacturer, or no manufacturer ID) adds no message at all;
            // other states get the default text.
            if (state != ValidationState.IncompleteData)
            {
                AddDefaultValidationMessage(state);
            }
        }

        private void ValidateModuleType(Generator generator, ValidationState state)
        {
            AddDefaultValidationMessage(state);
        }

        private void ValidateInverterType(Subinstallation subinstallation, ValidationState state)
        {
            // Only OutdatedDatabase gets inverter-specific text; if an earlier check already added
            // an OutdatedDatabase message, AddValidationMessage drops this one.
            if (state == ValidationState.OutdatedDatabase)
            {
                AddValidationMessage(state, "FehlerTxt35");
            }
            else
            {
                AddDefaultValidationMessage(state);
            }
        }

        private void ValidateLoadProfile(Project project, ValidationState state)
        {
            // Missing consumption data is recorded under ObsoleteEntity with its own text, like
            // the location case.
            if (state == ValidationState.IncompleteData)
            {
                AddValidationMessage(ValidationState.ObsoleteEntity, "FehlerTxt58");
            }
            else
            {
                AddDefaultValidationMessage(state);
            }
        }

        /// <summary>
        /// Any state other than these three, including ValidEntity and ObsoleteEntity, adds
        /// nothing.
        /// </summary>
        private void AddDefaultValidationMessage(ValidationState state)
        {
            if (state == ValidationState.IncompleteData)
            {
                AddValidationMessage(state, "FehlerTxt32");
            }
            else if (state == ValidationState.OutdatedEntity)
            {
                AddValidationMessage(state, "FehlerTxt33");
            }
            else if (state == ValidationState.OutdatedDatabase)
            {
                AddValidationMessage(state, "FehlerTxt36");
            }
        }

        private void AddValidationMessage(ValidationState state, string message)
        {
            // The first message for a state wins. Example: CheckProject checks the location before
            // the inverters, so if the location reports OutdatedDatabase (FehlerTxt36) and an
            // inverter later reports OutdatedDatabase, the inverter's FehlerTxt35 is never added.
            if (!messageList.Any(x => x.State == state))
            {
                messageList.Add(new ValidationMessage(state, message));
            }

        }
    }
}
