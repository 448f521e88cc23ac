/*
 * An Exception subclass with no members of its own; its constructors pass the message and inner
 * exception to the base.
 */
using System;

namespace VelriLia.Common
{
	public class CustomException : Exception
	{
		public CustomException()
		{
		}

		public CustomException(string message)
			: base(message)
		{
		}

		public CustomException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
