using System.Collections.Generic;
using System.Data.Common;

namespace ElleLix.Database.ConnectionManager
{
    /// <summary>A command parameter; wraps the provider's DbParameter that is handed to the command when it runs.</summary>
    public class DCMParameter
    {
        internal DbParameter m_DbParameter;

        internal DCMParameter(DbParameter parameter)
        {
            m_DbParameter = parameter;
        }

        public string Name
        {
            get { return m_DbParameter.ParameterName; }
            set { m_DbParameter.ParameterName = value; }
        }

        public object Value
        {
            get { return m_DbParameter.Value; }
            set { m_DbParameter.Value = value; }
        }

        public System.Data.ParameterDirection Direction
        {
            get { return m_DbParameter.Direction; }
            set { m_DbParameter.Direction = value; }
        }
    }

    /// <summary>The parameters of a command, in the order they are handed to the provider.</summary>
    public class DCMParameters
    {
        private List<DCMParameter> m_parameters = new List<DCMParameter>();

        public int Length
        {
            get { return m_parameters.Count; }
        }

        public DCMParameter this[int index]
        {
            get { return m_parameters[index]; }
        }

        /// <summary>The first parameter of that name, or null.</summary>
        public DCMParameter this[string name]
        {
            get { return m_parameters.Find(p => p.Name == name); }
        }

        public void Add(DCMParameter parameter)
        {
            m_parameters.Add(parameter);
        }
    }
}
