/*
 * Defines the grid's exception types; every type here except UserException derives from
 * UserException, which replaces Exception.Message with its own stored text. The plain subclasses
 * pass a ready message through the base constructor. The others keep the offending value and
 * rebuild Message on every read by passing a resource key and that value to
 * StringUtil.GetErrorMessage. LogicException and CannotFindAlarmException set no text, so their
 * Message is null.
 */
using System;
using ArchestrA.AlarmGrid.Common.Util;

namespace ArchestrA.AlarmGrid.Common.Exception
{
    /// <summary>
    /// Stores the text in m_msg rather than handing it to System.Exception, so only this Message
    /// override returns it.
    /// </summary>
    public class UserException : System.Exception
    {
        private string m_msg;

        /// <summary>
        /// Leaves m_msg null, so Message returns null unless a subclass overrides it.
        /// </summary>
        public UserException()
        {
        }

        public UserException(string msg)
        {
            m_msg = msg;
        }

        public override string Message
        {
            get 
            {
                return m_msg;
            }
        }
    }

    public class LogicException : UserException
    {
        public LogicException()
        {
        }
    }

    /// <summary>
    /// Adds no data and its Message stays null, so callers tell it apart only by its type.
    /// </summary>
    public class CannotFindAlarmException :
        LogicException
    {
        public CannotFindAlarmException()
        {

        }
    }

    public class ContextMenuException : UserException
    {
        public ContextMenuException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Internal, like AlarmColorException and CustomMessageException, so only this assembly can
    /// name it in a throw or a catch.
    /// </summary>
    internal class RuntimeBehaviorException : UserException
    {
        public RuntimeBehaviorException(string message)
            : base(message)
        {
        }
    }

    internal class AlarmColorException : UserException
    {
        public AlarmColorException(string message)
            : base(message)
        {
        }
    }

    internal class CustomMessageException : UserException
    {
        public CustomMessageException(string message)
            : base(message)
        {
        }
    }

    public class DBException : UserException
    {
        public DBException(string message)
            : base(message)
        {
        }
    }

    public class InvalidColumnException : UserException
    {
        private string m_ColumnName;

        /// <summary>
        /// The column name is stored as given; a null name is passed to the formatter unchanged
        /// when Message is read.
        /// </summary>
        public InvalidColumnException(string columnName)
        {
            m_ColumnName = columnName;
        }

        /// <summary>
        /// Formats on every read, so the text is built when Message is accessed rather than fixed
        /// when the exception is created.
        /// </summary>
        public override string Message
        {
            get 
            {
                return StringUtil.GetErrorMessage("Error_InvalidColumn", new object[] { m_ColumnName });
            }
        }
    }

    public class InvalidOperatorException : UserException
    {
        private string m_OperatorName;

        public InvalidOperatorException(string operatorName)
        {
            m_OperatorName = operatorName;
        }

        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_InvalidOperator", new object[] { m_OperatorName });
            }
        }
    }

    public class InvalidFilterNodeValueException  : UserException 
    {
        private string m_ValueName;

        public InvalidFilterNodeValueException (string valueName)
        {
            m_ValueName = valueName;
        }

        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_InvalidValue", new object[] { m_ValueName });
            }
        }
    }

    public class MoveNodeToChildException : UserException 
    {
        /// <summary>
        /// Both nodes are required: Message dereferences NodeName on each one, so passing null
        /// makes reading Message throw NullReferenceException.
        /// </summary>
        private Entity.Filter.FilterNode m_movedNode;
        private Entity.Filter.FilterNode m_toNode;

        public MoveNodeToChildException(Entity.Filter.FilterNode movedNode, Entity.Filter.FilterNode toNode)
        {
            m_movedNode = movedNode;
            m_toNode = toNode;
        }

        public override string Message
        {
            get
            {
                // The moved node's name is passed first and the target node's name second.
                return StringUtil.GetErrorMessage("Error_MoveNodeToChild", new object[] { m_movedNode.NodeName, m_toNode.NodeName });
            }
        }
    }

    public class InputException : UserException
    {
        public InputException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The Lexical exception classes share one shape: they store the offending text and format it
    /// under a resource key specific to each class.
    /// </summary>
    public class LexicalInvalidCharExceptions : UserException
    {
        private string m_invalidchar;

        public LexicalInvalidCharExceptions(string invalidchar)
        {
            m_invalidchar = invalidchar;
        }

        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_LexicalInvalidCharactor", new object[] { m_invalidchar });
            }
        }

    }

    public class LexicalInvalidOperatorExceptions : UserException
    {
        private string m_invalidchar;

        public LexicalInvalidOperatorExceptions(string invalidchar)
        {
            m_invalidchar = invalidchar;
        }

        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_LexicalInvalidOperator", new object[] { m_invalidchar });
            }
        }
    }

    public class LexicalWrongNumberExceptions : UserException
    {
        private string m_invalidchar;

        public LexicalWrongNumberExceptions(string invalidchar)
        {
            m_invalidchar = invalidchar;
        }

        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_LexicalWrongNumber", new object[] { m_invalidchar });
            }
        }
    }

    public class LexicalWrongStringExceptions : UserException
    {
        private string m_invalidchar;

        public LexicalWrongStringExceptions(string invalidchar)
        {
            m_invalidchar = invalidchar;
        }

        public override string Message
        {
            get
            {
                // The key here is Error_LexicalIncompleteString, not one matching the class name.
                return StringUtil.GetErrorMessage("Error_LexicalIncompleteString", new object[] { m_invalidchar });
            }
        }

    }

    public class LexicalWrongSymbolExceptions : UserException
    {
        private string m_invalidchar;

        public LexicalWrongSymbolExceptions(string invalidchar)
        {
            m_invalidchar = invalidchar;
        }

        public override string Message
        {
            get
            {
                return StringUtil.GetErrorMessage("Error_LexicalWrongSymbol", new object[] { m_invalidchar });
            }
        }
    }
}
