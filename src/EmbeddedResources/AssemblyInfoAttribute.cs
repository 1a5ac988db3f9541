/*
 * Attribute that takes one string, which its constructor ignores.
 */
using System;

namespace EmbeddedResources
{
	class AssemblyInfoAttribute : Attribute
	{
		public AssemblyInfoAttribute(String str)
		{
		}
	}
}
