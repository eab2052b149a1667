/*
 * Named group of project rules that applies to chosen countries and grid codes and can be switched
 * on by a project condition. Every rule added becomes owned by the set through its RuleSet. If
 * ActivateOn has already been called, each newly added rule is also told to watch the activation
 * property. IsAvailable checks country and grid, IsActive evaluates the activation condition, and
 * SetAvailability does nothing unless overridden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Common.Reflection;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectManager;
using System.Linq.Expressions;

namespace RENMENO.EvbeZa.Domain.ProjectRules
{
    public class ProjectRuleSet : IProjectRuleSet
    {
        public string Name { get; set; }

        private List<IProjectRule> _internalRules = new List<IProjectRule>();
        /// <summary>
        /// The getter gives a read-only view; the setter clears the list and re-adds each rule
        /// through AddProjectRule, so each gets RuleSet and the property watch. A null value
        /// throws.
        /// </summary>
        public IList<IProjectRule> Rules
        {
            get 
            {
                return _internalRules.AsReadOnly();
            }
            set
            {
                _internalRules.Clear();
                foreach (IProjectRule r in value)
                {
                    AddProjectRule(r);
                }
            }
        }

        public IList<Guid> CountryIds { get; set; }

        public GridCode GridCode { get; set; }

        private string _activationPropertyName;
        private Func<Project, bool> _isActive;

        public ProjectRuleSet()
        {
            this.CountryIds = new List<Guid>();
            this.GridCode = GridCode.None;
            // Until ActivateOn is called, the set is active for every project.
            this._isActive = x => true;
        }

        public void AddProjectRule(IProjectRule rule)
        {
            _internalRules.Add(rule);

            // Only rules added after ActivateOn get this watch; ActivateOn does not revisit rules
            // already in the list.
            if (!_activationPropertyName.IsNullOrEmpty())
            {
                rule.VerifyOnChangedProperty(typeof(Project), _activationPropertyName);
            }

            rule.RuleSet = this;
        }

        /// <summary>
        /// An empty CountryIds list matches any country, including a project without one
        /// (Guid.Empty); with CountryIds {A}, a project in B fails. A missing power grid is tested
        /// as GridCode.Default.
        /// </summary>
        protected bool MatchesCountryAndPowerGrid(Project target)
        {
            Guid countryId = Guid.Empty;
            if (target.Country != null)
            {
                countryId = target.Country.CountryID;
            }

            GridCode grid = GridCode.Default;
            if (target.PowerGrid != null)
            {
                grid = target.PowerGrid.GridCode;
            }

            return
                (CountryIds.Contains(countryId) || CountryIds.Count == 0) &&
                this.GridCode.Contains(grid);
        }

        public virtual void SetAvailability(Project target, IChangeEmitter emitter) { }

        public virtual bool IsAvailable(Project target)
        {
            return MatchesCountryAndPowerGrid(target);
        }

        public void ActivateOn(Expression<Func<Project, bool>> condition)
        {
            // Keeps the resolved member name for AddProjectRule and the compiled condition for
            // IsActive.
            _activationPropertyName = condition.ResolveMember();
            _isActive = condition.Compile();
        }

        public bool IsActive(Project target)
        {
            return _isActive(target);
        }
    }
}
