using System;
using System.Collections.Generic;
using VELTATIA.TRS.Viewer.AuditTrail.Service;
using VELTATIA.TRS.Viewer.AuditTrail.Service.Contract;
using VELTATIA.TRS.Viewer.Dossier.DataAccess;
using VELTATIA.TRS.Viewer.Dossier.DataAccess.Interface;
using VELTATIA.TRS.Viewer.UserManagement.DataAccess;
using VELTATIA.TRS.Viewer.UserManagement.DataAccess.Interface;
using VELTATIA.TRS.Viewer.UserManagement.Interface;
using VELTATIA.TRS.Viewer.UserManagement.Logic;

namespace VELTATIA.TRS.Viewer.Plugin
{
	/// <summary>
	/// The container that creates the class registered for an interface.
	/// </summary>
	public class DIContainerAccess
	{
		#region Class Members.

		private static readonly DIContainerAccess _instance = new DIContainerAccess();

		private readonly Dictionary<Type, Type> _registrations = new Dictionary<Type, Type>()
		{
			{ typeof(IAclEntryDBAccess), typeof(AclEntryDBAccess) },
			{ typeof(IUserGroupDBAccess), typeof(UserGroupDBAccess) },
			{ typeof(IDossierDBAccess), typeof(DossierDBAccess) },
			{ typeof(IUserGroupBusiness), typeof(UserGroupBusiness) },
			{ typeof(IAuditTrailService), typeof(AuditTrailService) }
		};

		#endregion

		/// <summary>
		/// Gets the container.
		/// </summary>
		public static DIContainerAccess Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// Creates the class registered for <typeparamref name="T"/> with the given constructor arguments.
		/// </summary>
		/// <typeparam name="T">The interface.</typeparam>
		/// <param name="args">The constructor arguments.</param>
		/// <returns>The new instance.</returns>
		public T Resolve<T>(List<object> args)
		{
			return (T)Activator.CreateInstance(_registrations[typeof(T)], args.ToArray());
		}

		/// <summary>
		/// Creates the service without a transaction and runs a function on it.
		/// </summary>
		/// <typeparam name="TService">The interface of the service.</typeparam>
		/// <typeparam name="TResult">The type of the result.</typeparam>
		/// <param name="func">The function.</param>
		/// <returns>The result of the function.</returns>
		public TResult ResolveFunc<TService, TResult>(Func<TService, TResult> func)
		{
			return func(Resolve<TService>(new List<object>() { false }));
		}
	}
}
