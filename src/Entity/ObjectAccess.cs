using VELTATIA.TRS.Viewer.Entity;

namespace VELTATIA.TRS.Viewer.UserManagement.Entity
{
	/// <summary>
	/// One access control entry: the privilege of a user or group on an object.
	/// </summary>
	public class ObjectAccess
	{
		/// <summary>
		/// Gets or sets the key of the entry.
		/// </summary>
		public long Key { get; set; }

		/// <summary>
		/// Gets or sets the key of the object.
		/// </summary>
		public long ObjectKey { get; set; }

		/// <summary>
		/// Gets or sets the key of the user or group.
		/// </summary>
		public long UserKey { get; set; }

		/// <summary>
		/// Gets or sets the product key.
		/// </summary>
		public long ProductKey { get; set; }

		/// <summary>
		/// Gets or sets the privilege flag.
		/// </summary>
		public long Privilege { get; set; }

		/// <summary>
		/// Gets or sets the code of the object type.
		/// </summary>
		public long TypeCode { get; set; }

		/// <summary>
		/// Gets the object type, read from <see cref="TypeCode"/>.
		/// </summary>
		public ObjectType Type
		{
			get { return (ObjectType)TypeCode; }
		}
	}
}
