/*
 * Loads versioned entries from an XML document and shows one entry each time the dialog opens, as
 * a title, a description and a list of clickable links. ChangeLogForm's Load handler first looks
 * for a file in a folder named after the two-letter UI language next to the executing assembly. If
 * that fails, it falls back to a manifest resource of the entry assembly. An index kept in
 * ConfigSettings picks the entry and is advanced after display, so successive openings cycle
 * through the entries. The check box state is saved back to ConfigSettings on close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Threading;

namespace A
{
    /// <summary>
    /// Mutable holder for one parsed version: a title, a description that starts empty rather than
    /// null, and a list of item strings.
    /// </summary>
    public sealed class ChangeLogEntry
    {
        string title;
        string description;
        /// <summary>
        /// Untyped list; the loader adds only strings, and the display loop casts each element to
        /// string, so any other element type would throw there.
        /// </summary>
        System.Collections.ArrayList items;

        public ChangeLogEntry(string title)
        {
            this.title = title;
            description = string.Empty;
            items = new System.Collections.ArrayList();
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        public System.Collections.ArrayList Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }

    }


    public sealed class ChangeLogForm : Form
    {
        LinkRichTextBox textBox;
        Font titleFont;
        Font bodyFont;
        Font itemFont;
        System.ComponentModel.IContainer components;
        Panel panel;
        CheckBox showCheckBox;
        Button closeButton;


        public ChangeLogForm()
        {
            InitializeComponent();

            titleFont = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
            bodyFont = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular);
            itemFont = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular);


            textBox = new LinkRichTextBox();
            textBox.ReadOnly = true;


            this.panel.Controls.Add(textBox);
            // Sized once from the panel's client area; nothing here resizes it later.
            textBox.Size = this.panel.ClientSize;

            this.textBox.LinkClicked += new LinkClickedEventHandler(TextBox_LinkClicked);
        }


        void ChangeLogForm_Load(object sender, EventArgs e)
        {
            List<ChangeLogEntry> entries = new List<ChangeLogEntry>();

            // Any failure while opening or parsing is swallowed by the empty catch, keeping
            // whatever entries were already collected; with none, the form closes itself.
            try
            {
                Stream stream = null;

                // A culture name shorter than two characters, such as the invariant culture's
                // empty name, skips the localized file and goes straight to the embedded resource.
                if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name.Length > 1)
                {
                    string language = System.Threading.Thread.CurrentThread.CurrentUICulture.Name.Substring(0, 2);
                    // Directory of the executing assembly's CodeBase with a fixed string removed;
                    // the localized file is then expected under a language subfolder with a fixed
                    // file name.
                    string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase).Replace(TH.NV(10231), "");
                    path = Path.Combine(path, Path.Combine(language, TH.NV(33807)));

                    if (File.Exists(path))
                    {
                        stream = File.OpenRead(path);
                    }
                }

                if (stream == null)
                {
                    Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();
                    stream = assembly.GetManifestResourceStream(TH.NV(33832));
                }

                if (stream != null)
                using (stream)
                {
                    XmlDocument document = new XmlDocument();
                    // With no resolver, external DTDs and entities referenced by the document are
                    // not fetched.
                    document.XmlResolver = null;
                    document.Load(stream);

                    XmlNode root = document.SelectSingleNode(TH.NV(33921));

                    if (root != null)
                    {
                        XmlNodeList versionNodes = root.SelectNodes(TH.NV(33938));

                        foreach (XmlNode versionNode in versionNodes)
                        {
                            XmlNode titleNode = versionNode.SelectSingleNode(TH.NV(1571));
                            XmlNode descriptionNode = versionNode.SelectSingleNode(TH.NV(33945));
                            XmlNodeList itemNodes = versionNode.SelectNodes(TH.NV(33954));

                            // A version node lacking the title or description child yields a null
                            // node here, and the resulting exception ends parsing; earlier entries
                            // are kept.
                            ChangeLogEntry entry = new ChangeLogEntry(titleNode.InnerText);
                            entry.Description = descriptionNode.InnerText;

                            foreach (XmlNode itemNode in itemNodes)
                            {
                                entry.Items.Add(itemNode.InnerText);
                            }

                            entries.Add(entry);
                        }
                    }

                    stream.Close();
                }
            }
            catch
            {
            }

            if (entries.Count > 0)
            {
                // The stored index picks the entry, and an index past the end wraps to 0; e.g. a
                // stored 5 with 3 entries shows entry 0.
                int index = ConfigSettings.Instance.TipOfDayIndex;
                if (index >= entries.Count)
                {
                    index = 0;
                }

                ChangeLogEntry current = entries[index];
                // Selection properties set with no text selected apply to text appended
                // afterwards, so each style must be set before its AppendText.
                this.textBox.SelectionIndent = 10;
                this.textBox.SelectionAlignment = HorizontalAlignment.Center;

                this.textBox.SelectionFont = titleFont;
                this.textBox.AppendText(current.Title);
                this.textBox.AppendText(Environment.NewLine);
                this.textBox.AppendText(Environment.NewLine);

                this.textBox.SelectionAlignment = HorizontalAlignment.Left;
                this.textBox.SelectionFont = bodyFont;
                this.textBox.AppendText(current.Description);
                this.textBox.AppendText(Environment.NewLine);
                this.textBox.AppendText(Environment.NewLine);

                this.textBox.SelectionColor = Color.Gray;
                this.textBox.AppendText(TH.NV(33961));
                this.textBox.SelectionFont = itemFont;
                this.textBox.AppendText(Environment.NewLine);
                this.textBox.SelectionColor = Color.Black;
                this.textBox.AppendText(Environment.NewLine);
                this.textBox.AppendText(Environment.NewLine);

                int trackingId;
                string trackingSource;
                // Both out values go into every link built below.
                PK.VV(8705, out trackingId, out trackingSource);

                int number = 1;
                foreach (string item in current.Items)
                {
                    string link = item;

                    // With the separator at position k, the part before k is formatted into a link
                    // and the rest, separator included, is appended unchanged.
                    int separator = item.IndexOf(TH.NV(34066));
                    if (-1 != separator)
                    {
                        link = string.Format(TH.NV(34069), item.Substring(0, separator), trackingId, trackingSource);
                        link += item.Substring(separator);
                    }
                    else if (-1 == item.IndexOf(TH.NV(12120)))
                    {
                        link = string.Format(TH.NV(34069), item, trackingId, trackingSource);
                    }
                    else
                    {
                        link = string.Format(TH.NV(34116), item, trackingId, trackingSource);
                    }

                    // Several items get labels numbered from 1; a single item gets a fixed label
                    // with no number.
                    if (current.Items.Count > 1)
                    {
                        // Inserted one character before the end of the current text, which has
                        // just ended with a newline.
                        this.textBox.InsertLink(TH.NV(34163) + number, link, this.textBox.Text.Length - 1);
                        ++number;
                    }
                    else
                    {
                        this.textBox.InsertLink(TH.NV(34190), link, this.textBox.Text.Length - 1);
                    }

                    this.textBox.AppendText(Environment.NewLine);
                }

                // Advance and wrap so the next opening shows the following entry; with 3 entries,
                // showing entry 2 stores 0.
                ++index;
                if (index >= entries.Count)
                {
                    index = 0;
                }

                ConfigSettings.Instance.TipOfDayIndex = index;
            }
            else
            {
                this.Close();
            }
        }


        private void ChangeLogForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Saved on every close, including when Load closes the form because no entries were
            // found.
            ConfigSettings.Instance.ShowTOD = showCheckBox.Checked;
        }


        private void TextBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Drops everything up to and including the first separator and opens the rest; with no
            // separator, IndexOf gives -1, so the whole text from index 0 is opened.
            string link = e.LinkText.Substring(e.LinkText.IndexOf(TH.NV(34066)) + 1);
            Browser.Open(this, link);
        }


        protected override void Dispose(bool disposing)
        {
            // The fonts are created in the constructor rather than held by the designer container,
            // so they are disposed here on both the disposing and finalizer paths.
            titleFont.Dispose();
            bodyFont.Dispose();
            itemFont.Dispose();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeLogForm));
            this.panel = new Panel();
            this.showCheckBox = new CheckBox();
            this.closeButton = new Button();
            this.SuspendLayout();

            this.panel.BorderStyle = BorderStyle.Fixed3D;
            this.panel.Location = new Point(9, 8);
            this.panel.Name = TH.NV(34249);
            this.panel.Size = new Size(352, 192);
            this.panel.TabIndex = 6;

            this.showCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.showCheckBox.Checked = true;
            this.showCheckBox.CheckState = CheckState.Checked;
            this.showCheckBox.FlatStyle = FlatStyle.System;
            this.showCheckBox.ImeMode = ImeMode.NoControl;
            this.showCheckBox.Location = new Point(9, 208);
            this.showCheckBox.Name = TH.NV(34268);
            this.showCheckBox.Size = new Size(128, 24);
            this.showCheckBox.TabIndex = 5;
            this.showCheckBox.Text = TH.NV(34291);

            this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.closeButton.DialogResult = DialogResult.Cancel;
            this.closeButton.FlatStyle = FlatStyle.System;
            this.closeButton.ImeMode = ImeMode.NoControl;
            this.closeButton.Location = new Point(283, 208);
            this.closeButton.Name = TH.NV(10644);
            this.closeButton.Size = new Size(75, 23);
            this.closeButton.TabIndex = 4;
            this.closeButton.Text = TH.NV(10661);

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.ClientSize = new Size(370, 240);
            this.Controls.Add(this.panel);
            this.Controls.Add(this.showCheckBox);
            this.Controls.Add(this.closeButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject(TH.NV(31728));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = TH.NV(34332);
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = TH.NV(34361);
            this.Load += new EventHandler(ChangeLogForm_Load);
            this.FormClosed += new FormClosedEventHandler(ChangeLogForm_FormClosed);
            this.ResumeLayout(false);
        }
    }
}
