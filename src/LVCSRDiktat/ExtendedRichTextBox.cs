/*
 * Extends RichTextBox with simple selection style properties, clickable links kept in a side list,
 * a SelectionLength that behaves alike on .NET and Mono, and suspended layout around batch edits.
 * Character style maps onto the selection font, offset type onto SelectionCharOffset and list type
 * onto SelectionBullet. Line spacing, the spacing before and after, and list details are kept in
 * fields of the control. Each link is recorded as start and length and found again on mouse up
 * from the character index under the pointer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LVCSRDiktat
{
    /// <summary>
    /// RichTextBox with character and paragraph styles of the selection, links and suspended redrawing.
    /// </summary>
    public class ExtendedRichTextBox : RichTextBox
    {
        /// <summary>
        /// Win32 values for sending EM_SETCHARFORMAT with a CHARFORMAT2 through SendMessage;
        /// CFM_BACKCOLOR marks crBackColor as the field to apply.
        /// </summary>
        public const int WM_USER = 0x400;
        public const int EM_SETCHARFORMAT = WM_USER + 68;
        public const int CFM_BACKCOLOR = 0x04000000;

        /// <summary>
        /// Sequential layout and Unicode strings match the Win32 CHARFORMAT2W structure; cbSize
        /// must hold its marshalled size before it is sent.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CHARFORMAT2
        {
            public int cbSize;
            public int dwMask;
            public int dwEffects;
            public int yHeight;
            public int yOffset;
            public int crTextColor;
            public byte bCharSet;
            public byte bPitchAndFamily;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szFaceName;
            public short wWeight;
            public short sSpacing;
            public int crBackColor;
            public int lcid;
            public int dwReserved;
            public short sStyle;
            public short wKerning;
            public byte bUnderlineType;
            public byte bAnimation;
            public byte bRevAuthor;
            public byte bUnderlineColor;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(HandleRef hWnd, int msg, int wParam, ref CHARFORMAT2 lParam);

        public class CharStyle
        {
            public bool Bold;
            public bool Italic;
            public bool Link;
            public bool Strikeout;
            public bool Underline;
        }

        public class ParaLineSpacing
        {
            public enum LineSpacingStyle { Unknown, Single, OneAndHalf, Double, AtLeast, Exactly, Multiple }
            public int ExactSpacing;
            public LineSpacingStyle SpacingStyle;
        }

        public class ParaListStyle
        {
            public enum ListType { None, Bullet, Arabic, LowerAlpha, UpperAlpha, LowerRoman, UpperRoman }
            public enum ListStyle { NumberAndParenthesis, NumberInParenthesis, NumberAndPeriod, NumberOnly }
            public short BulletCharCode;
            public short NumberingStart;
            public ListStyle Style;
            public ListType Type;
        }

        public enum OffsetType { None, Superscript, Subscript }

        /// <summary>
        /// X holds a link's start index and Y its length in characters, not coordinates.
        /// </summary>
        private readonly List<KeyValuePair<Point, string>> links = new List<KeyValuePair<Point, string>>();
        private ParaLineSpacing lineSpacing = new ParaLineSpacing();
        private ParaListStyle listStyle = new ParaListStyle();
        private int spaceAfter;
        private int spaceBefore;

        public ExtendedRichTextBox()
        {
            MouseUp += new MouseEventHandler(ExtendedRichTextBox_MouseUp);
        }

        public CharStyle SelectionCharStyle
        {
            get
            {
                // SelectionFont is null when the selection mixes fonts; the control's Font then
                // stands in.
                Font f = SelectionFont ?? Font;
                return new CharStyle { Bold = f.Bold, Italic = f.Italic, Strikeout = f.Strikeout, Underline = f.Underline };
            }
            set
            {
                // Link has no font style of its own and is shown as underline; e.g. Bold plus Link
                // gives Bold|Underline. The getter cannot tell a link from underline, so Link
                // always reads false.
                FontStyle style = (value.Bold ? FontStyle.Bold : 0) | (value.Italic ? FontStyle.Italic : 0) | (value.Strikeout ? FontStyle.Strikeout : 0) | (value.Underline || value.Link ? FontStyle.Underline : 0);
                // Builds a font of the same family and size with exactly these styles, so any
                // style not set in value is cleared.
                SelectionFont = new Font(SelectionFont ?? Font, style);
            }
        }

        public Font SelectionFont2
        {
            get { return SelectionFont; }
            set { SelectionFont = value; }
        }

        public ParaLineSpacing SelectionLineSpacing
        {
            get { return lineSpacing; }
            set { lineSpacing = value; }
        }

        public ParaListStyle SelectionListType
        {
            get { return listStyle; }
            // Any type but None turns on the native bullets; the numbering details stay only in
            // the field.
            set { listStyle = value; SelectionBullet = value.Type != ParaListStyle.ListType.None; }
        }

        public OffsetType SelectionOffsetType
        {
            get { return SelectionCharOffset > 0 ? OffsetType.Superscript : SelectionCharOffset < 0 ? OffsetType.Subscript : OffsetType.None; }
            // Superscript raises the text 4 pixels and subscript lowers it 4; the getter looks
            // only at the sign, so any positive offset reads as Superscript.
            set { SelectionCharOffset = value == OffsetType.Superscript ? 4 : value == OffsetType.Subscript ? -4 : 0; }
        }

        public int SelectionSpaceAfter
        {
            get { return spaceAfter; }
            set { spaceAfter = value; }
        }

        public int SelectionSpaceBefore
        {
            get { return spaceBefore; }
            set { spaceBefore = value; }
        }

        /// <summary>
        /// Inserts aText at aPosition as a link to aHyperlink; a click on it opens the link.
        /// </summary>
        public void InsertLink(string aText, string aHyperlink, int aPosition)
        {
            Select(aPosition, 0);
            SelectedText = aText;
            // The new text is selected to colour and underline it; the CharStyle carries only
            // Link, so bold or italic taken over at the position is cleared.
            Select(aPosition, aText.Length);
            SelectionColor = Color.Blue;
            SelectionCharStyle = new CharStyle { Link = true };
            // Collapsing the caret after the link keeps later typing from taking its style.
            Select(aPosition + aText.Length, 0);
            // E.g. "abc" inserted at 5 is stored as (5, 3), and a click on characters 5 to 7
            // raises LinkClicked with aHyperlink.
            links.Add(new KeyValuePair<Point, string>(new Point(aPosition, aText.Length), aHyperlink));
        }

        private void ExtendedRichTextBox_MouseUp(object sender, MouseEventArgs e)
        {
            // GetCharIndexFromPosition returns the nearest character, so a click in empty space
            // beside a link can land on it.
            int pos = GetCharIndexFromPosition(e.Location);
            foreach (KeyValuePair<Point, string> link in links)
                if (pos >= link.Key.X && pos < link.Key.X + link.Key.Y)
                {
                    // The first matching link raises the box's own LinkClicked event; ranges are
                    // half-open, so start plus length is outside.
                    OnLinkClicked(new LinkClickedEventArgs(link.Value));
                    return;
                }
        }

        /// <summary>
        /// Select(start, length) with a negative length selects backwards from start on .NET, and
        /// a start past the end of the text selects nothing there. Mono throws instead, after it
        /// has already moved the start to at most the end of the text; this keeps .NET's result.
        /// </summary>
        public override int SelectionLength
        {
            get { return base.SelectionLength; }
            set
            {
                if (value >= 0) base.SelectionLength = value;
                else if (SelectionStart < TextLength)
                {
                    // end keeps the old start, which becomes the end of the backward selection
                    // once the start moves.
                    int end = SelectionStart;
                    SelectionStart = Math.Max(0, end + value);
                    base.SelectionLength = end - SelectionStart;
                }
            }
        }

        /// <summary>
        /// Begins a change of the text without redrawing.
        /// </summary>
        public virtual void TextUpdateBegin()
        {
            // Pair every call with TextUpdateEnd; SuspendLayout calls nest, and layout resumes
            // only after the last matching ResumeLayout.
            SuspendLayout();
        }

        public virtual void TextUpdateEnd()
        {
            TextUpdateEnd(false);
        }

        /// <summary>
        /// Ends the change and redraws the text.
        /// </summary>
        public virtual void TextUpdateEnd(bool aSkipSetEventMask)
        {
            ResumeLayout();
            Invalidate();
        }
    }
}
