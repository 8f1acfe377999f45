using System;

namespace MiroZa.quaviRel.Trading.Attributes
{
    /// <summary>
    /// Attribute which defines supported multi-leg order actions for the plugin
    /// <para>
    /// If multi-leg orders are not supported, this attribute must not be added to the plugin or set to null
    /// </para>
    /// <para>Any multi-leg action that is not supported by the plugin is not added to the client</para>
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class SupportedMultilegOrderActionsAttribute : Attribute
    {
        /// <summary>
        /// Constructs new instance of <see cref="SupportedMultilegOrderActionsAttribute"/>
        /// </summary>
        /// <param name="Actions">Multi-leg actions supported by plugin</param>
        public SupportedMultilegOrderActionsAttribute(params OrderAction[] Actions)
        {
            OrderActions = Actions;
        }

        /// <summary>
        /// Gets supported multi-leg order actions
        /// </summary>
        public OrderAction[] OrderActions { get; set; }
    }
}
