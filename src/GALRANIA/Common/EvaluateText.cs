/*
 * Converts a template between a stored form of double-quoted literals and bare <tag> names, a
 * displayed form where each tag shows as its option's ShowValue or Value, and a final string where
 * each tag becomes the subclass's OptionValue result. Subclasses supply the options, label and
 * Syntax. Normalize turns displayed text into the stored form and Localize does the reverse, while
 * Evaluate and Tags read the stored form. UpdateMenu builds a popup menu of the options, whose
 * items UpdateText and ToolTip read back.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.Utils;

namespace GALRANIA.Common
{
    internal abstract class EvaluateText
    {
        internal abstract string Label();
        internal abstract EvaluateOption[] Options();
        internal abstract Syntax SyntaxCheck();

        // Returns null when tag was not found.
        internal abstract string OptionValue(string tag, bool allowAllFields);
        
        /// <summary>
        /// WindowsPath turns every '/' into '\' and UnixPath does the reverse, in menus, Localize
        /// and Evaluate; Text leaves separators alone.
        /// </summary>
        internal enum Syntax
        {
            Text,
            WindowsPath,
            UnixPath
        }

        protected EvaluateText() { }

        internal void UpdateMenu(PopupMenu menu, ItemClickEventHandler clickHandler)
        {
            this.UpdateMenu(menu, clickHandler, new List<string>());
        }

        /// <summary>
        /// When a menu is given, every tagged option must first evaluate with allowAllFields set;
        /// otherwise an exception naming Label and the tag is thrown before anything is added.
        /// Options with a non-negative Id are renumbered from 0 even when menu is null.
        /// </summary>
        internal void UpdateMenu(PopupMenu menu, ItemClickEventHandler clickHandler, List<string> indexFieldNames)
        {
            if (menu != null)
            {
                foreach (EvaluateOption option in Options())
                {
                    if (!String.IsNullOrEmpty(option.Tag) && (this.OptionValue(option.Tag, true) == null))
                    {
                        throw new Exception(String.Format("Setup menu {0}: option {1} can't be evaluated", Label(), option.Tag));
                    }
                }
            }

            // Holds the current submenu for Menu and its nested one for SubMenu. They are reused
            // only while consecutive options carry the same captions, so options that share a Menu
            // but are not adjacent land in two submenus.
            BarSubItem[] subMenu = new BarSubItem[2];
            // Set by an option with a negative Id and no tag, which acts as a separator. The next
            // option that is not skipped passes it as the begin-group flag if it adds a top-level
            // item or opens a submenu, then resets it.
            bool addToFirstMenu = false;
            int id = 0;
            int indexValue1Id = -1;

            foreach (EvaluateOption option in Options())
            {
                if (0 > option.Id)
                {
                    if (String.IsNullOrEmpty(option.Tag))
                    {
                        addToFirstMenu = true;
                    }
                    continue;
                }

                // A lone backslash option is left out of plain-text menus, gets no new Id and
                // leaves a pending group start in place.
                if (("\\" == option.Value) && (SyntaxCheck() == Syntax.Text))
                {
                    continue;
                }
                option.Id = id++;
                option.UpdateShow(indexFieldNames);
                // Later options receive this Id in Caption; options before it see -1.
                if ("<IndexValue1>" == option.Tag || "<çàùexValue1>" == option.Tag)
                {
                    indexValue1Id = option.Id;
                }
                string show = option.Caption(indexValue1Id, indexFieldNames);
                string value = option.Value;
                switch (SyntaxCheck())
                {
                    case Syntax.WindowsPath:
                        show = show.Replace('/', '\\');
                        value = value.Replace('/', '\\');
                        break;
                    case Syntax.UnixPath:
                        show = show.Replace('\\', '/');
                        value = value.Replace('\\', '/');
                        break;
                }
                if ((menu != null) && (clickHandler != null) && !String.IsNullOrEmpty(show))
                {
                    BarButtonItem subItem = new BarButtonItem(menu.Manager, show);
                    subItem.Id = option.Id;
                    subItem.Tag = new EvaluateOption(option, value);
                    subItem.ItemClick += clickHandler;

                    if (String.IsNullOrEmpty(option.Menu))
                    {
                        menu.ItemLinks.Add(subItem, addToFirstMenu);
                    }
                    else if (String.IsNullOrEmpty(option.SubMenu))
                    {
                        if ((subMenu[0] == null) || (subMenu[0].Caption != option.Menu))
                        {
                            subMenu[0] = new BarSubItem(menu.Manager, option.Menu);
                            subMenu[1] = null;
                            menu.ItemLinks.Add(subMenu[0], addToFirstMenu);
                        }
                        subMenu[0].ItemLinks.Add(subItem);
                    }
                    else
                    {
                        if ((subMenu[1] == null) || (subMenu[1].Caption != option.SubMenu))
                        {
                            subMenu[1] = new BarSubItem(menu.Manager, option.SubMenu);
                            subMenu[0].ItemLinks.Add(subMenu[1]);
                        }
                        subMenu[1].ItemLinks.Add(subItem);
                    }
                }
                addToFirstMenu = false;
            }
        }

        /// <summary>
        /// Drops every double quote, turns &lt;Quote&gt; into a real quote, then replaces each tag
        /// by ShowValue if it has one, otherwise by Value. With option &lt;A&gt; showing {A},
        /// stored "x/"&lt;A&gt; becomes x/{A}, or x\{A} under WindowsPath.
        /// </summary>
        internal string Localize(string text)
        {
            string newText = text.Replace("\"", "").Replace("<Quote>", "\"");
            foreach (EvaluateOption option in Options())
            {
                if (!String.IsNullOrEmpty(option.Tag))
                {
                    if (!String.IsNullOrEmpty(option.ShowValue))
                    {
                        newText = newText.Replace(option.Tag, option.ShowValue); // Proposed
                    }
                    newText = newText.Replace(option.Tag, option.Value); // Actual
                }
            }
            switch (SyntaxCheck())
            {
                case Syntax.WindowsPath:
                    return newText.Replace('/', '\\');
                case Syntax.UnixPath:
                    return newText.Replace('\\', '/');
            }
            return newText;
        }

        /// <summary>
        /// Reverses Localize, scanning options from last to first and wrapping each ShowValue and
        /// Value found as a quoted tag. Tracing {A}/x with option &lt;A&gt; showing {A}: the
        /// replacement gives "&lt;A&gt;"/x, the leading quote is dropped since the text began with
        /// a brace and now starts with a tag, and a closing quote is added, giving &lt;A&gt;"/x".
        /// </summary>
        internal string Normalize(string localizedText)
        {
            if (String.IsNullOrEmpty(localizedText))
            {
                return String.Empty;
            }

            string newText = localizedText;
            // A quote typed in the text is kept as the <Quote> tag between two literals.
            newText = newText.Replace("\"", "\"<Quote>\"");
            for (int option = Options().Length; --option >= 0; )
            {
                EvaluateOption cur = Options()[option];
                if (!String.IsNullOrEmpty(cur.Tag))
                {
                    if (!String.IsNullOrEmpty(cur.ShowValue))
                    {
                        newText = newText.Replace(cur.ShowValue, String.Format("\"{0}\"", cur.Tag)); // Proposed
                    }
                    newText = newText.Replace(cur.Value, String.Format("\"{0}\"", cur.Tag)); // Actual
                }
            }
            if (localizedText.StartsWith("{") && newText.StartsWith("\"<"))
            {
                newText = newText.Substring(1);
            }
            else
            {
                newText = "\"" + newText;
            }
            if (localizedText.EndsWith("}") && newText.EndsWith(">\""))
            {
                newText = newText.Substring(0, newText.Length - 1);
            }
            else
            {
                newText += "\"";
            }
            // Adjacent tags lose the empty literal between them, so <A>""<B> becomes <A><B>.
            newText = newText.Replace(">\"\"<", "><");

            // Any '{' left after the replacements, including one typed inside a literal, makes the
            // text invalid.
            if (newText.Contains("{"))
            {
                throw new Exception();
            }
            return newText;
        }

        /// <summary>
        /// Inserts ShowValue, or Value when ShowValue is empty, at the caret, replacing any
        /// selection; when both are empty the whole text is cleared.
        /// </summary>
        internal static void UpdateText(TextEdit textControl, BarItem button)
        {
            string text = ((EvaluateOption)button.Tag).ShowValue; // Proposed
            if (String.IsNullOrEmpty(text)) // Use Actual when "Proposed" is not provided.
            {
                text = ((EvaluateOption)button.Tag).Value; // Actual
            }
            if (String.IsNullOrEmpty(text))
            {
                textControl.Text = String.Empty;
            }
            else
            {
                textControl.SelectedText = text;
            }
        }

        /// <summary>
        /// Shows the item's Help at the bottom right for menu links whose item carries an option,
        /// and hides the hint otherwise, including when Help is empty.
        /// </summary>
        internal static void ToolTip(BarManager barManager, BarItemLink buttonLink)
        {
            string toolTip = (buttonLink == null) || !buttonLink.IsLinkInMenu || (buttonLink.Item.Tag == null) ? String.Empty : ((EvaluateOption)buttonLink.Item.Tag).Help;
            if (String.IsNullOrEmpty(toolTip))
            {
                barManager.GetToolTipController().HideHint();
            }
            else
            {
                ToolTipControllerShowEventArgs e = new ToolTipControllerShowEventArgs();
                e.ToolTipLocation = ToolTipLocation.RightBottom;
                e.SuperTip = new SuperToolTip();
                e.SuperTip.Items.Add(toolTip);
                barManager.GetToolTipController().ShowHint(e);
            }
        }

        // Returns list of all <tag> found in text.
        internal string[] Tags(string text)
        {
            List<string> tags = new List<string>();
            if (0 < text.Length)
            {
                // Wrapping in quotes and deleting each pair of adjacent quotes puts literals at
                // even positions and tags at odd positions after the split, and the quote inserted
                // between adjacent tags gives each its own slot. Unbalanced quotes are not
                // rejected here.
                string[] quoteDelimiters = String.Format("\"{0}\"", text).Replace("\"\"", "").Replace("><", ">\"\"<").Split('\"');
                bool inTag = false;
                foreach (string quoteDelimiter in quoteDelimiters)
                {
                    if (inTag)
                    {
                        tags.Add(quoteDelimiter);
                    }
                    inTag = !inTag;
                }
            }
            return tags.ToArray();
        }

        /// <summary>
        /// Tracing "C:/a/"&lt;A&gt;: the cleaned text C:/a/"&lt;A&gt;" splits into C:/a/, &lt;A&gt;
        /// and an empty literal, giving C:/a/ plus the value of &lt;A&gt;. Empty text returns
        /// empty.
        /// </summary>
        protected string Evaluate(string text)
        {
            string result = string.Empty;
            if (0 < text.Length)
            {
                string[] quoteDelimiters = String.Format("\"{0}\"", text).Replace("\"\"", "").Replace("><", ">\"\"<").Split('\"');
                bool inTag = false;
                foreach (string quoteDelimiter in quoteDelimiters)
                {
                    if (inTag)
                    {
                        string optionValue = this.OptionValue(quoteDelimiter);
                        if (optionValue == null)
                        {
                            throw new Exception();
                        }
                        result += optionValue;
                    }
                    else
                    {
                        result += quoteDelimiter;
                    }
                    inTag = !inTag;
                }
                // An even number of parts leaves the last one in a tag slot, meaning the quotes
                // did not balance.
                if (!inTag)
                {
                    throw new Exception();
                }

                switch (SyntaxCheck())
                {
                    case Syntax.WindowsPath:
                        result = result.Trim();
                        result = result.Replace('/', '\\');
                        if (result.EndsWith("\\"))
                        {
                            throw new Exception();
                        }
                        break;
                    case Syntax.UnixPath:
                        result = result.Trim();
                        result = result.Replace('\\', '/');
                        if (result.EndsWith("/"))
                        {
                            throw new Exception();
                        }
                        break;
                }
            }
            return result;
        }

        internal string OptionValue(string tag)
        {
            if ("<Quote>" == tag)
            {
                return "\"";
            }

            return OptionValue(tag, false);
        }

        #region Helpers

        /// <summary>
        /// In strict mode a null list or an index at or past its end throws; with allowAllFields
        /// set, both go on to Utilities.GetValue.
        /// </summary>
        internal static string GetValue(IList<string> indexFieldValues, int indexFieldIndex, bool allowAllFields)
        {
            if (!allowAllFields)
            {
                if ((indexFieldValues == null) || (indexFieldIndex >= indexFieldValues.Count))
                {
                    throw new Exception();
                }
            }
            return Utilities.GetValue(indexFieldValues, indexFieldIndex);
        }
        #endregion
    }
}
