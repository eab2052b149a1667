/*
 * Routes entity edits into a transactional environment that the owner supplies as fnEmitChanges.
 * The Emit methods apply one change immediately. The Add methods queue changes in an
 * EntityCommandStore, and Flush replays that queue in a single environment call and then clears
 * it. Association changes are encoded by appending a plus or minus sign to the property name,
 * which ChangeParameters.CreateChanged decodes back into child actions.
 */
using System;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Common.Reflection;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ManagedEntities.Reflection;

namespace RENMENO.EvbeZa.Domain.ProjectManager
{
	public class ChangeEmitter : IChangeEmitter
	{
		private readonly Action<Action<ITransactionalEnvironment>> fnEmitChanges;
		private readonly EntityCommandStore changes = new EntityCommandStore();
		private bool _isFlushingChanges;
		/// <summary>
		/// This is set for emitters made by CreateChild, and nothing in this class reads it.
		/// </summary>
		public IChangeEmitter Parent { get; set; }
		
		public ChangeEmitter(Action<Action<ITransactionalEnvironment>> fnEmitChanges)
		{
			this.fnEmitChanges = fnEmitChanges;
		}

		public IChangeEmitter CreateChild()
		{
			// A child shares the environment callback but has its own queue and flush flag, so it
			// can flush while this emitter is flushing.
			return new ChangeEmitter(this.fnEmitChanges) { Parent = this };
		}

		
		#region Direkte Werteänderungen
		public void Emit<T, TValue>(T onEntity, Expression<Func<T, TValue>> onProperty, object value)
		{
			var propName = ReflectionHelper.ResolveMember(onProperty);
			
			fnEmitChanges(x =>
			{
				var currentValue = x.GetValue(onEntity, propName);
				// The != operator on object compares references, so a boxed value equal to the
				// current one still counts as different and is written again.
				if (currentValue != value)
				{
					x.SetValue(onEntity, propName, value);
				}
			});
		}

		public void EmitNull<T, TValue>(T onEntity, Expression<Func<T, TValue>> onProperty)
		{
			var propName = ReflectionHelper.ResolveMember(onProperty);
			fnEmitChanges(x =>
			{
				var currentValue = x.GetValue(onEntity, propName);
				if (currentValue != null)
				{
					x.SetValue(onEntity, propName, null)					;		
				}
			});
		}
		#endregion

		#region Assoziationen
		public void EmitNewAssociation<T, TValue>(T onEntity, Expression<Func<T, TValue>> onProperty, object assoc)
		{
			var propName = ReflectionHelper.ResolveMember(onProperty);
			fnEmitChanges(x => x.SetValue(onEntity, propName + "+", assoc));
		}

		public void EmitNewAssociation(IManagedEntity onEntity, String onProperty, object assoc)
		{
			fnEmitChanges(x => x.SetValue(onEntity, onProperty + "+", assoc));
		}

		public void EmitRemoveAssociation<T, TValue>(T onEntity, Expression<Func<T, TValue>> onProperty, object assoc)
		{
			var propName = ReflectionHelper.ResolveMember(onProperty);
			fnEmitChanges(x => x.SetValue(onEntity, propName + "-", assoc));
		}

		public void EmitRemoveAssociation(IManagedEntity onEntity, String onProperty, object assoc)
		{
			fnEmitChanges(x => x.SetValue(onEntity, onProperty + "-", assoc));
		}

		#endregion

		#region Buferung von Änderungen
		public void Add<T, TValue>(T onEntity, Expression<Func<T, TValue>> onProperty, object value)
		{
            var propName = ReflectionHelper.ResolveMember(onProperty);
            changes.Add(onEntity, propName, value);
		}

		public void AddSetNull<T, TValue>(T onEntity, Expression<Func<T, TValue>> onProperty)
		{
			// The null is queued like any value and is written at flush unless the property is
			// already null.
			Add(onEntity, onProperty, null);
		}
		#endregion

		#region Aggregierungsänderungen
		public void AddNewAssociation<T, TValue>(T onEntity, Expression<Func<T, TValue>> onProperty, object assoc)
		{
            var propName = ReflectionHelper.ResolveMember(onProperty);
            changes.Add(onEntity, propName + "+", assoc);
		}

		public void AddNewAssociation(IManagedEntity onEntity, String onProperty, object assoc)
		{
			changes.Add(onEntity, onProperty + "+", assoc);
		}

		public void AddRemoveAssociation<T, TValue>(T onEntity, Expression<Func<T, TValue>> onProperty, object assoc)
		{
            var propName = ReflectionHelper.ResolveMember(onProperty);
            changes.Add(onEntity, propName + "-", assoc);
		}

		public void AddRemoveAssociation(IManagedEntity onEntity, String onProperty, object assoc)
		{
			changes.Add(onEntity, onProperty + "-", assoc);
		}
		#endregion

		private void EmitChanges(ITransactionalEnvironment env)
		{
		    object currentValue;
		    foreach (var change in changes)
			{
				// Association commands skip the equality check and are always written. A failure
				// is rethrown with target, command and value in the message.
				if (change.Item2.EndsWith("+") || change.Item2.EndsWith("-"))
				{
					try
					{
                        env.SetValue(change.Item1, change.Item2, change.Item3);
					}
					catch (Exception ex)
					{
                        throw new Exception(string.Format("An error occured on modifying a collection: Target: {0} Cmd: {1}, Value: {2}", change.Item1, change.Item2, change.Item3), ex);
					}

					continue;
				}

			    try
			    {
			        currentValue = env.GetValue(change.Item1, change.Item2);
                    if (currentValue != change.Item3)
                    {
                        env.SetValue(change.Item1, change.Item2, change.Item3);
                    }
			    }
			    catch (Exception ex)
			    {
			        throw new Exception(string.Format("An error occured on modifying a value: Target: {0} Cmd: {1}, Value: {2}", change.Item1, change.Item2, change.Item3), ex);
			    }
			}
		}

		public void Flush()
		{
			// A reentrant Flush on the same emitter throws, and code that must flush during a
			// flush uses a child emitter instead.
			if (_isFlushingChanges) throw new InvalidOperationException("Invalid recursive call of 'ChangeEmitter.Flush()'. Use 'ChangeEmitter.CreateChild()' instead!");
			_isFlushingChanges = true;
			try
			{
				fnEmitChanges(EmitChanges);
			}
			finally
			{
				// Cleared even when a change fails, so the next Flush does not replay it.
				Clear();
				_isFlushingChanges = false;
			}
		}

		/// <summary>
		/// Drops the queued changes without writing them.
		/// </summary>
		public void Clear()
		{
			changes.Clear();
		}

	}
}
