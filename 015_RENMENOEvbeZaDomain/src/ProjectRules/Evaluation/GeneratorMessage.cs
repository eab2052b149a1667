/*
 * Adds or removes an evaluation message on each generator in the project, based on the rule's
 * conditions. A condition is checked against a Parameter holding the project, generator and, where
 * available, a subgenerator with its connected MPP tracker and that tracker's subinstallation. A
 * generator without subgenerators is checked once with only project and generator, as long as no
 * condition reads subgenerator, tracker or subinstallation members. Otherwise each subgenerator is
 * checked, and one passing check keeps the message. Every constructor calls Initialize, which
 * registers the structural changes that trigger re-evaluation. Reset removes the message from each
 * generator before the base reset runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.Infrastructure;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.ProjectRules.Evaluation
{
  public class GeneratorMessage : EvaluationRule<GeneratorMessage.Parameter>
  {
    //---------------------------------------------------------------------------
    public class Parameter
    {
      /// <summary>
      /// Subgenerator, MPPTracker and Subinstallation stay null when a Parameter is built with the
      /// two-argument constructor.
      /// </summary>
      public Project Project { get; set; }
      public Generator Generator { get; set; }
      public Subgenerator Subgenerator { get; set; }
      public MPPTracker MPPTracker { get; set; }
      public Subinstallation Subinstallation { get; set; }

      //---------------------------------------------------------------------------
      public Parameter(Project project, Generator generator)
      {
        Project = project;
        Generator = generator;
      }

      //---------------------------------------------------------------------------
      public Parameter()
      {
      }
    }

    //---------------------------------------------------------------------------
    private bool _isSubgeneratorRequired;

    //---------------------------------------------------------------------------
    public GeneratorMessage(MessageType messageType, DisplayType displayType, MessageContext context, string messageKey)
      : base(messageType, displayType, context, messageKey)
    {
      Initialize();
    }

    //---------------------------------------------------------------------------
    public GeneratorMessage(MessageType messageType, DisplayType displayType, string messageKey)
      : base(messageType, displayType, messageKey)
    {
      Initialize();
    }

    //---------------------------------------------------------------------------
    public GeneratorMessage(MessageType messageType, string messageKey)
      : base(messageType, messageKey)
    {
      Initialize();
    }

    //---------------------------------------------------------------------------
    public GeneratorMessage(EvaluationMessage message)
      : base(message)
    {
      Initialize();
    }

    //---------------------------------------------------------------------------
    private void Initialize()
    {
      // Re-evaluation is triggered by changes to the project's subprojects, their generators, the
      // generators' subgenerators, or a subgenerator's tracker connection.
      VerifyOnChangedProperty<Project>(x => x.Subprojects);
      VerifyOnChangedProperty<Subproject>(x => x.Generators);
      VerifyOnChangedProperty<Generator>(x => x.Subgenerators);
      VerifyOnChangedProperty<Subgenerator>(x => x.ConnectedMPPTracker);
    }

    //------------------------------------------------------------------------
    protected override void SetConditionsInternal(MemberInfo member)
    {
      // Once a condition uses a member declared on Subgenerator, MPPTracker or Subinstallation,
      // the flag is set. None of the code here sets it back to false.
      if (member.DeclaringType == typeof(Subgenerator) ||
           member.DeclaringType == typeof(MPPTracker) ||
           member.DeclaringType == typeof(Subinstallation))
      {
        _isSubgeneratorRequired = true;
      }
    }

    //---------------------------------------------------------------------------
    protected override void ApplyInternal(Project project, IList<GlobalDomainEvents> eventQueue)
    {
      // Generators from all subprojects are flattened into one sequence.
      var generators = project.Subprojects.SelectMany(x => x.Generators);

      foreach (var generator in generators)
      {
        // When the flag is set, a generator with no subgenerators skips this branch. The loop
        // below then runs zero times, and its message is removed.
        if (generator.Subgenerators.Count == 0 && !_isSubgeneratorRequired)
        {
          Parameter parameters = new Parameter(project, generator);
                    
          if (Check(parameters))
          {
            // Each value delegate is evaluated in order on the same parameters, and the results
            // supply the message's values.
            var values = ValueDelegates.Select(x => x(parameters)).ToArray();
            AddMessage(generator, values);
          }
          else
          {
            RemoveMessage(generator);
          }

          // This skips the per-subgenerator path, which would otherwise remove the message just
          // added.
          continue;
        }

        // Every subgenerator writes to the same generator message, so the message stays if any
        // subgenerator checked meets the conditions.
        bool isMessageAdded = false;
        foreach (var subgenerator in generator.Subgenerators)
        {
          // A subgenerator without a connected MPP tracker leaves tracker and subinstallation null.
          Parameter parameters = 
              new Parameter
                  {
                    Project = project,
                    Generator = generator,
                    Subgenerator = subgenerator,
                    MPPTracker = subgenerator.ConnectedMPPTracker,
                    Subinstallation = subgenerator.ConnectedMPPTracker?.Parent
                  };
          
          if (Check(parameters))
          {
            var values = ValueDelegates.Select(x => x(parameters)).ToArray();
            // AddMessage is called once per passing subgenerator, each time with that
            // subgenerator's values.
            AddMessage(generator, values);
            isMessageAdded = true;
          }
        }

        // No subgenerator passed, or there were none, so any earlier message on the generator is
        // cleared.
        if (!isMessageAdded)
        {
          RemoveMessage(generator);
        }
      }
    }

    //---------------------------------------------------------------------------
    protected override void ResetInternal(Project project, IList<GlobalDomainEvents> eventQueue)
    {
      var generators = project.Subprojects.SelectMany(x => x.Generators);
      foreach (var generator in generators)
      {
        // Every generator's message is cleared before the base class performs its own reset.
        RemoveMessage(generator);
      }
      
      base.ResetInternal(project, eventQueue);
    }
  }
}
