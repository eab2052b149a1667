/*
 * Marks a type that carries a list of evaluation messages.
 */
namespace RENMENO.EvbeZa.Domain.ProjectRules.Evaluation {
    using RENMENO.EvbeZa.Common;

    public interface ISupportsEvaluationMessages
    {
        NotifyingArrayList<EvaluationMessage> EvaluationMessages { get; set; }
    }
}
