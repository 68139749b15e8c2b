// REPLACEMENT of the outside library SearchableControls (its find and replace dialog), which has no
// served package: only the members the program calls, written from its callers.
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SearchableControls
{
    public delegate void SearchEventHandler(object sender, SearchEventArgs e);
    public delegate void ReplaceEventHandler(object sender, ReplaceEventArgs e);

    public class SearchEventArgs : EventArgs
    {
        public SearchEventArgs(Regex aExpression, bool aFirstSearch, bool aWholeWord)
        {
            SearchRegularExpression = aExpression;
            FirstSearch = aFirstSearch;
            WholeWord = aWholeWord;
        }

        public Regex SearchRegularExpression { get; private set; }
        public bool FirstSearch { get; private set; }
        /// <summary>With a whole word, groups 1 and 3 of the expression hold the boundaries around the word.</summary>
        public bool WholeWord { get; private set; }
        public bool RestartedFromDocumentTop { get; set; }
        public bool Successful { get; set; }
    }

    public class ReplaceEventArgs : EventArgs
    {
        public ReplaceEventArgs(string aReplaceText)
        {
            ReplaceText = aReplaceText;
        }

        public string ReplaceText { get; private set; }
    }

    /// <summary>
    /// Find (and replace) dialog over a text control; the control does the searching on SearchRequested.
    /// </summary>
    public class FindDialog : Form
    {
        public enum SearchModes { Ready, Searching, SearchFailed, SearchFinished }

        public event SearchEventHandler SearchRequested;
        public event ReplaceEventHandler ReplaceRequested;

        public Control ParentControl { get; set; }
        public bool ReplaceAvailable { get; set; }
        public Regex SearchRegularExpression { get; set; }
        public SearchModes SearchMode { get; set; }

        private readonly TextBox tbSearch = new TextBox();
        private readonly TextBox tbReplace = new TextBox();
        private readonly CheckBox chWholeWord = new CheckBox();
        private readonly CheckBox chMatchCase = new CheckBox();
        private readonly Button buFind = new Button();
        private readonly Button buReplace = new Button();
        private readonly Button buReplaceAll = new Button();
        private string searchedText;
        private bool found;

        public FindDialog()
        {
            Text = "Najít";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 110);
            tbSearch.SetBounds(10, 10, 240, 20);
            tbReplace.SetBounds(10, 38, 240, 20);
            chWholeWord.SetBounds(10, 66, 120, 20);
            chWholeWord.Text = "Celá slova";
            chMatchCase.SetBounds(130, 66, 150, 20);
            chMatchCase.Text = "Rozlišovat velikost";
            buFind.SetBounds(260, 8, 90, 24);
            buFind.Text = "Najít další";
            buFind.Click += delegate { Search(); };
            buReplace.SetBounds(260, 36, 90, 24);
            buReplace.Text = "Nahradit";
            buReplace.Click += delegate { Replace(); };
            buReplaceAll.SetBounds(260, 64, 90, 24);
            buReplaceAll.Text = "Nahradit vše";
            buReplaceAll.Click += delegate { while (Replace()) { } SearchMode = SearchModes.Ready; };
            Controls.AddRange(new Control[] { tbSearch, tbReplace, chWholeWord, chMatchCase, buFind, buReplace, buReplaceAll });
            AcceptButton = buFind;
            FormClosing += delegate (object s, FormClosingEventArgs e) { if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; Hide(); } };
        }

        public string SearchText
        {
            get { return tbSearch.Text; }
            set { tbSearch.Text = value; }
        }

        public string ReplaceText
        {
            get { return tbReplace.Text; }
            set { tbReplace.Text = value; }
        }

        public bool WholeWord
        {
            get { return chWholeWord.Checked; }
            set { chWholeWord.Checked = value; }
        }

        public void Show(string aSearchText, bool aReplace)
        {
            tbSearch.Text = aSearchText;
            Show(aReplace);
        }

        public void Show(bool aReplace)
        {
            bool replace = aReplace && ReplaceAvailable;
            Text = replace ? "Najít a nahradit" : "Najít";
            tbReplace.Visible = buReplace.Visible = buReplaceAll.Visible = replace;
            SearchMode = SearchModes.Ready;
            if (!Visible) Show(ParentControl == null ? null : ParentControl.FindForm());
            Activate();
        }

        /// <summary>
        /// Finds the next match of the search text in the parent control.
        /// </summary>
        public void Search()
        {
            bool first = false;
            if (SearchRegularExpression == null || !tbSearch.Text.Equals(searchedText))
            {
                searchedText = tbSearch.Text;
                string pattern = Regex.Escape(searchedText);
                if (chWholeWord.Checked) pattern = @"(^|\W)(" + pattern + @")(\W|$)";
                SearchRegularExpression = new Regex(pattern, chMatchCase.Checked ? RegexOptions.None : RegexOptions.IgnoreCase);
                first = true;
                found = false;
            }
            SearchEventArgs e = new SearchEventArgs(SearchRegularExpression, first, chWholeWord.Checked);
            SearchMode = SearchModes.Searching;
            if (SearchRequested != null) SearchRequested(this, e);
            if (e.Successful)
            {
                found = true;
                SearchMode = SearchModes.Ready;
            }
            else SearchMode = found ? SearchModes.SearchFinished : SearchModes.SearchFailed;
        }

        /// <summary>
        /// Replaces the found text and finds the next match; false when there is none.
        /// </summary>
        public bool Replace()
        {
            if (SearchRegularExpression != null && SearchMode == SearchModes.Ready && found && ReplaceRequested != null)
                ReplaceRequested(this, new ReplaceEventArgs(tbReplace.Text));
            Search();
            return SearchMode == SearchModes.Ready;
        }

        /// <summary>
        /// Moves the dialog so that it does not cover aRect (screen coordinates).
        /// </summary>
        public void SetPositionOutside(Rectangle aRect)
        {
            if (!Bounds.IntersectsWith(aRect)) return;
            Top = aRect.Top - Height > 0 ? aRect.Top - Height : aRect.Bottom;
        }
    }
}
