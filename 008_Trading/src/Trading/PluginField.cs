/*
 * Stores a field's long id, a short id derived from it, its Type and an optional format. The short
 * id is whatever follows the first dot of the long id. The two-argument constructor leaves the
 * format at the enum's default value.
 */
using System;
using MiroZa.quaviRel.Trading.Attributes;

namespace Trading
{
    internal sealed class PluginField
    {
        #region Constructors

        public PluginField(string longId, Type type, FormatType formatType)
        {
            m_shortId = LongToShort(longId);
            m_longId = longId;
            m_type = type;
            m_customFieldFormat = formatType;
        }

        public PluginField(string longId, Type type)
        {
            m_shortId = LongToShort(longId);
            m_longId = longId;
            m_type = type;
        }

        #endregion



        #region Properties

        public string ShortId
        {
            get { return m_shortId; }
        }

        public string LongId
        {
            get { return m_longId; }
        }

        public Type Type
        {
            get { return m_type; }
        }

        public FormatType CustomFieldFormat
        {
            get { return m_customFieldFormat; }
        }

        #endregion



        #region Private Helpers

        /// <summary>
        /// Splits at the first dot only, so "A.B.C" gives "B.C", and "Last", which has no dot, is
        /// returned whole. A null id throws when IndexOf is called.
        /// </summary>
        private static string LongToShort(string field)
        {
            int firstDotIndex = field.IndexOf('.');
            if (firstDotIndex < 0)
                return field;
            return field.Substring(firstDotIndex + 1);
        }

        #endregion



        #region Member Variables

        private string m_shortId;
        private string m_longId;
        private Type m_type;
        private FormatType m_customFieldFormat;

        #endregion
    }
}
