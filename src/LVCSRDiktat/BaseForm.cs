using System.Collections.Generic;
using System.Windows.Forms;

namespace LVCSRDiktat
{
    public delegate void GrammarCommandDelegate(string aCommand);

    /// <summary>
    /// Kinds of the voice control grammar items.
    /// </summary>
    public enum GrammarItemType : ushort
    {
        COMMAND,
        BUTTON,
        LISTVIEWITEM
    }

    /// <summary>
    /// The base of the program's dialogs: its grammar items for voice control (switched off in
    /// KwsAPI) and the standard commands they call.
    /// </summary>
    public class BaseForm : Form
    {
        /// <summary>
        /// The voice commands of the dialog.
        /// </summary>
        public virtual List<GrammarItem> GetGrammarItems()
        {
            return new List<GrammarItem>();
        }

        /// <summary>
        /// A standard command of a dialog: "Close" closes it.
        /// </summary>
        public void OnStandardCommand(string aCommand)
        {
            if ("Close".Equals(aCommand)) Close();
        }
    }
}
