/*
 * Empty marker attribute, applicable once per property, not inherited.
 */
using System;
namespace MT_Normalizer
{
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	internal sealed class OptionalAttribute : Attribute
	{
	}
}
