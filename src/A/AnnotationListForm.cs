/*
 * Shows the current recording's annotations in a three-column list view of index, time range and
 * label, and lets the user select, edit or delete them and control playback. On load it builds the
 * columns, fills the rows and subscribes LoadAnnotations to
 * UpdateDispatcher.Instance.AnnotationsChanged, so every later raise rebuilds the list. On close
 * it unsubscribes and redraws the owning AnnotationPanel. Each row's Tag holds its AnnotationItem,
 * which is how the selection, edit and delete handlers reach the data. Key shortcuts in
 * ProcessCmdKey are forwarded to UpdateDispatcher while a recording is available.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalriDor.TimeMorph.Trackview;
using ZalriDor.TimeMorph;
using VoiceAgain;

namespace A
{
    public sealed partial class AnnotationListForm : Form
    {
        /// <summary>
        /// Starts as the list passed to the constructor. LoadAnnotations replaces it with the
        /// playlist's Annotations whenever a playlist is returned, and DeleteSelected searches it
        /// by reference.
        /// </summary>
        private List<AnnotationItem> annotationList;
        /// <summary>
        /// The panel that performs the actual removal of an annotation; it is redrawn after edits,
        /// after deletes and on close.
        /// </summary>
        private AnnotationPanel ownerView;

        /// <summary>
        /// Only stores the arguments. The list view stays empty until OnFormLoad runs, since
        /// columns and rows are built there.
        /// </summary>
        public AnnotationListForm(ref List<AnnotationItem> annotations,AnnotationPanel owner)
        {
            this.InitializeComponent();
            ownerView=owner;
            annotationList=annotations;

        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            CreateColumns();
            LoadAnnotations();
            // The first fill happens directly above; from here on, every AnnotationsChanged raise
            // calls LoadAnnotations again.
            UpdateDispatcher.Instance.AnnotationsChanged += LoadAnnotations;
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            // UpdateDispatcher.Instance is shared, so without this the delegate would keep the
            // closed form reachable and keep calling LoadAnnotations on it.
            UpdateDispatcher.Instance.AnnotationsChanged -= LoadAnnotations;
            ownerView.Redraw();
        }

        /// <summary>
        /// When RaiseCurrentRecordingRequested returns null nothing changes: the rows, the field
        /// and the title keep their previous values.
        /// </summary>
        private void LoadAnnotations()
        {
            PlaylistHolder playlist = UpdateDispatcher.Instance.RaiseCurrentRecordingRequested();
            if(playlist!=null)
            {
                annotationList = playlist.Annotations;
                // Sorts the playlist's own list object in place, so the AnnotationItemComparer
                // order applies to every holder of that list and not only to the rows built next.
                annotationList.Sort(new AnnotationItemComparer());
                PopulateList();
                // The title is the TH.NV(35061) string followed by the playlist name.
                this.Text = TH.NV(35061) + playlist.Name;
            }
        }

        /// <summary>
        /// Clearing first means a second call does not duplicate columns. The column order (index,
        /// time, label) matches the subitem order used by PopulateList and the SubItems[1] and [2]
        /// indexes in EditSelected. The widths add up to 26 + 100 + 280 = 406, which fits the
        /// 420-pixel list view.
        /// </summary>
        private void CreateColumns()
        {
            annotationListView.Columns.Clear();
            ColumnHeader indexColumn = new ColumnHeader();
            indexColumn.Name = TH.NV(35104);
            indexColumn.Text = TH.NV(34066);
            indexColumn.Width = 26;
            indexColumn.TextAlign = HorizontalAlignment.Right;
            annotationListView.Columns.Add(indexColumn);
            ColumnHeader timeColumn = new ColumnHeader();
            timeColumn.Name = TH.NV(35119);
            timeColumn.Text = TH.NV(34856);
            timeColumn.Width = 100;
            timeColumn.TextAlign = HorizontalAlignment.Left;
            annotationListView.Columns.Add(timeColumn);
            ColumnHeader labelColumn = new ColumnHeader();
            labelColumn.Name = TH.NV(35132);
            labelColumn.Text = TH.NV(35145);
            labelColumn.Width = 280;
            int columnIndex = annotationListView.Columns.Add(labelColumn);
        }

        /// <summary>
        /// Rebuilds every row from annotationList rather than patching it, which is why both loads
        /// and deletes call it.
        /// </summary>
        private void PopulateList()
        {
            annotationListView.Items.Clear();
            foreach(AnnotationItem annotation in annotationList)
            {
                ListViewItem item = new ListViewItem(annotation.Index.ToString());
                string startText = TimelineState.Instance.GetPeriodDisplay(annotation.Time);
                string endText = TimelineState.Instance.GetPeriodDisplay(annotation.TimeEnd);
                // The time cell joins the start and end period displays with the TH.NV(35154)
                // string. EditSelected builds the same text, so an edited row matches a freshly
                // loaded one.
                ListViewItem.ListViewSubItem timeSubItem = item.SubItems.Add(startText + TH.NV(35154) + endText);
                item.SubItems.Add(annotation.LabelText);
                // The Tag holds a reference to the AnnotationItem itself, so edits made through
                // the row change the object in annotationList.
                item.Tag = annotation;
                ListViewItem addedItem = annotationListView.Items.Add(item);
            }
            // Play and stop are disabled first and re-enabled only when a recording exists and at
            // least one row was added. For example, a playlist with zero annotations leaves both
            // buttons disabled.
            playButton.Enabled = false;
            stopButton.Enabled = false;
            if (UpdateDispatcher.Instance.RaiseCurrentRecordingRequested() != null)
            {
                if (annotationListView.Items.Count > 0)
                {
                    playButton.Enabled = true;
                    stopButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Runs before the focused control handles the key, so the shortcuts work even while the
        /// list view has focus. Returning true consumes the key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool handled = false;
            if (UpdateDispatcher.Instance.RaiseCurrentRecordingRequested() != null)
            {
                // 256 and 260 are WM_KEYDOWN and WM_SYSKEYDOWN; key-up and character messages are
                // passed on to the base handler, and the shortcuts only apply while
                // UpdateDispatcher.Instance.RaiseCurrentRecordingRequested() returns a playlist.
                if (msg.Msg == 256 || msg.Msg == 260)
                {
                    Keys key = keyData;
                    // keyData includes modifier flags, so a combination such as Ctrl+M does not
                    // equal Keys.M and matches no case.
                    switch (key)
                    {
                        case Keys.Return:
                          UpdateDispatcher.Instance.RaiseStepForwardRequested();
                            handled = true;
                            break;
                        case Keys.Space:
                            UpdateDispatcher.Instance.RaiseTogglePlayingRequested();
                            handled = true;
                            break;
                        case Keys.M:
                            // The shortcut only acts when SelectionEnd is greater than SelectionStart; with
                            // an empty or reversed range the key falls through unhandled to the
                            // base class.
                            if (TimelineState.Instance.SelectionEnd > TimelineState.Instance.SelectionStart)
                            {
                                bool added = UpdateDispatcher.Instance.RaiseAddAnnotationRequested(TimelineState.Instance.SelectionStart, TimelineState.Instance.SelectionEnd);
                                handled = true;
                            }
                            break;
                        case Keys.Back:
                            UpdateDispatcher.Instance.RaiseStepBackwardRequested();
                            handled = true;
                            break;
                        case Keys.R:
                            // Sends the negation of the saved
                            // ConfigSettings.Instance.RepeatToggleState, so each press flips
                            // repeat relative to the stored value.
                            UpdateDispatcher.Instance.RaiseRepeatChanged(this, !ConfigSettings.Instance.RepeatToggleState);
							handled = true;
                            break;
                        // Keypad plus and minus pass +1 and -1 to RaiseCE. Keypad multiply and
                        // divide below pass +1 and -1 to RaisePE.
                        case Keys.Add:
                            UpdateDispatcher.Instance.RaiseCE(1);
                            handled = true;
                            break;
                        case Keys.Subtract:
                            UpdateDispatcher.Instance.RaiseCE(-1);
                            handled = true;
                            break;
                        case Keys.Multiply:
                            UpdateDispatcher.Instance.RaisePE(1);
                            handled = true;
                            break;
                        case Keys.Divide:
                            UpdateDispatcher.Instance.RaisePE(-1);
                            handled = true;
                            break;
                        case Keys.Home:
                            UpdateDispatcher.Instance.RaiseGoToStartRequested();
                            handled = true;
                            break;
                        case Keys.End:
                            UpdateDispatcher.Instance.RaiseGoToEndRequested();
                            handled = true;
                            break;
                        case Keys.PageUp:
                            UpdateDispatcher.Instance.RaiseGoToPreviousMarkerRequested();
                            handled = true;
                            break;
                        case Keys.PageDown:
                            UpdateDispatcher.Instance.RaiseGoToNextMarkerRequested();
                            handled = true;
                            break;
                    }
                }
            }
            if (handled)
            {
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void OnListSelectionChanged(object sender, EventArgs e)
        {
            // The toolbar edit and delete buttons follow whether any row is selected; the designer
            // starts both disabled.
            if (annotationListView.SelectedItems.Count > 0)
            {
                editToolButton.Enabled = true;
                deleteToolButton.Enabled = true;
                ListViewItem item = annotationListView.SelectedItems[0];
                // Only the first selected row is used.
                AnnotationItem annotation = item.Tag as AnnotationItem;
                // These assignments run before the hub calls below, so those calls read the
                // selected annotation's start and end rather than the previous values.
                TimelineState.Instance.Position = annotation.Time;
                TimelineState.Instance.AnchorPosition = annotation.TimeEnd;
                UpdateDispatcher.Instance.RaisePositionChanged(annotation.Time);
                TimelineState.Instance.SelectionStart = annotation.Time;
                TimelineState.Instance.SelectionEnd = annotation.TimeEnd;
                UpdateDispatcher.Instance.RaiseWaveformRefreshRequested();
                // The position is passed to RaiseSeekRequested only while playing; otherwise the
                // selection sets the range without that extra call.
                if (UpdateDispatcher.Instance.RaiseIsPlayingRequested())
                {
                    UpdateDispatcher.Instance.RaiseSeekRequested(annotation.Time);
                }
            }
            else
            {
                editToolButton.Enabled = false;
                deleteToolButton.Enabled = false;
            }
        }

        private void OnListDoubleClick(object sender, EventArgs e)
        {
            EditSelected();
        }

        private void OnEditToolClick(object sender, EventArgs e)
        {
            EditSelected();
        }

        private void OnEditMenuClick(object sender, EventArgs e)
        {
            EditSelected();
        }

        /// <summary>
        /// Shared by the double-click, toolbar and context-menu handlers, and it does nothing
        /// without a selection. Values are written back only when the dialog returns OK; Cancel
        /// leaves the annotation untouched.
        /// </summary>
        private void EditSelected()
        {
            if (annotationListView.SelectedItems.Count > 0)
            {
                ListViewItem item = annotationListView.SelectedItems[0];
                AnnotationItem annotation = item.Tag as AnnotationItem;
                FormLabelTextInput dialog = new FormLabelTextInput(annotation);
                if (DialogResult.OK == dialog.ShowDialog(this))
                {
                    annotation.LabelText = dialog.LabelText;
                    annotation.LabelDetails = dialog.LabelDetails;
                    annotation.Time = dialog.TimeStart;
                    annotation.TimeEnd = dialog.TimeEnd;
                    string startText = TimelineState.Instance.GetPeriodDisplay(annotation.Time);
                    string endText = TimelineState.Instance.GetPeriodDisplay(annotation.TimeEnd);
                    // Only this row's cells are updated instead of calling PopulateList, so the
                    // row keeps its place and selection even when its new start time would sort
                    // elsewhere.
                    item.SubItems[1].Text = startText + TH.NV(35154) + endText;
                    item.SubItems[2].Text = annotation.LabelText;
                    // Unlike OnListSelectionChanged, this sets only the selection range; Position
                    // is not moved and no PositionChanged is raised.
                    TimelineState.Instance.SelectionStart = annotation.Time;
                    TimelineState.Instance.SelectionEnd = annotation.TimeEnd;
                    ownerView.Redraw();
                    UpdateDispatcher.Instance.RaiseViewRefreshRequested();
                }
            }
        }

        private void OnCloseClick(object sender, EventArgs e)
        {
            Close();
        }

        private void OnFormActivated(object sender, EventArgs e)
        {
            // Restores full opacity from the 0.7 that OnFormDeactivate sets.
            Opacity = 1.0;
            UpdateDispatcher.Instance.RaiseFocusChanged(true);
        }

        private void OnFormDeactivate(object sender, EventArgs e)
        {
            // While another window is active this one stays visible at 70% opacity; FocusChanged is
            // given the matching focus state.
            Opacity = 0.7;
            UpdateDispatcher.Instance.RaiseFocusChanged(false);
        }

        private void OnStopClick(object sender, EventArgs e)
        {
            // Stop asks the hub to set playing to false, while play uses the separate
            // RaisePlayRequested call.
            UpdateDispatcher.Instance.RaiseSetPlayingRequested(false);
        }

        private void OnPlayClick(object sender, EventArgs e)
        {
            UpdateDispatcher.Instance.RaisePlayRequested();
        }

        private void OnDeleteToolClick(object sender, EventArgs e)
        {
            DeleteSelected();
        }

        private void OnDeleteMenuClick(object sender, EventArgs e)
        {
            DeleteSelected();
        }

        /// <summary>
        /// Shared by the toolbar and context-menu delete handlers. It asks for confirmation in a
        /// Yes/No box and does nothing on No.
        /// </summary>
        private void DeleteSelected()
        {
            if (annotationListView.SelectedItems.Count > 0)
            {
                ListViewItem item = annotationListView.SelectedItems[0];
                if (item != null)
                {
                    if (DialogResult.Yes == MessageBox.Show(Resources.ANNOTATION_DELETE_MESSAGE, Resources.ANNOTATION_DELETE_CAPTION, MessageBoxButtons.YesNo))
                    {
                        AnnotationItem annotation = item.Tag as AnnotationItem;
                        bool removed = false;
                        // Checks by reference equality that the row's annotation is still in
                        // annotationList before asking ownerView to remove it. The break stops the
                        // enumeration right after that call.
                        foreach (AnnotationItem candidate in annotationList)
                        {
                            if (candidate == annotation)
                            {
                                bool listRemoved = ownerView.RemoveAnnotation(annotation);
                                removed = true;
                                break;
                            }
                        }
                        if (removed)
                        {
                            // The rows are rebuilt from annotationList after the removal. The edit
                            // and delete buttons are disabled because clearing the items also
                            // clears the selection.
                            PopulateList();
                            ownerView.Redraw();
                            editToolButton.Enabled = false;
                            deleteToolButton.Enabled = false;
                        }
                    }
                }
            }
        }

        private void OnContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Enables both menu items from the current selection each time the menu opens. The
            // menu is never cancelled, so it still shows with both items disabled when nothing is
            // selected.
            if (annotationListView.SelectedItems.Count > 0)
            {
                editMenuItem.Enabled = true;
                deleteMenuItem.Enabled = true;
            }
            else
            {
                editMenuItem.Enabled = false;
                deleteMenuItem.Enabled = false;
            }
        }
    }
}
