using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Office;
using Microsoft.Win32;

namespace LVCSRDiktat
{
    /// <summary>
    /// Class for easy COM Access to KWS
    /// </summary>
    public static class KwsAPI
    {
        /// <summary>
        /// Starts false and is only changed from outside this class.
        /// </summary>
        public static bool KWSExists = false;
    }

    /// <summary>
    /// one item for the command list
    /// </summary>
    public class GrammarItem
    {
        public string[] transcriptions;
        protected string name;
        protected string help;
        public GrammarItemType type;

        public string command
        {
            // Command key is the numeric type, a pipe, then the name, e.g. type 2 and name "Save"
            // give "2|Save".
            get { return ((ushort)type).ToString() + "|" + name; }
        }

        public string HelpText
        {
            get { return help; }
            set { help = value; }
        }

        /// <summary>
        /// Always returns false; no action is performed here.
        /// </summary>
        public bool DoAction()
        {
            return false;
        }

        public int CompareTo(object obj)
        {
            // Orders items by their transcriptions joined with ", "; a non-GrammarItem argument
            // becomes null and throws on its transcriptions.
            return string.Join(", ", transcriptions).CompareTo(string.Join(", ", (obj as GrammarItem).transcriptions));
        }

        /// <summary>
        /// Runs the walk on the control's UI thread via Invoke, since Parent and Handle are not
        /// read across threads.
        /// </summary>
        internal IntPtr GetOwnerForm(Control aControl)
        {
            IntPtr handle = IntPtr.Zero;
            aControl.Invoke((MethodInvoker)delegate()
            {
                // Climbs parents until a Form is found; returns IntPtr.Zero if the control has no
                // Form above it.
                while (aControl != null && !(aControl is Form))
                {
                    aControl = aControl.Parent;
                }
                if (aControl != null)
                    handle = aControl.Handle;
            });
            return handle;
        }

        public IntPtr OwnerForm = IntPtr.Zero;

    }

    public class GrammarCommand : GrammarItem
    {
        public GrammarCommand(GrammarCommandDelegate aCallback, string aName, string aTranscription, IntPtr aHandle)
        {
        }
    }

    public class GrammarButton : GrammarItem
    {
        public GrammarButton(Control aControl, string aTranscription)
        {
        }

        /// <summary>
        /// Uses the control's visible text as the spoken transcription.
        /// </summary>
        public GrammarButton(Control aControl) : this(aControl, aControl.Text) { }

        public GrammarButton(Control aControl, string aHelpText, params string[] aTranscriptions)
        {
        }

        public static GrammarButton AddAsUnique(List<GrammarItem> aList, Control aControl)
        {
            return null;
        }

        public static GrammarButton GetFromList(List<GrammarItem> aList, Control aControl)
        {
            return null;
        }
    }

    /// <summary>one item of a listview (must place the item in the list first)</summary>
    public class GrammarListViewItem : GrammarItem
    {
        public GrammarListViewItem(ListViewItem aControl, string aText) { }
    }

    public class KwsExtendedAPI
    {
        public enum KWSType
        {
            FULL, SIMPLE
        }

        //Variables
        public static KWSType currentKWSType = KWSType.FULL;

        /// <summary>
        ///  if KWS is running or not. It is possible that the KWS is actually running while this variable is 'false'!
        /// </summary>
        public static bool Running { get { return false; } }

        /// <summary>
        /// provides the KWS lib with the current grammar
        /// </summary>
        /// <param name="aCurrentForm">the current (focused) form</param>
        /// <param name="aList">list of grammar, loaded on demand</param>
        public static void SetGrammarOfCurrentWindow(Control aCurrentForm, List<GrammarItem> aList)
        {
        }

    }
}
