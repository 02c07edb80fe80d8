using System;
using System.Collections.Generic;
using VELTATIA.TRS.Viewer.UserManagement.Entity;

namespace VELTATIA.TRS.Viewer.Plugin
{
	/// <summary>
	/// The base of the business classes.
	/// </summary>
	public abstract class BaseBusiness
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseBusiness"/> class.
		/// </summary>
		/// <param name="currentUser">The user the business works for; null when none is given.</param>
		protected BaseBusiness(TrsVwrUser currentUser)
		{
		}

		/// <summary>
		/// Creates the data access <typeparamref name="T"/> without a transaction and runs an action on it.
		/// </summary>
		/// <typeparam name="T">The interface of the data access.</typeparam>
		/// <param name="action">The action.</param>
		protected void ExecuteActionWithoutDbTransaction<T>(Action<T> action)
		{
			action(DIContainerAccess.Instance.Resolve<T>(new List<object>() { false }));
		}
	}
}
