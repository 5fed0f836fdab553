/*
 * A TextBox that carries an integer index, -1 until a caller sets it.
 */
using System.Windows.Forms;


namespace SequencerEditor
{
    public class NameEditBoxWithIndex : System.Windows.Forms.TextBox
    {
        private int m_inx;

        public NameEditBoxWithIndex()
        {
            m_inx = -1;
        }

        public int inx 
        {
            get { return m_inx; }
            set { m_inx = value; }
        }

    }
}
