/*
 * Pairs a ValidationState with message text; only the constructor sets either value.
 */
namespace RENMENO.EvbeZa.Business.ProjectValidation
{
	public class ValidationMessage
	{
		public ValidationState State { get; private set; }

		public string Message { get; private set; }

		public ValidationMessage( ValidationState state, string message )
		{
			State = state;
			Message = message;
		}
	}
}
