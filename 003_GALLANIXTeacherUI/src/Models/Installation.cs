using System;

namespace GALLANIX.Teacher.UI.Models
{
	/// <summary>
	/// Holds one address; marked [Serializable] so runtime formatters can persist it.
	/// </summary>
	[Serializable]
	public class Installation
	{
		public string Address { get; set; }

		public Installation(string address)
		{
			Address = address;
		}
	}
}
