/*
 * Class-level attribute holding a plugin's capability flags. The constructor sets defaults: MMS
 * off, permanent order IDs, streaming on and multileg off. Named arguments at the use site
 * override them.
 */
using System;

namespace MiroZa.quaviRel.Trading.Attributes
{
	[AttributeUsage(AttributeTargets.Class,AllowMultiple = false,Inherited = false)]
	public class PluginAttribute : Attribute
	{
		public PluginAttribute()
		{
			SupportOfMMSShouldBeEnabled = false;
			AreOrderIDsPermanent = true;
			DataStreamingSupported = true;
			MultilegOrdersSupported = false;
		}

		/// <summary>
		/// Stays null unless it is set at the use site, since the constructor never assigns it.
		/// </summary>
		public string EntitlementBit { get; set; }
		public bool SupportOfMMSShouldBeEnabled { get; set; }
		public bool AreOrderIDsPermanent { get; set; }
		public bool DataStreamingSupported { get; set; }
		public bool MultilegOrdersSupported { get; set; }
	}
}
