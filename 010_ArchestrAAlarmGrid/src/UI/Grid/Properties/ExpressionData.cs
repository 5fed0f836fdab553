/*
 * Holds one IExpression together with its subscription handle, subscribed and activated flags, tag
 * type and the name, provider, node and value strings that go with it. The object owns the
 * expression: Dispose releases it and clears the reference, so a later Dispose call does nothing
 * and Expression then reads null. Every other member is a plain stored value with no checks.
 */
using System;
using ArchestrA.Visualization.GraphicLibraryPublic;
using ArchestrA.AlarmGrid.Common.Constants;

namespace ArchestrA.AlarmGrid.UI.Grid.Properties
{
    public class ExpressionData : IDisposable
    {
        #region Private Variables
        private IExpression m_expression;
        /// <summary>
        /// Set only by the constructor in this class. It is an internal field rather than a
        /// property, so other code in the assembly can overwrite it directly.
        /// </summary>
        internal int SubscriptionHandle;
        bool m_IsSubscribed;
        bool m_IsActivated;
        TagType m_TagType;
        string m_ExpressionName;
        string m_providerName;
        string m_Node;
        string m_Value;
        #endregion

        #region Public Properties
        public IExpression Expression
        {
            get
            {
                return m_expression;
            }
            set
            {
                // Replacing the expression here does not dispose the previous one; Dispose only
                // releases whatever expression is held at that moment.
                m_expression = value;
            }
        }

        public bool IsSubscribed
        {
            get
            {
                return m_IsSubscribed;
            }
            set
            {
                m_IsSubscribed = value;
            }
        }

        public bool IsActivated
        {
            get
            {
                return m_IsActivated;
            }
            set
            {
                m_IsActivated = value;
            }
        }

        public TagType TagType
        {
            get
            {
                return m_TagType;
            }
            set
            {
                m_TagType = value;
            }
        }

        public string ExpressionName
        {
            get
            {
                return m_ExpressionName;
            }
            set
            {
                m_ExpressionName = value;
            }
        }

        public string ProviderName
        {
            get
            {
                return m_providerName;
            }
            set
            {
                m_providerName = value;
            }
        }

        public string Node
        {
            get
            {
                return m_Node;
            }
            set
            {
                m_Node = value;
            }
        }
        
        public string Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// The object starts unsubscribed. IsActivated stays false by default, and the name,
        /// provider, node and value strings stay null until their setters run.
        /// </summary>
        public ExpressionData(IExpression expression, int subscriptionhandle) 
        {
            m_expression = expression;
            SubscriptionHandle = subscriptionhandle;
            m_IsSubscribed = false;
        }
        #endregion

        #region Public Methods

        public void Dispose()
        {
            // The null check together with clearing the field makes a repeated Dispose a no-op
            // instead of disposing the same expression twice.
            if (m_expression != null)
            {

                m_expression.Dispose();
                m_expression = null;

            }
        }
        #endregion
    }
}
