/*
 * Marks a class with the symbol types it supports, keeping the params array exactly as passed,
 * which may be empty.
 */
using System;

namespace MiroZa.quaviRel.Trading.Attributes
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class SupportedSymbolTypesAttribute: Attribute
	{
		public SupportedSymbolTypesAttribute(params SymbolType[] Types)
		{
			SymbolTypes = Types;
		}

		public SymbolType[] SymbolTypes
		{
			get; set;
		}
	}
}
